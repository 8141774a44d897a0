/*
 * Per-type singleton base. The first component of type T to run Awake becomes the static instance
 * and can optionally survive scene loads, while any later copy destroys its own GameObject.
 * Instance stays null until that first Awake runs, and the static Destroy tears the current one
 * down so another can register.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
	/// <summary>
	/// Generic singleton. Use override classes Awake instead of this.
	/// </summary>

	public abstract class Singleton : BaseMonoBehaviour
	{
		public bool m_dontDestroyOnLoad;
	}

	/// <summary>
	/// Generic singleton. Use override classes Awake instead of this.
	/// </summary>

	public abstract class Singleton<T> : Singleton where T : MonoBehaviour
	{
		/// <summary>
		/// Get the instance of the manager
		/// </summary>

		public static T Instance { get { return m_instance; } }

		public delegate void OnDestroyInstanceDelegate();

		protected OnDestroyInstanceDelegate onDestroyInstanceDelegate;

		protected static T m_instance;

		protected virtual void Awake()
		{
			if (m_instance == null)
			{
				m_instance = this as T;
				// Only the instance that registers is kept across scene loads; the flag on a
				// destroyed duplicate has no effect.
				if (m_dontDestroyOnLoad)
				{
					Object.DontDestroyOnLoad(gameObject);
				}
			}
			else
			{
				Object.Destroy(gameObject);
				
				// Runs on the duplicate being destroyed, so it fires only if the subclass set the
				// delegate before calling base Awake.
				if(onDestroyInstanceDelegate != null)
				{
					onDestroyInstanceDelegate();
				}
			}
		}

		public static void Destroy()
		{
			// Requires a registered instance; with none, instance is null and reading its
			// gameObject throws.
			T instance = Instance;			
			Destroy(instance.gameObject);
			m_instance = null;
		}
		
		public virtual void OnDestroy(){
		}

	}

}
