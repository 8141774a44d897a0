/*
 * Maps Unity mouse down and mouse up onto the inherited press and release tween.
 */
using UnityEngine;
using TELVOVIO;

[RequireComponent(typeof(TweenScale))]
[ExecuteInEditMode]
public class ButtonTweenUnityUI : ButtonTween
{
	public void OnMouseDown()
	{
		OnPress(true);
	}
	
	public void OnMouseUp()
	{
		OnPress(false);
	}
}
