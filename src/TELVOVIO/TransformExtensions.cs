/*
 * Collects the children of a transform. GetAllChildren returns components of type T anywhere below
 * it, leaving out any on the transform itself. GetDirectChildren lists only first-level child
 * transforms, in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVOVIO
{
	public static class TransformExtensions
	{
		public static T[] GetAllChildren<T>(this Transform a_transformThis) where T : Component
		{
			T[] t_allComponents = a_transformThis.GetComponentsInChildren<T>();
			List<T> t_children = new List<T>();

			foreach (T t_t in t_allComponents)
			{
				if (t_t.transform != a_transformThis)
					t_children.Add(t_t);
			}
			return t_children.ToArray();
		}

		public static Transform[] GetDirectChildren(this Transform a_transformThis)
		{
			List<Transform> t_children = new List<Transform>();

			foreach (Transform t_t in a_transformThis)
			{
				t_children.Add(t_t);
			}

			return t_children.ToArray();
		}
	}
}
