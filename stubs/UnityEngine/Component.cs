// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the way from a component
// to its GameObject, enabling, Invoke and coroutines. The host (UnityHost) sends the messages.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject != null ? m_gameObject.transform : null; } }

		internal override string GetName() { return m_gameObject != null ? m_gameObject.name : m_name; }
		internal override void SetName(string value) { if (m_gameObject != null) m_gameObject.name = value; }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

		// The old shortcut to the camera on the same object.
		public Camera camera { get { return GetComponent<Camera>(); } }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_gameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { m_gameObject.SendMessage(methodName, null, options); }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				UnityHost.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awake;
		internal bool m_onEnableSent;
		internal bool m_started;

		bool m_useGUILayout = true;

		public bool useGUILayout { get { return m_useGUILayout; } set { m_useGUILayout = value; } }

		// Runs the routine up to its first yield now; an inactive object starts nothing.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
				return null;
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return UnityHost.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			// Unlike the IEnumerator overload, an inactive object gets null here with no error
			// logged; Unity logs the same inactive-object error for both overloads.
			object routine = UnityHost.Call(this, methodName, value);
			if (!(routine is IEnumerator) || !m_gameObject.activeInHierarchy)
				return null;
			return UnityHost.StartCoroutine(this, (IEnumerator)routine, methodName);
		}

		public void StopCoroutine(string methodName) { UnityHost.StopCoroutines(this, c => c.m_methodName == methodName); }

		public void Invoke(string methodName, float time) { UnityHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { UnityHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { UnityHost.CancelInvoke(this, methodName); }
	}
}
