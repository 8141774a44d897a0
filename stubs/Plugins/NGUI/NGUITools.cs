// Stand-in for NGUI's helpers (NGUITools, NGUIMath, PropertyReference): adding children under a UI
// object, finding components up the hierarchy, ordering depths, moving a rect, and reading or
// writing a named field or property by reflection.
using System;
using System.Reflection;
using UnityEngine;

public static class NGUITools
{
	/// A copy of the prefab, named as the prefab, placed at the origin of the parent.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		go.name = prefab.name;
		return AddChildNoPrefab(parent, go);
	}

	/// A new object under the parent carrying a new component of the type.
	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChildNoPrefab(parent, new GameObject(typeof(T).Name));
		return go.AddComponent<T>();
	}

	/// Moves an existing object under the parent, at its origin, on its layer.
	public static GameObject AddChildNoPrefab(GameObject parent, GameObject go)
	{
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		return go != null ? FindInParents<T>(go.transform) : null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		for (; trans != null; trans = trans.parent)
		{
			T comp = trans.GetComponent<T>();
			if (comp != null)
				return comp;
		}
		return null;
	}

	/// One more than the highest depth of all panels.
	public static int CalculateNextDepthPanel(GameObject go)
	{
		int depth = -1;
		foreach (UIPanel panel in UnityEngine.Object.FindObjectsOfType(typeof(UIPanel)))
			depth = Mathf.Max(depth, panel.depth);
		return depth + 1;
	}

	/// Puts the panels under the object above all panels, or, with no panel, its widgets above
	/// all other widgets.
	public static void BringForward(GameObject go)
	{
		UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
		foreach (UIPanel panel in panels)
			panel.depth = CalculateNextDepthPanel(go);
		if (panels.Length > 0)
			return;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
		if (widgets.Length == 0)
			return;
		int lowest = int.MaxValue;
		foreach (UIWidget widget in widgets)
			lowest = Mathf.Min(lowest, widget.depth);
		int highest = int.MinValue;
		foreach (UIWidget widget in UnityEngine.Object.FindObjectsOfType(typeof(UIWidget)))
			if (Array.IndexOf(widgets, widget) < 0)
				highest = Mathf.Max(highest, widget.depth);
		if (highest != int.MinValue && highest >= lowest)
			foreach (UIWidget widget in widgets)
				widget.depth += highest + 1 - lowest;
	}

	/// Widgets find their panel again after a move; nothing is cached here, so there is nothing to do.
	public static void MarkParentAsChanged(GameObject go)
	{
	}
}

public static class NGUIMath
{
	/// Moves the rect by x, y: its position, and its anchors' offsets when anchored.
	public static void MoveRect(UIRect rect, float x, float y)
	{
		int ix = Mathf.RoundToInt(x);
		int iy = Mathf.RoundToInt(y);
		rect.transform.localPosition += new Vector3(ix, iy, 0f);
		if (!rect.isAnchored)
			return;
		rect.leftAnchor.absolute += ix;
		rect.rightAnchor.absolute += ix;
		rect.bottomAnchor.absolute += iy;
		rect.topAnchor.absolute += iy;
	}
}

/// A field or property, by name, of a component.
[Serializable]
public class PropertyReference
{
	public Component target;
	public string name;

	public object Get()
	{
		FieldInfo field;
		PropertyInfo property;
		Find(out field, out property);
		if (field != null)
			return field.GetValue(target);
		return property != null && property.CanRead ? property.GetValue(target, null) : null;
	}

	public bool Set(object value)
	{
		FieldInfo field;
		PropertyInfo property;
		Find(out field, out property);
		Type type = field != null ? field.FieldType : property != null && property.CanWrite ? property.PropertyType : null;
		if (type == null)
			return false;
		if (value != null && !type.IsInstanceOfType(value))
			value = type == typeof(string) ? value.ToString() : Convert.ChangeType(value, type);
		if (field != null)
			field.SetValue(target, value);
		else
			property.SetValue(target, value, null);
		return true;
	}

	void Find(out FieldInfo field, out PropertyInfo property)
	{
		field = null;
		property = null;
		if (target == null || string.IsNullOrEmpty(name))
			return;
		// A view names the target by its object: the component is the object's first that has the member.
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		foreach (Component component in target.GetComponents<Component>())
		{
			field = component.GetType().GetField(name, flags);
			property = field == null ? component.GetType().GetProperty(name, flags) : null;
			if (field != null || property != null)
			{
				target = component;
				return;
			}
		}
	}
}
