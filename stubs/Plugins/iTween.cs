// Stand-in for the iTween animation plugin: each tween is an iTween component added to its target
// that moves its value over its time with the game clock (Time.deltaTime), after its delay, and then
// sends its "oncomplete" message to "oncompletetarget" (the target by default). Only the tweens and
// hashtable arguments that the scripts use are known; a path is followed as straight segments.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInExpo, easeOutExpo, easeInOutExpo, easeInBack, easeOutElastic }
	public enum LoopType { none, loop }

	enum Kind { Scale, RotateAdd, Shake, Color }

	Kind m_kind;
	Hashtable m_args;
	float m_time;
	float m_delay;
	float m_elapsed;
	bool m_started;
	Vector3 m_from;
	Vector3 m_to;
	Color m_fromColor;
	Color m_toColor;
	SpriteRenderer m_renderer;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Scale, args);
	}

	// Jumps to the given scale and goes back to the current one.
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Vector3 scale = target.transform.localScale;
		target.transform.localScale = (Vector3)args["scale"];
		args["scale"] = scale;
		Launch(target, Kind.Scale, args);
	}

	// Adds the "x", "y", "z" degrees to the rotation.
	public static void RotateAdd(GameObject target, Hashtable args)
	{
		Launch(target, Kind.RotateAdd, args);
	}

	// Shakes the position by up to "amount", less and less, and puts it back at the end.
	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Shake, args);
	}

	// Fades the colour of the target's SpriteRenderer to "color".
	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, Kind.Color, args);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	public static void Pause(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.enabled = false;
	}

	public static void Resume(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.enabled = true;
	}

	// Puts the target at the given fraction of the path's length in points.
	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		float position = Mathf.Clamp01(percent) * (path.Length - 1);
		int i = Mathf.Min((int)position, path.Length - 2);
		target.transform.position = path[i] + (path[i + 1] - path[i]) * (position - i);
	}

	// Draws an editor gizmo: nothing to draw here.
	public static void DrawPath(Vector3[] path)
	{
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_args = args;
		tween.m_time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		tween.m_delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
	}

	float Arg(string name)
	{
		return m_args.ContainsKey(name) ? Convert.ToSingle(m_args[name]) : 0f;
	}

	bool IsLocal
	{
		get { return m_args.ContainsKey("islocal") && (bool)m_args["islocal"]; }
	}

	// The start values are taken when the delay is over.
	void Begin()
	{
		switch (m_kind)
		{
		case Kind.Scale:
			m_from = transform.localScale;
			m_to = (Vector3)m_args["scale"];
			break;
		case Kind.RotateAdd:
			m_from = IsLocal ? transform.localEulerAngles : transform.eulerAngles;
			m_to = m_from + new Vector3(Arg("x"), Arg("y"), Arg("z"));
			break;
		case Kind.Shake:
			m_from = transform.position;
			m_to = (Vector3)m_args["amount"];
			break;
		case Kind.Color:
			m_renderer = GetComponent<SpriteRenderer>();
			if (m_renderer != null)
				m_fromColor = m_renderer.color;
			m_toColor = (Color)m_args["color"];
			break;
		}
	}

	void Apply(float t)
	{
		float e = Ease(m_args.ContainsKey("easetype") ? (EaseType)m_args["easetype"] : EaseType.linear, t);
		switch (m_kind)
		{
		case Kind.Scale:
			transform.localScale = m_from + (m_to - m_from) * e;
			break;
		case Kind.RotateAdd:
			if (IsLocal)
				transform.localEulerAngles = m_from + (m_to - m_from) * e;
			else
				transform.eulerAngles = m_from + (m_to - m_from) * e;
			break;
		case Kind.Shake:
			float left = 1f - t;
			transform.position = m_from + new Vector3(UnityEngine.Random.Range(-m_to.x, m_to.x) * left, UnityEngine.Random.Range(-m_to.y, m_to.y) * left, UnityEngine.Random.Range(-m_to.z, m_to.z) * left);
			break;
		case Kind.Color:
			if (m_renderer != null)
				m_renderer.color = new Color(m_fromColor.r + (m_toColor.r - m_fromColor.r) * e, m_fromColor.g + (m_toColor.g - m_fromColor.g) * e, m_fromColor.b + (m_toColor.b - m_fromColor.b) * e, m_fromColor.a + (m_toColor.a - m_fromColor.a) * e);
			break;
		}
	}

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
		case EaseType.easeInExpo:
			return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
		case EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.easeInOutExpo:
			if (t <= 0f || t >= 1f)
				return t;
			return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
		case EaseType.easeInBack:
			return t * t * (2.70158f * t - 1.70158f);
		case EaseType.easeOutElastic:
			if (t <= 0f || t >= 1f)
				return t;
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * (2f * Mathf.PI / 3f)) + 1f;
		default:
			return t;
		}
	}

	void Update()
	{
		if (m_delay > 0f)
		{
			m_delay -= Time.deltaTime;
			return;
		}
		if (!m_started)
		{
			Begin();
			m_started = true;
		}

		m_elapsed += Time.deltaTime;
		float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		Apply(t);
		if (t < 1f)
			return;

		if (m_args.ContainsKey("looptype") && (LoopType)m_args["looptype"] == LoopType.loop)
		{
			m_elapsed = 0f;
			return;
		}

		enabled = false;
		Destroy(this);
		if (m_args.ContainsKey("oncomplete"))
		{
			GameObject target = m_args.ContainsKey("oncompletetarget") ? (GameObject)m_args["oncompletetarget"] : gameObject;
			target.SendMessage((string)m_args["oncomplete"], SendMessageOptions.DontRequireReceiver);
		}
	}
}
