// Stand-in for NGUI's rectangles and widgets (UIRect, UIWidget, UISprite, UITexture, UILabel, UIPanel,
// UIRoot, UICamera, UIAtlas, UIProgressBar): they hold their values (text, colour, alpha, sprite,
// size, depth, pivot, anchors, clipping) so that a screen can be read; nothing is drawn or laid out.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	public abstract float alpha { get; set; }

	public bool isAnchored
	{
		get { return leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target; }
	}

	/// Anchors all four sides to the edges of the object.
	public void SetAnchor(GameObject go)
	{
		Transform target = go != null ? go.transform : null;
		leftAnchor = new AnchorPoint { target = target, relative = 0f };
		rightAnchor = new AnchorPoint { target = target, relative = 1f };
		bottomAnchor = new AnchorPoint { target = target, relative = 0f };
		topAnchor = new AnchorPoint { target = target, relative = 1f };
	}

	// Anchors are kept as values only: there is no layout pass to reset or update.
	public void ResetAnchors() { }

	public void UpdateAnchors() { }

	public void ResetAndUpdateAnchors() { }
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int width = 100;
	public int height = 100;
	public int depth;
	public float aspectRatio = 1f;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public bool autoResizeBoxCollider;

	public override float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	public Vector2 localSize { get { return new Vector2(width, height); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// Nothing is drawn, so there is nothing to redraw.
	public void MarkAsChanged() { }

	/// The widget's rectangle in its own space, placed by its pivot.
	public Bounds CalculateBounds()
	{
		float px = (int)pivot % 3 * 0.5f;
		float py = 1f - (int)pivot / 3 * 0.5f;
		return new Bounds(new Vector3((0.5f - px) * width, (0.5f - py) * height, 0f), new Vector3(width, height, 0f));
	}
}

public class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	public enum Flip { Nothing, Horizontally, Vertically, Both }

	public Type type = Type.Simple;
	public Flip flip = Flip.Nothing;
}

public class UISprite : UIBasicSprite
{
	// Not serialized: an unset atlas is no reason for the engine to give each sprite a placeholder.
	[NonSerialized] public UIAtlas atlas;
	public string spriteName;
}

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	public string text = "";
	public int fontSize = 16;
	public Font trueTypeFont;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public Color gradientTop = Color.white;
	public Color gradientBottom = Color.white;
	public int maxLineCount;
}

/// An atlas asset: only its identity is used.
public class UIAtlas : MonoBehaviour
{
}

public class UIDrawCall
{
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
}

public class UIPanel : UIRect
{
	[SerializeField] float m_alpha = 1f;

	public int depth;
	public int sortingOrder;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Texture2D clipTexture;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	public Vector2 clipSoftness;

	public override float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	/// The clip region's size when clipping, else the view of the root (its height, the screen's shape).
	public float width { get { return clipping != UIDrawCall.Clipping.None ? baseClipRegion.z : ViewSize().x; } }

	public float height { get { return clipping != UIDrawCall.Clipping.None ? baseClipRegion.w : ViewSize().y; } }

	public Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, width, height); }
	}

	/// Moves the target by the least that puts its bounds inside the clip region; true if it moved.
	public bool ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate)
	{
		Vector4 region = finalClipRegion;
		Vector3 offset = new Vector3(
			Inside(targetBounds.min.x, targetBounds.max.x, region.x - region.z * 0.5f, region.x + region.z * 0.5f),
			Inside(targetBounds.min.y, targetBounds.max.y, region.y - region.w * 0.5f, region.y + region.w * 0.5f), 0f);
		if (offset == Vector3.zero)
			return false;
		target.localPosition += offset;
		targetBounds.center += offset;
		return true;
	}

	static float Inside(float min, float max, float low, float high)
	{
		return min < low ? low - min : max > high ? high - max : 0f;
	}

	Vector2 ViewSize()
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		if (root == null)
			return new Vector2(Screen.width, Screen.height);
		return new Vector2((float)root.activeHeight * Screen.width / Screen.height, root.activeHeight);
	}
}

/// The top of a UI hierarchy; every enabled root is in the list.
public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualHeight = 720;

	public int activeHeight { get { return manualHeight; } }

	void OnEnable() { list.Add(this); }

	void OnDisable() { list.Remove(this); }
}

/// The camera that sends UI events; here the host sends them, so it only marks the UI camera.
public class UICamera : MonoBehaviour
{
}

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;

	[SerializeField] float m_value = 1f;

	public float value
	{
		get { return m_value; }
		set { m_value = Mathf.Clamp01(value); }
	}
}
