/*
 * Shakes the sprite by an amount proportional to its size and tints it toward m_targetColor and
 * back again, timing completion in Update rather than through an iTween callback. Play records the
 * start position and colour so that Stop can restore both after halting all tweens.
 */
using System.Collections;
using UnityEngine;

public class RedTintShakeEffect : Effect
{
    /// <summary>
    /// Fraction of the sprite bounds to shake by; e.g. a 1x1 sprite moves up to 0.05 on x and y.
    /// </summary>
    public Vector3 m_shakeIntensity = new Vector3(0.05f, 0.05f, 0.0f);
    public Color       m_targetColor       = Color.red;
    public float       m_colorFadeDuration = 0.1f;
    public float       m_shakeDuration     = 0.5f;

    private Vector3        m_startPosition;
    private Color          m_originalColor;
    private SpriteRenderer m_spriteRenderer;

    private void Update()
    {
        // Advances the base m_elapsed timer only while playing and ends the effect once Completed
        // is true.
        if (!IsPlaying)
            return;

        m_elapsed += Time.deltaTime;

        if (Completed)
            Stop();
    }

    public override void Play(Hashtable args = null)
    {
        // A second Play while running is ignored, so the recorded start state is not overwritten
        // with a shaken position.
        if (IsPlaying)
            return;

        InitFromHashtable(args);
        m_elapsed = 0.0f;

        m_startPosition = transform.position;
        m_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        if(!m_spriteRenderer)
        {
            // Without a SpriteRenderer, the effect disables itself and raises neither the started
            // nor the ended notification.
            enabled = false;
            return;
        }

        m_originalColor = m_spriteRenderer.color;

        Vector3 amount = Vector3.Scale(m_spriteRenderer.bounds.size, m_shakeIntensity);
        iTween.ShakePosition(gameObject, iTween.Hash("amount", amount, "time", m_duration));

        iTween.ColorTo(gameObject, iTween.Hash(
            "color", m_targetColor,
            "time", m_colorFadeDuration,
            "easetype", iTween.EaseType.easeInExpo));

        // The fade back begins m_colorFadeDuration + 0.1 before the end; e.g. duration 0.5 and
        // fade 0.1 start it at 0.3, and it finishes at 0.4.
        iTween.ColorTo(gameObject, iTween.Hash(
            "color", m_originalColor,
            "time", m_colorFadeDuration,
            "delay", m_duration - m_colorFadeDuration - 0.1f,
            "easetype", iTween.EaseType.easeOutExpo));

        IsPlaying = true;
        enabled = true;

        OnEffectStarted(this);
    }

    public override void Stop()
    {
        if (!enabled || !IsPlaying)
            return;

        iTween.Stop(gameObject);
        // Restores the recorded position and colour, since stopping the tweens leaves the object
        // mid-shake and mid-tint.
        transform.position = m_startPosition;
        if (m_spriteRenderer)
            m_spriteRenderer.color = m_originalColor;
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
