/*
 * Base for the scripted effects. Each subclass implements Play, Stop, Pause and Resume, keeps
 * IsPlaying up to date and reports changes through the protected OnEffect methods. The shared
 * duration, delay and elapsed fields drive Completed and IsDelayed. Subclasses fill them from an
 * optional Hashtable.
 */
using UnityEngine;
using System.Collections;

// Interface for all effects, which limits tweening management to basic functions
public abstract class Effect : MonoBehaviour
{
	public delegate void EffectEventHandler(Effect p_effect);
	public virtual event EffectEventHandler EffectStarted;
	public virtual event EffectEventHandler EffectEnded;
	public virtual event EffectEventHandler EffectPaused;
	public virtual event EffectEventHandler EffectResumed;
	
	// ability to play interruptible effects
    protected float m_duration = -1f;
	protected float m_delay;
	protected float m_elapsed;
	
	public bool IsPlaying { get; protected set; }
	public bool IsDelayed { get { return m_delay > 0f;} }
    /// <summary>
    /// Example: with a 2 s duration, it becomes true once m_elapsed reaches 2.
    /// </summary>
    public bool Completed { get { return m_duration > 0f && m_elapsed >= m_duration; } }

	public abstract void Play(Hashtable args = null);
	public abstract void Stop();
	public abstract void Pause();
	public abstract void Resume();
	
	// basic arguments supported only at the time
	protected void InitFromHashtable(Hashtable args)
	{
		if(args != null)
		{
			// Keys read here are "delay" and "duration", each cast to float. A missing or
			// non-positive value becomes -1. A null table leaves the current values untouched.
			m_delay = args["delay"] != null && (float)args["delay"] > 0.0f ? (float)args["delay"] : -1f;
			m_duration = args["duration"] != null && (float)args["duration"] > 0.0f ? (float)args["duration"] : -1f;
		}
	}
	
	protected virtual void RaiseEffectEvent(EffectEventHandler p_event, Effect p_effect)
	{
		if(p_event != null)
			p_event(p_effect);
	}
	
	protected virtual void OnEffectStarted(Effect p_effect)
	{
		RaiseEffectEvent(EffectStarted, p_effect);
	}

    protected virtual void OnEffectEnded(Effect p_effect)
    {
        RaiseEffectEvent(EffectEnded, p_effect);
	}
	
	protected virtual void OnEffectPaused(Effect p_effect)
	{
		RaiseEffectEvent(EffectPaused, p_effect);
	}
	
	protected virtual void OnEffectResumed(Effect p_effect)
	{
		RaiseEffectEvent(EffectResumed, p_effect);
    }

	public static string Identify(EffectID effectID)
	{
		// Builds a component name from an enum value: a value named Blink gives "BlinkEffect".
		return effectID.ToString() + "Effect";
	}
}
