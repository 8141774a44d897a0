/*
 * Converts a widget in place: on its first Update it swaps a UITexture for a UISprite, or a
 * UISprite for a UITexture. It then carries the anchors, pivot, depth, size and colour across and
 * removes itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SwitchUITextureToUISprite : MonoBehaviour 
{
	// Changes an UITexture component to an UISprite and conversely.

	private void Update () 
	{
		UIWidget widget = this.gameObject.GetComponent<UIWidget>();

		UIWidget newWidget = null;
		if(this.GetComponent<UITexture>() != null)
		{
			DestroyImmediate(this.GetComponent<UITexture>());
			newWidget = this.gameObject.AddComponent<UISprite>();
		}
		else if (this.GetComponent<UISprite>() != null)
		{
			DestroyImmediate(this.GetComponent<UISprite>());
			newWidget = this.gameObject.AddComponent<UITexture>();
		}
		else
		{
			// With neither widget type present there is nothing to convert, so only this component
			// is removed.
			DestroyImmediate(this);
			return;
		}

		newWidget.topAnchor = widget.topAnchor;
		newWidget.leftAnchor = widget.leftAnchor;
		newWidget.rightAnchor = widget.rightAnchor;
		newWidget.bottomAnchor = widget.bottomAnchor;
		newWidget.pivot = widget.pivot;
		newWidget.depth = widget.depth;
		newWidget.width = widget.width;
		newWidget.height = widget.height;
		newWidget.color = widget.color;

		DestroyImmediate(this);
	}
}
