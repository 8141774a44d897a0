// Stand-in for the Unity engine's GameObject: its components, active state, tag and layer, the
// searches by name and tag, and messages sent by name to its scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_keepOnLoad;
		// A prefab view loaded from Resources: a template that gets no messages and is not found.
		internal bool m_isAsset;
		readonly Transform m_transform;

		/// <summary>
		/// Any string is accepted here; Unity's tag setter rejects a tag that the project has not
		/// defined.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			m_name = name ?? string.Empty;
			m_isAsset = UnityHost.s_creatingAsset;
			m_transform = new Transform();
			UnityHost.Attach(this, m_transform);
			UnityHost.Register(this);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed)
					return false;
				for (Transform t = m_transform; t != null; t = t.parent)
					if (!t.gameObject.m_activeSelf)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			m_activeSelf = value;
			UnityHost.ActiveChanged(this, was);
		}

		public Component AddComponent(Type componentType)
		{
			Component c = UnityHost.Attach(this, (Component)Activator.CreateInstance(componentType, true));
			UnityHost.ComponentAdded(c);
			return c;
		}

		public Component AddComponent(string className) { return AddComponent(Serialization.FindType(className)); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void RemoveComponent(Component c) { m_components.Remove(c); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (c.GetType().Name == type && !c.m_destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type type)
		{
			List<Component> found = new List<Component>();
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					found.Add(c);
			return found.ToArray();
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		static T[] Cast<T>(Component[] all)
		{
			T[] typed = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
				typed[i] = (T)(object)all[i];
			return typed;
		}

		// This object and its descendants, depth first, skipping inactive ones unless asked.
		void Collect(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
				return;
			found.AddRange(GetComponents(type));
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.Collect(type, includeInactive, found);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		// This object or the nearest active parent that has one.
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = m_transform; t != null; t = t.parent)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(type) != null)
					return t.gameObject.GetComponent(type);
			return null;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		// Old shortcuts to the first component of a kind.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

		// Calls the method on every script of this object (an inactive object gets nothing).
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy)
				foreach (Component c in m_components.ToArray())
					if (c is MonoBehaviour && !c.m_destroyed && UnityHost.SendMessage(c, methodName, value, value != null))
						received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		// The first active object with this name, or at this path ("/" first: from a root).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			string first = fromRoot ? parts[1] : parts[0];
			string rest = string.Join("/", parts, fromRoot ? 2 : 1, parts.Length - (fromRoot ? 2 : 1));
			foreach (GameObject go in UnityHost.LiveObjects())
			{
				if (go.m_name != first || (fromRoot && go.transform.parent != null))
					continue;
				Transform t = rest.Length > 0 ? go.transform.Find(rest) : go.transform;
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			// An unknown tag gives an empty array in this stub, while Unity throws for a tag that
			// is not defined.
			foreach (GameObject go in UnityHost.LiveObjects())
				if (go.tag == tag && go.activeInHierarchy)
					found.Add(go);
			return found.ToArray();
		}
	}
}
