/*
 * Throws the object off screen like a falling body. Play gives it a random sideways and upward
 * velocity and a spin whose direction is picked at random. It also moves the object one step
 * forward in z. Update moves it by that velocity each frame and pulls the vertical speed down.
 * Stop runs once the object has spent enough time off screen, and it puts z back.
 */
using UnityEngine;
using System.Collections;
using CasualUtilities;
// this effect moves an object like a watch which fell out of the screen
public class FallOutOfScreenEffect : Effect 
{
    Vector3 m_velocity;
    /// <summary>
    /// Seconds of off-screen time left before the effect stops; Play sets it back to 1.
    /// </summary>
    float m_safetyTimer = 1f;
    public float minVerticalVelocity = 12f;
    public float maxVerticalVelocity = 30f;
    public float minHorizontalVelocity = 3f;
    public float maxHorizontalVelocity = 6f;
	private float m_rotationSpeed = 640f;
    
    // return true if the object is out of screen for half a second and thus can be disabled
    public new bool Completed { get { return m_safetyTimer <= 0f; } }

    void Update() 
    {
        if(!IsPlaying) return;

        // move in the wind
		transform.Rotate(new Vector3(0f, 0f, m_rotationSpeed * Time.deltaTime), Space.World);
        // Velocity is applied per frame, not per second, so the motion speed depends on frame
        // rate.
        transform.Translate(m_velocity, Space.World);
        float previousVerticalVelocity = m_velocity.y;
        // Fixed gravity step per frame. With a start of 12, vy reads 9.5, 7, 4.5, 2 and then -0.5
        // in turn.
        m_velocity.y -= 2.5f;

        // True only on the frame the object reaches its peak, so the sideways change below happens
        // once.
        if(previousVerticalVelocity > 0f && m_velocity.y <= 0f)
        {
            m_velocity.x -= 0.5f;
        }

        if(ScreenWorldUtilities.IsOutOfScreen(transform.position))
            m_safetyTimer -= Time.deltaTime;

        if(Completed)
            Stop();
    }
    
    public override void Play(Hashtable args = null)
    {
        // body go airborne
        m_velocity = new Vector3(Random.Range(minHorizontalVelocity, maxHorizontalVelocity) * (Random.Range(0, 2) <= 0 ? -1f : 1f), Random.Range(minVerticalVelocity, maxVerticalVelocity), 0f);
		// Flips the sign on half the plays. The flip applies to the stored value, so it builds on
		// the sign from the last play.
		m_rotationSpeed *= Random.Range(0, 2) <= 0 ? -1f : 1f; 
        var pos = transform.position;
        // Drawn one step in front of the other items while it falls.
        pos.z = Item.ZLayer - 1;
        transform.position = pos;
        m_safetyTimer = 1f;
        IsPlaying = true;
        enabled = true;
        OnEffectStarted(this);
    }
    
    public override void Stop()
    {
        if(!enabled || !IsPlaying)
            return;
        
        var pos = transform.position;
        pos.z = Item.ZLayer;
        transform.position = pos;
        enabled = false;
        IsPlaying = false;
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
