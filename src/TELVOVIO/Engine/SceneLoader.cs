/*
 * Loads scenes by name, rejecting empty or unloadable names through an optional error callback
 * instead of throwing. The synchronous path also reports success, the async path returns Unity's
 * AsyncOperation or null when rejected, and the cookie overload stores a string that Cookie
 * returns until another cookie load replaces it.
 */
using UnityEngine;

namespace TELVOVIO.Engine 
{
	public abstract class SceneLoader {

		/// <summary>
		/// Signature of OnSceneLoadSucces
		/// </summary>
		public delegate void SceneLoadSucces();

		/// <summary>
		/// Signature of OnSceneLoadError
		/// </summary>
		public delegate void SceneLoadError(string a_error);


		#region load
		public static void LoadScene(string sceneName, SceneLoadSucces onSucces = null, SceneLoadError onError = null)
		{
			if (string.IsNullOrEmpty(sceneName)) {
				if (onError != null)
					onError("Must specifiy scene name to load.");
				return;
			}
		
			// Scenes Unity cannot load, such as ones not in the build, get a message here before
			// any load is attempted.
			if (!Application.CanStreamedLevelBeLoaded(sceneName)) {
				if (onError != null)
					onError("Can't load scene '" + sceneName + "'.");
				return;
			}

			try {
				Application.LoadLevel(sceneName);
				// onSucces fires as soon as LoadLevel returns without throwing, so it marks an
				// accepted request.
				if (onSucces != null)
					onSucces();
			} catch (System.Exception e){
				if (onError != null)
					onError("Loading scene '" + sceneName + "' error :" +  e.Message);
			}
		}

		public static AsyncOperation LoadSceneAsync(string sceneName, SceneLoadError onError = null)
		{
			if (string.IsNullOrEmpty(sceneName)) {
				if (onError != null)
					onError("Must specifiy scene name to load.");
				return null;
			}
			
			if (!Application.CanStreamedLevelBeLoaded(sceneName)) {
				if (onError != null)
					onError("Can't load scene '" + sceneName + "'.");
				return null;
			}

			return Application.LoadLevelAsync(sceneName);
		}

		/// <summary>
		/// Loads the scene by associated cookie.
		/// </summary>
		public static void LoadScene(string sceneName, string cookie)
		{
			SceneLoader.cookie = cookie;
			// Named arguments pick the callback overload; a bare null second argument would also
			// match this two-string overload.
			LoadScene(sceneName, onSucces:null, onError:null);
		}


		#endregion

		#region cookie
		/// <summary>
		/// Obtain cookie for current scene
		/// </summary>
		public static string Cookie {
			get { return cookie;}
		}
		private static string cookie;
		#endregion
	}
}
