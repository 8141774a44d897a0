/*
 * Switches a widget between two stored layouts as the root panel changes shape. WidgetParameters
 * is a snapshot of size, depth, aspect settings and the four anchors. CopyWidgetParameters fills
 * one from the widget, and PasteWidgetParameters writes one back and notifies OnOrientationChange.
 * Each frame, UpdateOrientation compares the panel's width and height and pastes the portrait or
 * landscape snapshot when the orientation differs from the last one applied.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVOVIO.Engine
{
[System.Serializable]
public class WidgetParameters
{
	public int width;
	public int height;
	public int depth;
	public float aspectRatio;
	public UIWidget.AspectRatioSource keepAspectRatio = UIWidget.AspectRatioSource.Free;
	public bool autoResizeBoxCollider = true;
	/// <summary>
	/// CopyWidgetParameters sets this to true; while it is false, pasting and UpdateOrientation
	/// ignore this snapshot.
	/// </summary>
	public bool isValid;

	/// <summary>
	/// Anchor targets are stored as references, so the snapshot points at the same transforms as
	/// the widget it came from.
	/// </summary>
	public UIRect.AnchorPoint bottomAnchor = new UIRect.AnchorPoint();
	public UIRect.AnchorPoint topAnchor = new UIRect.AnchorPoint();
	public UIRect.AnchorPoint leftAnchor = new UIRect.AnchorPoint();
	public UIRect.AnchorPoint rightAnchor = new UIRect.AnchorPoint();
}

[ExecuteInEditMode]
public class WidgetScreenOrientation : BaseMonoBehaviour
{

	public WidgetParameters portraitParameters = new WidgetParameters();
	public WidgetParameters landscapeParameters = new WidgetParameters();

	public UIWidget mainWidget;
	public UIPanel rootPanel;


	private enum Orientation
	{
		None = 0,
		Portrait,
		Landscape
	}

	/// <summary>
	/// This is the last orientation applied, and it stays None until the first paste, so the first
	/// frame with a valid matching snapshot always applies it.
	/// </summary>
	private Orientation m_state = Orientation.None;

	[HideInInspector]
	public List<EventDelegate> OnOrientationChange = new List<EventDelegate>();


	// Use this for initialization
	private void Start ()
	{
		if(rootPanel == null)
			rootPanel = UIRoot.list[0].GetComponent<UIPanel>();
		// Any widget assigned in the inspector is replaced by this object's own UIWidget.
		mainWidget = GetComponent<UIWidget>();

		UpdateOrientation();
	}
	
	// Update is called once per frame
	private void Update ()
	{
		UpdateOrientation();
	}

	public void UpdateOrientation()
	{
		if(mainWidget == null)
			return;

		// A paste happens once per orientation change. If the matching snapshot is invalid, the
		// state is left unchanged and the check repeats every frame.
		if(IsPortrait && m_state != Orientation.Portrait && portraitParameters.isValid)     // Portrait
		{
			PasteWidgetParameters(portraitParameters);
			m_state = Orientation.Portrait;
		}
		else if(!IsPortrait && m_state != Orientation.Landscape && landscapeParameters.isValid)// Paysage
		{
			PasteWidgetParameters(landscapeParameters);
			m_state = Orientation.Landscape;
		}
	}

	public bool IsPortrait
	{
		get
		{
			// Portrait means strictly narrower than tall, such as 720 by 1280; a square panel or a
			// missing panel counts as landscape.
			return rootPanel != null && rootPanel.width < rootPanel.height;
		}
	}

	public void CopyWidgetParameters(WidgetParameters a_target)
	{
		if(mainWidget != null && a_target != null)
		{
			a_target.width = mainWidget.width;
			a_target.height = mainWidget.height;
			a_target.depth = mainWidget.depth;
			a_target.aspectRatio = mainWidget.aspectRatio;
			a_target.keepAspectRatio = mainWidget.keepAspectRatio;
			a_target.autoResizeBoxCollider = mainWidget.autoResizeBoxCollider;

			// Each anchor is copied field by field, so the snapshot keeps its own AnchorPoint
			// objects and only their values change.
			a_target.bottomAnchor.target = mainWidget.bottomAnchor.target;
			a_target.bottomAnchor.relative = mainWidget.bottomAnchor.relative;
			a_target.bottomAnchor.absolute = mainWidget.bottomAnchor.absolute;
			
			a_target.topAnchor.target = mainWidget.topAnchor.target;
			a_target.topAnchor.relative = mainWidget.topAnchor.relative;
			a_target.topAnchor.absolute = mainWidget.topAnchor.absolute;
			
			a_target.leftAnchor.target = mainWidget.leftAnchor.target;
			a_target.leftAnchor.relative = mainWidget.leftAnchor.relative;
			a_target.leftAnchor.absolute = mainWidget.leftAnchor.absolute;
			
			a_target.rightAnchor.target = mainWidget.rightAnchor.target;
			a_target.rightAnchor.relative = mainWidget.rightAnchor.relative;
			a_target.rightAnchor.absolute = mainWidget.rightAnchor.absolute;

			a_target.isValid = true;
		}
	}

	public void PasteWidgetParameters(WidgetParameters a_source)
	{
		if(a_source != null && a_source.isValid && mainWidget != null)
		{
			mainWidget.width = a_source.width;
			mainWidget.height = a_source.height;
			mainWidget.depth = a_source.depth;
			mainWidget.aspectRatio = a_source.aspectRatio;
			mainWidget.keepAspectRatio = a_source.keepAspectRatio;
			mainWidget.autoResizeBoxCollider = a_source.autoResizeBoxCollider;

			mainWidget.bottomAnchor.target = a_source.bottomAnchor.target;
			mainWidget.bottomAnchor.relative = a_source.bottomAnchor.relative;
			mainWidget.bottomAnchor.absolute = a_source.bottomAnchor.absolute;
			
			mainWidget.topAnchor.target = a_source.topAnchor.target;
			mainWidget.topAnchor.relative = a_source.topAnchor.relative;
			mainWidget.topAnchor.absolute = a_source.topAnchor.absolute;
			
			mainWidget.leftAnchor.target = a_source.leftAnchor.target;
			mainWidget.leftAnchor.relative = a_source.leftAnchor.relative;
			mainWidget.leftAnchor.absolute = a_source.leftAnchor.absolute;
			
			mainWidget.rightAnchor.target = a_source.rightAnchor.target;
			mainWidget.rightAnchor.relative = a_source.rightAnchor.relative;
			mainWidget.rightAnchor.absolute = a_source.rightAnchor.absolute;

			// Listeners run only after a successful paste, which includes each orientation switch
			// made by UpdateOrientation.
			foreach(var _callback in OnOrientationChange)
				_callback.Execute();
		}
	}
}

}
