/*
 * Abstract ScriptableObject base with empty virtual OnEnable, OnDisable and OnDestroy hooks for
 * subclasses to override.
 */
using UnityEngine;

namespace TELVOVIO.Engine
{
	public abstract class BaseScriptableObject : ScriptableObject
	{
		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}
	}
}
