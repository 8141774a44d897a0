/*
 * Per-type singleton base: the first instance to Awake becomes Instance, and later duplicates
 * destroy their whole GameObject. Instance stays null until that first Awake. Subclasses
 * overriding Awake must call base.Awake.
 */
using UnityEngine;

namespace CasualUtilities
{
	public abstract class Singleton : MonoBehaviour
	{	
		public bool m_dontDestroyOnLoad = false;
	}

	public abstract class Singleton<T> : Singleton where T : MonoBehaviour
	{
		private static T m_instance;

		// Access singleton instance through this propriety.
		public static T Instance
		{
			get
			{
				return m_instance;
			}
		}

		protected virtual void Awake()
		{
			if (m_instance == null)
			{
				m_instance = this as T;
				if (m_dontDestroyOnLoad == true) 
				{
					DontDestroyOnLoad(gameObject);
				}
			}
			else
			{
				// Destroys the duplicate's entire GameObject, not only this component.
				Destroy (gameObject);
			}
		}

		public static void  Destroy()
		{
			T toDestroy = Instance;
			// Throws if no instance exists. Clearing m_instance afterwards lets a new instance
			// register.
			Destroy(toDestroy.gameObject);
			m_instance = null;
		}
	}
}
