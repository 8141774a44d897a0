/*
 * Scales the object up from zero to its current scale with an elastic iTween ease, over m_duration
 * after m_delay, and calls its own Stop when the tween completes. Pause and Resume act only while
 * enabled and toggle IsPlaying, each raising the matching base notification.
 */
using System.Collections;
using UnityEngine;

public class PopInEffect : Effect
{
    public override void Play(Hashtable args = null)
    {
        IsPlaying = true;
        enabled = true;

        InitFromHashtable(args);

        iTween.ScaleFrom(gameObject, iTween.Hash(
                                           "scale", Vector3.zero,
                                           "time", m_duration,
                                           "delay", m_delay,
                                           "easetype", iTween.EaseType.easeOutElastic,
                                           "oncomplete", "Stop",
                                           "oncompletetarget", gameObject)
        );

        OnEffectStarted(this);
    }

    public override void Stop() 
    {
        // Stop is reached both from the tween's oncomplete and from callers; the guard turns a
        // second call into a no-op, so the end notification fires once per Play.
        if (!enabled || !IsPlaying)
            return;

        enabled = false;
        IsPlaying = false;

        OnEffectEnded(this);
    }

    public override void Pause()
    {
        if (!enabled || !IsPlaying)
            return;

        iTween.Pause(gameObject);
        IsPlaying = false;

        OnEffectPaused(this);
    }

    public override void Resume()
    {
        if (!enabled || IsPlaying)
            return;

        iTween.Resume(gameObject);
        IsPlaying = true;

        OnEffectResumed(this);
    }
}
