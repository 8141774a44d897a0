/*
 * Lays out a widget's children each frame by rewriting their NGUI anchors from those of the first
 * child, as a vertical or horizontal stack. The first child is the reference and is not changed.
 * Children from index 1 that carry a UIWidget are placed and have their anchors reset and updated
 * straight away. Children without a widget are skipped and never become the previous child that
 * later ones stack under.
 */
using UnityEngine;

namespace TELVOVIO.Engine 
{
	public class AnchorStack : BaseMonoBehaviour {

		public enum Align {
			horizontal,
			vertical
		}
		public AnchorStack.Align align = AnchorStack.Align.vertical;

		// Update is called once per frame
		void Update () {
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				Transform firstChildTransform = transform.childCount > 0 ? transform.GetChild(0) : null;
				if(firstChildTransform == null)
					return;
				UIWidget firstChild = firstChildTransform.GetComponent<UIWidget>();
				UIWidget lastChild = null;
				for (int i = 1; i < transform.childCount; ++i)
				{
					Transform child = transform.GetChild(i);
					UIWidget childWidget = child.GetComponent<UIWidget>();
					if(childWidget)
					{
						switch (align)
						{
						case Align.vertical:
						{
							// Depuis le premier enfant
							if(firstChild.keepAspectRatio == UIWidget.AspectRatioSource.Free)
							{
								// This is the slot height in relative units: with top 1 and bottom
								// 0.75 it is 0.25, so child 1 spans 1 to 0.75 and child 2 spans
								// 0.75 to 0.5.
								float height = firstChild.topAnchor.relative - firstChild.bottomAnchor.relative;
								childWidget.topAnchor.target = firstChild.topAnchor.target;
								childWidget.bottomAnchor.target = firstChild.bottomAnchor.target;
								childWidget.topAnchor.relative = firstChild.topAnchor.relative - (i-1) * height;
								childWidget.bottomAnchor.relative = firstChild.topAnchor.relative - i * height;
							}
							else
							{
								// Le premier suit la transformer parent
								if(lastChild == null)
								{
									childWidget.topAnchor.target = firstChild.topAnchor.target;
									childWidget.bottomAnchor.target = firstChild.bottomAnchor.target;
									childWidget.topAnchor.relative = firstChild.topAnchor.relative;
								}
								else
								{
									// Later children hang from the previous placed child: they
									// take its relative top and are shifted down by their own
									// height in pixels.
									childWidget.topAnchor.target = lastChild.transform;
									childWidget.topAnchor.relative = lastChild.topAnchor.relative;
									childWidget.topAnchor.absolute = -childWidget.height;
								}
							}
							break;
						}
						case Align.horizontal:
						{
							childWidget.leftAnchor.target = firstChild.leftAnchor.target;
							childWidget.rightAnchor.target = firstChild.rightAnchor.target;
							// For example, with the first child at left 0 and right 0.25, child 1
							// spans 0 to 0.25 and child 2 spans 0.25 to 0.5.
							childWidget.leftAnchor.relative = firstChild.rightAnchor.relative * (i-1) + firstChild.leftAnchor.relative;
							childWidget.rightAnchor.relative = firstChild.rightAnchor.relative * i;
							break;
						}
						}
						childWidget.ResetAnchors();
						childWidget.UpdateAnchors();
						lastChild = childWidget;
					}
				}
			}
		}

	}

}
