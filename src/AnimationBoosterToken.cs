/*
 * Moves this sprite from positionStart to positionEnd over durationAnimation seconds, eased by
 * curveSpeed, then destroys its own object.
 */
using UnityEngine;

public class AnimationBoosterToken : MonoBehaviour
{
	public AnimationCurve curveSpeed;
	public Transform positionStart;
	public Transform positionEnd;
	public float timeAnimation = -1f;
	public float durationAnimation = 1f;

	private void Start()
	{
		timeAnimation = 0f;
		GetComponent<UISprite>().enabled = true;
	}

	private void Update()
	{
		if (positionStart == null || positionEnd == null)
			return;

		// A timeAnimation of -1 means idle; Start sets it to 0 to begin, and it returns to -1 when
		// finished.
		if (timeAnimation >= 0f)
		{
			timeAnimation += Time.deltaTime;
			float progress = curveSpeed.Evaluate(timeAnimation / durationAnimation);
			transform.position = positionStart.position + (positionEnd.position - positionStart.position) * progress;
			if (timeAnimation >= durationAnimation)
			{
				timeAnimation = -1f;
				Destroy(gameObject);
			}
		}
	}
}
