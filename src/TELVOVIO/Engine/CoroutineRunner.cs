/*
 * Lets code without its own MonoBehaviour start a coroutine on the shared singleton.
 */
using System.Collections;

namespace TELVOVIO.Engine
{
	public class CoroutineRunner : Singleton<CoroutineRunner>
    {
		public static void Run(IEnumerator coroutine)
		{
			Singleton<CoroutineRunner>.Instance.StartCoroutine(coroutine);
		}
	}
}
