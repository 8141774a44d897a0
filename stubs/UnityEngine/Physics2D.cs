// Stand-in for the Unity engine's 2D physics queries and layers: a ray cast finds the enabled box
// colliders whose world box holds the point; there is no simulation. The layers are Unity's
// built-in ones and the "Items" layer of the round's objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal virtual bool OverlapPoint(Vector2 point) { return false; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;

		public Vector2 center { get { return offset; } set { offset = value; } }

		// The point in the box's own frame, so that rotation and scale count.
		internal override bool OverlapPoint(Vector2 point)
		{
			Vector3 p = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
			return Math.Abs(p.x - offset.x) <= size.x / 2f && Math.Abs(p.y - offset.y) <= size.y / 2f;
		}
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		// A ray of zero length: the colliders at the origin.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (GameObject go in UnityHost.LiveObjects())
			{
				if ((layerMask & (1 << go.layer)) == 0 || !go.activeInHierarchy)
					continue;
				foreach (Collider2D c in go.GetComponents<Collider2D>())
					if (c.enabled && c.OverlapPoint(origin))
						hits.Add(new RaycastHit2D { collider = c });
			}
			return hits.ToArray();
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Items" };

		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_names, layerName); }

		public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Length ? s_names[layer] : string.Empty; }
	}
}
