/*
 * Floating label for a missed item. It shows the item's SingularDesc, grows by ScaleFactor through
 * its TweenScale, and is placed up and to the left of the item in UI space.
 */
using UnityEngine;
using CasualUtilities;

public class MissClickLabel : FloatingLabel {

    public Vector3 ScaleFactor = new Vector3(1.15f, 1.15f, 1.0f);

    public override void Start()
    {
        // The scale tween is configured before base.Start, because base.Start enables every tween.
        TweenScale scale = gameObject.GetComponent<TweenScale>();
        if (scale)
        {
            scale.from = transform.localScale;
            scale.to = Vector3.Scale(transform.localScale, ScaleFactor);
        }
        base.Start();
    }

    /// <summary>
    /// Positions the floating label at the given item, using the appropriate offset.
    /// </summary>
    public override void LinkToItem(Item item)
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null)
        {
            label.text = item.SingularDesc;
            name = name + " : " + label.text;
        }
        
        // missclick and score labels in screen space should be positioned at the same 
        // screen point as the item, but offsetted above it.
        Vector3 Offset = Vector3.zero;
        // Shifts the point half an item width left and 30% of its height up before the screen
        // mapping, so an item size of 100×80 gives an offset of (-50, 24).
        Offset.x = Settings.Get().Items.Size.x * -0.5f;
        Offset.y = Settings.Get().Items.Size.y * 0.3f;

        UIRoot root = UIRoot.list[0];
        if (root == null) return;
        // If the UI root has no child named Camera, or that child has no Camera, the method
        // returns and the label is not moved.
        Transform UICamera = root.transform.FindChild("Camera");
        Camera cam = UICamera != null ? UICamera.GetComponent<Camera>() : null;
        if (cam == null) return;

        Vector3 screenPoint = ScreenWorldUtilities.WorldToScreen(item.transform.position + Offset);
        Vector3 worldPos = cam.ScreenToWorldPoint(screenPoint);
        worldPos.z = 0.0f;

        transform.position = worldPos;
    }
}
