// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenAlpha, TweenColor,
// TweenRotation): while enabled, a tween moves its value from `from` to `to` over its duration with
// the game clock (Time.deltaTime, after its delay), then disables itself and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public enum Style { Once, Loop, PingPong }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	/// A curve with no keys counts as the straight line.
	public AnimationCurve animationCurve;
	/// Kept as a value: the game clock is the only clock here.
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float m_factor;
	bool m_forward = true;
	bool m_started;
	float m_delayLeft;

	void Update()
	{
		float dt = Time.deltaTime;
		if (!m_started)
		{
			m_started = true;
			m_delayLeft = delay;
		}
		if (m_delayLeft > 0f)
		{
			m_delayLeft -= dt;
			if (m_delayLeft > 0f)
				return;
			dt = -m_delayLeft;
			m_delayLeft = 0f;
		}
		float step = duration > 0f ? dt / duration : 1f;
		m_factor += m_forward ? step : -step;
		bool finished = false;
		if (style == Style.Loop)
		{
			m_factor -= Mathf.Floor(m_factor);
		}
		else if (style == Style.PingPong)
		{
			if (m_factor > 1f || m_factor < 0f)
			{
				m_factor = m_factor > 1f ? 2f - m_factor : -m_factor;
				m_forward = !m_forward;
			}
		}
		else if (m_forward ? m_factor >= 1f : m_factor <= 0f)
		{
			m_factor = m_forward ? 1f : 0f;
			finished = true;
		}
		Sample(m_factor, finished);
		if (finished)
		{
			enabled = false;
			UITweener previous = current;
			current = this;
			EventDelegate.Execute(onFinished);
			current = previous;
		}
	}

	void Sample(float factor, bool isFinished)
	{
		float value = Mathf.Clamp01(factor);
		if (method == Method.EaseIn)
			value = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - value));
		else if (method == Method.EaseOut)
			value = Mathf.Sin(0.5f * Mathf.PI * value);
		else if (method == Method.EaseInOut)
			value = value - Mathf.Sin(2f * Mathf.PI * value) / (2f * Mathf.PI);
		if (animationCurve != null && animationCurve.keys.Length > 0)
			value = animationCurve.Evaluate(value);
		OnUpdate(value, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void Play(bool forward)
	{
		m_forward = forward;
		enabled = true;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	/// Back to the start of the current direction, the delay to wait again.
	public void ResetToBeginning()
	{
		m_started = false;
		m_factor = m_forward ? 0f : 1f;
		Sample(m_factor, false);
	}

	/// Back to `from`, playing forward, the delay to wait again.
	public void ResetToAbsoluteBeginning()
	{
		m_started = false;
		m_forward = true;
		m_factor = 0f;
		Sample(0f, false);
	}

	/// Straight to `to`, stopped, without running onFinished.
	public void ResetToAbsoluteEnd()
	{
		m_started = false;
		m_forward = true;
		m_factor = 1f;
		Sample(1f, false);
		enabled = false;
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		onFinished.Clear();
		EventDelegate.Add(onFinished, del);
	}

	public void SetOnFinished(EventDelegate del)
	{
		onFinished.Clear();
		EventDelegate.Add(onFinished, del);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void AddOnFinished(EventDelegate del)
	{
		EventDelegate.Add(onFinished, del);
	}

	/// The tween of the object (added if missing), set to play forward once from its start.
	protected static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.m_started = false;
		comp.m_forward = true;
		comp.m_factor = 0f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = go.transform.localPosition;
		comp.to = pos;
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler(from * (1f - factor) + to * factor);
	}
}

/// Sets the alpha of the object's UIRect (widget or panel).
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIRect rect = GetComponent<UIRect>();
		if (rect != null)
			rect.alpha = from * (1f - factor) + to * factor;
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		UIRect rect = go.GetComponent<UIRect>();
		comp.from = rect != null ? rect.alpha : 1f;
		comp.to = alpha;
		return comp;
	}
}

/// Sets the colour of the object's widget.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		UIWidget widget = GetComponent<UIWidget>();
		if (widget != null)
			widget.color = new Color(from.r + (to.r - from.r) * factor, from.g + (to.g - from.g) * factor, from.b + (to.b - from.b) * factor, from.a + (to.a - from.a) * factor);
	}
}
