/*
 * When enabled, or run from the context menu, finds the shared RemoteModel for typeName and key
 * through the type's static Get and requests an update. On success the model is assigned to
 * modelView; errors are ignored here.
 */
using UnityEngine;
using System;
using System.Reflection;


namespace TELVOVIO.Engine
{
	public class RemoteModelViewLoader : BaseMonoBehaviour
	{	
		public ModelView modelView;
		
		[EnumSubType(typeof(RemoteModel))]
		public string typeName;
		public string key;
		public RemoteModel remoteModel;
	
		
		[ContextMenu("Execute")]
		public void OnEnable() {		
			if(modelView != null && !typeName.IsNullOrEmpty() && !key.IsNullOrEmpty())
			{
				Type type = Type.GetType(typeName);
				if(type != null)
				{
					MethodInfo methodInfo = type.GetMethod("Get",BindingFlags.Static|BindingFlags.Public|BindingFlags.FlattenHierarchy,null,new Type[]{typeof(string)},null);
					remoteModel = methodInfo.Invoke(type,new object[] { key }) as RemoteModel;
					remoteModel.RequestUpdate( 
						() => 
					          	{
							modelView.model = remoteModel;
						},
						(a_error) => 
					          	{								
						}
						);
				}
			}
		}
	}
}
