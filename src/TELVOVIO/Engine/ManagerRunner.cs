/*
 * Starts every MonoBehaviour subclass in the executing assembly that is marked with Autoload, by
 * adding it as a component on the singleton's GameObject during Awake. GetManager does the same
 * lazily for any one type, so neither path adds a second copy of a manager that is already
 * attached.
 */
using UnityEngine;
using System.Reflection;
namespace TELVOVIO.Engine
{
	public class ManagerRunner : Singleton<ManagerRunner>
	{
		public class Autoload : System.Attribute	
		{
		} 
		
		public static ManagerType GetManager<ManagerType>()
			where ManagerType : MonoBehaviour
		{
			ManagerType manager = Instance.GetComponent<ManagerType>();
			if (manager == null) 
			{
				manager = Instance.gameObject.AddComponent<ManagerType>();
			}
			return manager;
		}
		
		protected override void Awake()
		{
			base.Awake();
			useGUILayout = false;
			Assembly assembly = Assembly.GetExecutingAssembly ();
			System.Type[] types = assembly.GetTypes();
			foreach (System.Type type in types)
			{
				if (type.IsSubclassOf(typeof(MonoBehaviour)))
				{
					DetectAutoloadedManager(type);
				}
			}
		}
		
		void DetectAutoloadedManager(System.Type type)
		{
			// Inherit is false, so a subclass of a marked type is only started if it carries
			// Autoload itself.
			System.Object[] obj = type.GetCustomAttributes(typeof(Autoload), false);
			if (obj.Length > 0)
			{
				Component component = Instance.GetComponent(type);
				if (component == null)
				{
					component = Instance.gameObject.AddComponent(type);
				}
			}
		}
	}
}
