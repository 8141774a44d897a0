// Stand-in for NGUI's layout and scrolling (UIGrid, UIScrollView, UICenterOnChild, SpringPanel): the
// grid puts its active children on cells, the scroll view moves its panel's content plainly (its
// position one way, the clip offset the other), nothing is animated or drawn.
using System.Collections.Generic;
using UnityEngine;

/// Lays its active children out in transform order, cellWidth by cellHeight, left to right and top
/// down (maxPerLine cells a line, 0 for one line), at Start and on Reposition.
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public OnReposition onReposition;

	void Start()
	{
		Reposition();
	}

	public void Reposition()
	{
		int index = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf)
				continue;
			int along = maxPerLine > 0 ? index % maxPerLine : index;
			int across = maxPerLine > 0 ? index / maxPerLine : 0;
			int x = arrangement == Arrangement.Horizontal ? along : across;
			int y = arrangement == Arrangement.Horizontal ? across : along;
			child.localPosition = new Vector3(x * cellWidth, -y * cellHeight, child.localPosition.z);
			++index;
		}
		if (onReposition != null)
			onReposition();
	}
}

/// Moves the content of its panel; ResetPosition brings back the place it had at Start.
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public Movement movement = Movement.Horizontal;

	bool m_started;
	Vector3 m_startPosition;
	Vector2 m_startClipOffset;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }

	void Start()
	{
		Remember();
	}

	void Remember()
	{
		if (m_started)
			return;
		m_started = true;
		m_startPosition = transform.localPosition;
		m_startClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	public void ResetPosition()
	{
		Remember();
		transform.localPosition = m_startPosition;
		if (panel != null)
			panel.clipOffset = m_startClipOffset;
	}

	/// Moves the content by the local offset, the view over it by the opposite.
	public void MoveRelative(Vector3 relative)
	{
		Remember();
		transform.localPosition += relative;
		if (panel != null)
			panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
	}

	/// One step of the wheel or arrows: the content moves by delta units along its axis.
	public void Scroll(float delta)
	{
		MoveRelative(movement == Movement.Horizontal ? new Vector3(delta, 0f, 0f) : new Vector3(0f, delta, 0f));
	}

	/// A press only starts or ends a drag, which the host never makes.
	public void Press(bool pressed)
	{
	}
}

/// Brings a child of its scroll view to the centre of the view and reports it through onCenter.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	public GameObject centeredObject { get; private set; }

	/// Centres on the active child nearest to the centre of the view.
	public void Recenter()
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null || view.panel == null)
			return;
		Vector3 center = ViewCenter(view.panel);
		Transform closest = null;
		float best = float.MaxValue;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeInHierarchy)
				continue;
			float distance = (PositionInPanel(view.panel, child) - center).sqrMagnitude;
			if (distance < best)
			{
				best = distance;
				closest = child;
			}
		}
		if (closest != null)
			CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		UIScrollView view = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (view == null || view.panel == null || target == null)
			return;
		Vector3 offset = ViewCenter(view.panel) - PositionInPanel(view.panel, target);
		offset.z = 0f;
		view.MoveRelative(offset);
		centeredObject = target.gameObject;
		if (onCenter != null)
			onCenter(centeredObject);
	}

	static Vector3 ViewCenter(UIPanel panel)
	{
		Vector4 region = panel.finalClipRegion;
		return new Vector3(region.x, region.y, 0f);
	}

	static Vector3 PositionInPanel(UIPanel panel, Transform target)
	{
		Vector3 position = Vector3.zero;
		for (Transform t = target; t != null && t != panel.transform; t = t.parent)
			position += t.localPosition;
		return position;
	}
}

/// The spring that pulls a scroll view to a place; here the moves are immediate, so it only
/// exists to be found and switched off.
public class SpringPanel : MonoBehaviour
{
}
