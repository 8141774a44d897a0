/*
 * Pulses an NGUI label's gradient: top and bottom colours ease toward red or yellow each frame and
 * switch target on arrival, the bottom starting opposite to the top.
 */
using UnityEngine;

public class NewScoreLabel : MonoBehaviour 
{
	private UILabel label;
	private float speed = 20f;

	bool lerpTop = true, lerpBottom = false;

	// Use this for initialization
	void Start () 
	{
		label = GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () 
	{

		// Each frame closes deltaTime * speed of the gap, about a third at 60 fps, so colours only
		// approach a target and need isColor's tolerance to flip.
		label.gradientTop = Color.Lerp(label.gradientTop, lerpTop ? Color.red : Color.yellow, Time.deltaTime * speed);
		label.gradientBottom = Color.Lerp(label.gradientBottom, lerpBottom ? Color.red : Color.yellow, Time.deltaTime * speed);

		if (isColor(label.gradientTop, Color.red))
		{
			lerpTop = false;
		}
		else if (isColor(label.gradientTop , Color.yellow))
		{
			lerpTop = true;
		}

		if (isColor (label.gradientBottom, Color.red))
		{
			lerpBottom = false;
		}

		if (isColor (label.gradientBottom , Color.yellow))
		{
			lerpBottom = true;
		}

	}

	private bool isColor (Color a, Color b)
	{
		float diff = Mathf.Abs(a.r - b.r) + Mathf.Abs(a.g - b.g) + Mathf.Abs(a.b - b.b) ;
		return diff < 0.1;
	}
}
