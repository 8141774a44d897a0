/*
 * Floating label that shows Score.LastScored, takes it into its name, and sits above the found
 * item by mapping the item's raised position through the UI camera.
 */
using UnityEngine;
using CasualUtilities;

public class ScoreLabel : FloatingLabel {


    public override void Start()
    {
        // LastScored is read at Start, so it must be set before this label's first frame.
        name = "Score : " + Score.LastScored;

        UILabel label = GetComponent<UILabel>();
        if (label)
        {
            label.text = Score.LastScored.ToString();
        }
        
        base.Start();
    }

    /// <summary>
    /// Positions the floating label at the given item, using the appropriate offset.
    /// </summary>
    public override void LinkToItem(Item item)
    {
        // missclick and score labels in screen space should be positioned at the same 
        // screen point as the item, but offsetted above it.
        Vector3 Offset = Vector3.zero;
        // Only y is offset, by 30% of item height, so the label stays horizontally on the item,
        // unlike the missclick label, which also shifts left.
        Offset.y = Settings.Get().Items.Size.y * 0.3f;

        UIRoot root = UIRoot.list[0];
        if (root == null) return;
        Transform UICamera = root.transform.FindChild("Camera");
        Camera cam = UICamera != null ? UICamera.GetComponent<Camera>() : null;
        if (cam == null) return;

        Vector3 screenPoint = ScreenWorldUtilities.WorldToScreen(item.transform.position + Offset);
        Vector3 worldPos = cam.ScreenToWorldPoint(screenPoint);
        worldPos.z = 0.0f;

        transform.position = worldPos;
    }
}
