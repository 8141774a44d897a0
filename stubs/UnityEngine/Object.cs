// Stand-in for the Unity engine's base object (UnityEngine.Object) and ScriptableObject: identity,
// name, the "destroyed equals null" rule, Instantiate, Destroy, DontDestroyOnLoad and the
// FindObjectsOfType search over the live objects that the host keeps.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;

		internal string m_name = string.Empty;
		internal bool m_destroyed;
		readonly int m_id = ++s_nextId;

		public string name { get { return GetName(); } set { SetName(value); } }

		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value ?? string.Empty; }

		public int GetInstanceID() { return m_id; }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other)
		{
			return other is Object ? this == (Object)other : other == null && m_destroyed;
		}

		public override int GetHashCode() { return m_id; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// A copy of a GameObject tree (a component gives its copied GameObject's counterpart), at the
		// original's place; a ScriptableObject or an asset copies its fields.
		public static Object Instantiate(Object original)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null)
			{
				Object copy = Serialization.CloneAsset(original);
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject clone = Serialization.CloneTree(go, map);
			clone.transform.position = go.transform.position;
			clone.transform.rotation = go.transform.rotation;
			clone.m_name = go.m_name + "(Clone)";
			UnityHost.WakeNew(clone);
			return go == original ? clone : map[original];
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		// Done at the end of the frame once the delay has passed.
		public static void Destroy(Object obj, float t)
		{
			if (obj != null)
				UnityHost.QueueDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (obj != null)
				UnityHost.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null)
				go.transform.root.gameObject.m_keepOnLoad = true;
		}

		// The live objects of the type: GameObjects and components of active GameObjects.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in UnityHost.LiveObjects())
			{
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_components)
					if (type.IsInstanceOfType(c))
						found.Add(c);
			}
			return found.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serialization.Fill(so, null);
			UnityHost.SendMessage(so, "Awake");
			UnityHost.SendMessage(so, "OnEnable");
			return so;
		}
	}
}
