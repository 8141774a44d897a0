// Stand-in for NGUI's EventDelegate: a callback held either as a C# delegate or as a
// MonoBehaviour and a method name, called by reflection; plus the list helpers the scripts use.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public bool oneShot;
	public MonoBehaviour target;
	public string methodName;
	/// The arguments of a method that takes some, one an object, as the inspector sets them.
	public Parameter[] parameters;

	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		/// When set, the argument is this field or property of obj (of its component that has it, for a GameObject).
		public string field;

		public object value
		{
			get
			{
				if (string.IsNullOrEmpty(this.field) || obj == null)
					return obj;
				foreach (object owner in obj is GameObject ? ((GameObject)obj).GetComponents<Component>() : new object[] { obj })
				{
					MemberInfo[] members = owner.GetType().GetMember(this.field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (members.Length > 0)
						return members[0] is FieldInfo ? ((FieldInfo)members[0]).GetValue(owner) : ((PropertyInfo)members[0]).GetValue(owner);
				}
				return null;
			}
		}
	}

	[NonSerialized] Callback m_callback;

	public EventDelegate() { }

	public EventDelegate(Callback call) { Set(call); }

	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public void Set(Callback call)
	{
		m_callback = call;
		target = call != null ? call.Target as MonoBehaviour : null;
		methodName = call != null ? call.Method.Name : null;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		m_callback = null;
		this.target = target;
		this.methodName = methodName;
	}

	/// Calls the target; false when there is nothing to call or its object was destroyed.
	public bool Execute()
	{
		if (m_callback != null)
		{
			UnityEngine.Object owner = m_callback.Target as UnityEngine.Object;
			if (!ReferenceEquals(owner, null) && owner == null)
				return false;
			m_callback();
			return true;
		}
		if (target == null || string.IsNullOrEmpty(methodName))
			return false;
		for (Type type = target.GetType(); type != null; type = type.BaseType)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (method.Name != methodName)
					continue;
				ParameterInfo[] parameters = method.GetParameters();
				object[] args = new object[parameters.Length];
				for (int i = 0; i < parameters.Length; ++i)
				{
					args[i] = this.parameters != null && i < this.parameters.Length ? this.parameters[i].value : parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;
					// A GameObject given for a component argument passes its component of that type.
					if (args[i] is GameObject && typeof(Component).IsAssignableFrom(parameters[i].ParameterType))
						args[i] = ((GameObject)args[i]).GetComponent(parameters[i].ParameterType);
				}
				method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
				return true;
			}
		}
		Debug.LogWarning("EventDelegate: " + target.GetType() + " has no method " + methodName);
		return false;
	}

	public override bool Equals(object obj)
	{
		if (obj is Callback)
			return m_callback != null && m_callback.Equals(obj);
		EventDelegate other = obj as EventDelegate;
		if (other == null)
			return false;
		if (m_callback != null || other.m_callback != null)
			return m_callback != null && m_callback.Equals(other.m_callback);
		return target == other.target && methodName == other.methodName;
	}

	public override int GetHashCode()
	{
		return methodName != null ? methodName.GetHashCode() : 0;
	}

	/// Runs every delegate of the list in order; one-shot delegates leave the list once run.
	/// A delegate that an earlier one removed is skipped.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate del in list.ToArray())
		{
			if (del == null || !list.Contains(del))
				continue;
			if (del.oneShot)
				list.Remove(del);
			del.Execute();
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null)
			return null;
		foreach (EventDelegate del in list)
			if (del != null && del.Equals(callback))
				return del;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null || ev == null || list.Contains(ev))
			return;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
			return false;
		return list.RemoveAll(del => del != null && del.Equals(callback)) > 0;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null)
			return false;
		return list.RemoveAll(del => del != null && del.Equals(ev)) > 0;
	}
}
