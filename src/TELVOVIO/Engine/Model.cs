/*
 * Defines the Model marker interface and RemoteModel, a model filled from a key-value read on the
 * cloud backend. RemoteModel<T> keeps one shared instance per key in a static dictionary, and Get
 * returns it, creating it on first use. RequestUpdate stores the callbacks and waits for login if
 * needed, then reads the key's value. The JSON is parsed into a fresh T whose public properties
 * are copied onto the shared instance, so holders of that instance see the new data.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


namespace TELVOVIO.Engine
{
	public interface Model
	{
	}
	
	
	public abstract class RemoteModel : Model
	{
		public abstract void RequestUpdate( SuccessDelegate a_OnModelComplete, ErrorDelegate a_OnModelError);
	}

	
	/// <summary>
	/// The constraint lets Get create T with new() and lets CopyModel read a parsed T; a concrete
	/// model names itself as T.
	/// </summary>
	public abstract class RemoteModel<T> : RemoteModel where T : RemoteModel<T>,new()
	{
		static Dictionary<string, T> models = new Dictionary<string, T>();
		
		
		string key;
		SuccessDelegate OnModelComplete;
		ErrorDelegate OnModelError;
		
		
		protected RemoteModel() {
			key = null;
		}
		
		public static T Get(string a_key) {
			T model;
			if(!models.TryGetValue(a_key,out model)) {
				model = new T();
				model.key = a_key;
				models[a_key] = model;
			}
			return model;
		}

		public override void RequestUpdate( SuccessDelegate a_OnModelComplete = null, ErrorDelegate a_OnModelError = null)
		{
			// Only one pair of callbacks is kept, so a second request before the reply replaces
			// the first pair.
			this.OnModelComplete = a_OnModelComplete;
			this.OnModelError = a_OnModelError;

			if(Singleton<AccountManager>.Instance.IsLoggedIn)
			{
				OnLoginComplete();
			}
			else
			{
				EventDelegate.Add(Singleton<AccountManager>.Instance.OnLoginComplete,OnLoginComplete);
			}
		}
		
		
		void OnLoginComplete()
		{
			// The handler is removed first so that a later login does not start another read for
			// this request.
			EventDelegate.Remove(Singleton<AccountManager>.Instance.OnLoginComplete,OnLoginComplete);
			GetModelFromServer();
		}
		
		
		void GetModelFromServer()
		{
			TELVOVIO.ClanOfTheCloud.CloudBuilder_Game.KeyValueRead("YOUR_COTC_DOMAIN",key,(TELVOVIO.ClanOfTheCloud.CloudBuilder_GameObjects.KeyValueReadResult _keyValueReadResult) => 
			{
				UpdateModel((string) _keyValueReadResult.value);
				if(OnModelComplete != null)
				{
					OnModelComplete();
				}
			},
			(string _errorMessage) =>
			{
				ErrorHandler.AddErrorData("errmsg", _errorMessage);
				ErrorHandler.DisplayMaskedMessage(LocalizationManager.Get(Singleton<TELVOVIO.ClanOfTheCloud.CloudBuilderManager>.Instance.localizationKeys.CotcErrorTitle),_errorMessage);				
				if(OnModelError != null)
				{
					OnModelError(_errorMessage);
				}
				
			});			
		}
		
		
		/// <summary>
		/// Properties are matched by name between T and the runtime type, and each value is read
		/// from the parsed object and written through the setter.
		/// </summary>
		void CopyModel(T a_model) {			
			foreach(var origProp in typeof(T).GetProperties()) {
				foreach(var newProp in this.GetType().GetProperties()) {
					if(newProp.Name == origProp.Name) {
						newProp.GetSetMethod().Invoke(this, new object[] {origProp.GetGetMethod().Invoke(a_model, null)} );
					}
				}
			}
		}

		protected virtual void UpdateModel(string a_dataJson)
		{
			CopyModel( JsonMapper.ToObject<T>(a_dataJson));
		}
	}
}
