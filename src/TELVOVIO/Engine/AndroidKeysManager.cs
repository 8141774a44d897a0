/*
 * Keeps a stack of back-button handlers. On Android each Escape press runs the most recently
 * pushed handler, then removes it unless it was pushed with deleteAfterCallback false. Static
 * helpers push, find and remove entries on the singleton instance, Lock and Unlock suspend
 * handling, and a level load empties the stack and unlocks it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace TELVOVIO.Engine
{
	[ManagerAttribute]
	public class AndroidKeysManager : Singleton<AndroidKeysManager> 
	{
		[Serializable]
		public class Method {
			[HideInInspector]
			public string name;
			public SuccessDelegate method;
			public bool delete = true;

			public Method(SuccessDelegate _method, bool _delete = true) {
				name = _method.Method.Name;
				method   = _method;
				delete   = _delete;
			}
		}

		private bool locked = false;
		private List<Method> methods = new List<Method>();
		private float lastClick = -1;

		void Update()
		{
            if (Application.platform == RuntimePlatform.Android)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    OnClickBackButton();
                }
            }
        }
		
		public void OnClickBackButton() {
			// Presses less than 0.8 seconds apart are dropped and do not move lastClick: after a
			// press at 5.0, one at 5.5 is ignored and one at 5.9 runs. The initial -1 lets a press
			// at time 0 through.
			if(locked || (Time.time - lastClick) < 0.8f)
				return;

			lastClick = Time.time;

			if(methods.Count > 0)
			{
				Method _method = methods[0];
				if(_method != null)
				{
					try{
						// An exception from the handler is logged, and the entry is still removed
						// when delete is set.
						_method.method();
					}
					catch(Exception e){
						Debug.LogException(e);
					}

					if(_method.delete)
						RemoveMethod(_method);
				}
			}
		}

		public static void Lock()
		{
			if(Instance == null)
				return;

			Instance.locked = true;
		}

		public static void Unlock()
		{
			if(Instance == null)
				return;

			Instance.locked = false;
		}

		public static void PushMethod(SuccessDelegate method, bool deleteAfterCallback = true)
		{
			if(method == null || Instance == null)
				return;

			if(!Contains(method)){
				// Inserting at index 0 puts the newest handler on top, and a delegate that is
				// already present is not added a second time.
				Instance.methods.Insert(0, new Method(method, deleteAfterCallback));
			}
		}

		public static void RemoveMethod(Method method)
		{
			if(method == null || Instance == null)
				return;
			
			Instance.methods.Remove(method);
		}

		public static void RemoveMethod(SuccessDelegate method)
		{
			if(method == null || Instance == null)
				return;
			
			Instance.methods.Remove(GetMethod(method));
		}

		public static bool Contains(SuccessDelegate method)
		{
			foreach(Method meth in Instance.methods){
				if(meth.method == method)
					return true;
			}

			return false;
		}

		public static Method GetMethod(SuccessDelegate method)
		{
			foreach(Method meth in Instance.methods){
				if(meth.method == method)
					return meth;
			}

			return null;
		}

		void OnLevelWasLoaded()
		{
			locked = false;
			methods.Clear();
		}
	}
}
