/*
 * Plays a short press effect on the sibling TweenScale: pressing shrinks the object from full size
 * to 95% over 0.1 seconds, and releasing plays the same tween in reverse.
 */
using UnityEngine;
using TELVOVIO;

[RequireComponent(typeof(TweenScale))]
[ExecuteInEditMode]
public class ButtonTween : MonoBehaviour
{
	protected void OnPress (bool b)
    {
        if (tween == null)
        {
            tween = GetComponent<TweenScale>();
        }
        if (tween != null)
        {
            tween.from = new Vector3(1f, 1f, 1f);
		    tween.to = new Vector3(0.95f, 0.95f , 0.95f);
            tween.duration = 0.1f;
        }

        if (b)
        {
            // Resetting to the start first makes every press play the whole shrink, even if a
            // release tween was still running.
            tween.ResetToAbsoluteBeginning();
            tween.PlayForward();
        }
        else
        {
            tween.ResetToAbsoluteEnd();
            tween.PlayReverse();
        }
		
	}
    private TweenScale tween;
}
