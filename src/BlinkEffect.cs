/*
 * Makes the object's sprite pulse by moving its alpha back and forth between 0 and 1. Play caches
 * the SpriteRenderer, saves its color and switches it to the target color. Update then steps alpha
 * while IsPlaying is set, and Stop puts the saved color back.
 */
using System.Collections;
using UnityEngine;

// This effect makes a mesh or a sprite change its color back and
// forth progressively, giving the effect of blinking
public class BlinkEffect : Effect 
{
    /// <summary>
    /// Found by Play; when it is missing, the effect turns itself off and never starts.
    /// </summary>
    SpriteRenderer m_spriteRenderer;
    /// <summary>
    /// Alpha change per second; a value of zero or less disables the component in Start.
    /// </summary>
    float m_speed = 2f;
    Color m_originalColor = Color.white;
    Color m_targetColor = Color.red;
    /// <summary>
    /// +1 while alpha rises and -1 while it falls; it is flipped each time alpha crosses a bound.
    /// </summary>
    float m_colorChangeDir = 1f;

    void Start()
    {
        // Approximately also catches tiny positive speeds that would leave the alpha frozen.
        if(Mathf.Approximately(m_speed, 0f) || m_speed < 0f)
            enabled = false;
    }

    void Update()
    {
        if(!IsPlaying) return;

        // Completed stays false while m_duration is zero or less, so the blink then runs until
        // Stop is called.
        if(Completed)
        {
            Stop();
            return;
        }

        Color c = m_spriteRenderer.color;
        c.a += Time.deltaTime * m_speed * m_colorChangeDir;
        
        if(c.a > 1f)
        {
            // Overshoot is reflected back below 1: with alpha 0.9, speed 2 and a 0.1 s frame, 1.1
            // becomes 0.9 and the direction turns to falling.
            c.a = 2f - c.a;
            m_colorChangeDir *= -1f;
        }
        else if(c.a < 0f)
        {
            // Same reflection at 0: -0.05 becomes 0.05.
            c.a = c.a * -1;
            m_colorChangeDir *= -1f;
        }

        m_spriteRenderer.color = c;
        m_elapsed += Time.deltaTime;
    }

    public override void Play(Hashtable args = null)
    {
        m_spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

        // need a mesh / spriterenderer
        if(!m_spriteRenderer)
        {
            enabled = false;
            return;
        }

        // Saved before the target color overwrites it, so Stop can restore it.
        m_originalColor = m_spriteRenderer.color;
        m_spriteRenderer.color = m_targetColor;
        m_elapsed = 0f;
        IsPlaying = true;
        enabled = true;
        OnEffectStarted(this);
    }
    
    public override void Stop()
    {
        if(!enabled || !IsPlaying)
            return;
        
        enabled = false;
        IsPlaying = false;

        if(m_spriteRenderer)
            m_spriteRenderer.color = m_originalColor;

        OnEffectEnded(this);
    }
    
    public override void Pause()
    {
        if(!enabled || !IsPlaying)
            return;
        
        IsPlaying = false;
        OnEffectPaused(this);
    }
    
    public override void Resume()
    {
        if(!enabled || IsPlaying)
            return;
        
        IsPlaying = true;
        OnEffectResumed(this);
    }
}
