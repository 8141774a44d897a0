/*
 * Loads a RemoteModel chosen in the inspector by type name and key index, optionally waiting for
 * login first. LoadModel finds the type's static Get(string) by reflection and takes the key from
 * the field at indexKey in the cloud manager's keyValuesKeys. It then fetches the shared model for
 * that key, requests an update, and fires onLoadComplete or onFailLoad.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;


namespace TELVOVIO.Engine
{
	public class RemoteModelLoader : BaseMonoBehaviour
	{	
		[HideInInspector] public List<EventDelegate> onLoadComplete = new List<EventDelegate>();
		[HideInInspector] public List<EventDelegate> onFailLoad = new List<EventDelegate>();
		

		[EnumSubType(typeof(RemoteModel))]
		public string typeName;
		public RemoteModel remoteModel;
		public bool autoLoadingAfterLogin = false;
		[EnumCOTCFieldAttribute]
		public int indexKey = -1;
	
		
		public void Start() {
			if(autoLoadingAfterLogin)
			{
				if(Singleton<AccountManager>.Instance.IsLoggedIn)
				{
					LoadModel();
				}
				else
				{
					EventDelegate.Add(Singleton<AccountManager>.Instance.OnLoginComplete,LoadModel);
				}			
			}		
		}
		
		
		[ContextMenu("Execute")]
		public void LoadModel()
		{
			// Unsubscribing at the start means a call triggered by login runs only once.
			EventDelegate.Remove(Singleton<AccountManager>.Instance.OnLoginComplete,LoadModel);
			// An indexKey of -1 means no key is chosen, and the method does nothing.
			if(!typeName.IsNullOrEmpty() && indexKey != -1)
			{
				Type type = Type.GetType(typeName);
				if(type != null)
				{
					// FlattenHierarchy lets the static Get inherited from the RemoteModel<T> base
					// be found through the concrete type.
					MethodInfo methodInfo = type.GetMethod("Get",BindingFlags.Static|BindingFlags.Public|BindingFlags.FlattenHierarchy,null,new Type[]{typeof(string)},null);
					// The index selects from the public fields returned by GetFields, e.g. index 2
					// takes the third entry, and that field's value becomes the key.
					string  key = Singleton<TELVOVIO.ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys.GetType().GetFields()[indexKey].GetValue(Singleton<TELVOVIO.ClanOfTheCloud.CloudBuilderManager>.Instance.keyValuesKeys).ToString();
					remoteModel = methodInfo.Invoke(type,new object[] { key }) as RemoteModel;
					remoteModel.RequestUpdate( 
						() => 
					          	{
								EventDelegate.Execute (onLoadComplete);
							},
						(a_error) => 
					          	{
								EventDelegate.Execute (onFailLoad);
							}
						);
				}
			}
		}
	}
}
