/*
 * An empty Model implementation stored as a scriptable object.
 */
using UnityEngine;


namespace TELVOVIO.Engine
{
	public class LocalModel : BaseScriptableObject, Model
	{
	}
}
