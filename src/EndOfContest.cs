/*
 * Animates a label counting from the player's previous amount to the reward amount, both read from
 * AccountManager. Start sets a per-second step from the gap and TimeToReach. Nothing moves until
 * LaunchAnim is called. Update then advances the count each frame and runs the particles. When the
 * count reaches the target it is clamped, the animation stops and the click blocker is hidden.
 */
using UnityEngine;

using TELVOVIO.Engine;

public class EndOfContest : MonoBehaviour
{
    public float PreviousCristauxCompteur = 0.0f;
    public float TimeToReach = 10.0f;
    public bool bReset = true;
    public UILabel m_label;
    public GameObject clickBlocker;
    public ParticleSystem m_particules;
    
    protected ParticleEmitter m_particulesEmitter;

    protected float m_cpt = 0.0f;
    protected float NewCristauxCompteur = 1000.0f;
    protected float m_deltaCpt = 0.0f;
    protected bool m_bStopAnim;

    // Use this for initialization
    void Start()
    {
        PreviousCristauxCompteur = AccountManager.previousJC;
        NewCristauxCompteur = AccountManager.rewardJC;

        m_cpt = PreviousCristauxCompteur;
        // Rate in units per second that covers the gap in TimeToReach seconds: from 100 to 600
        // over 10 s gives 50 per second, and a lower reward gives a negative rate.
        m_deltaCpt = (NewCristauxCompteur - PreviousCristauxCompteur) / TimeToReach;

        // Stays idle until LaunchAnim clears this flag.
        m_bStopAnim = true;

        if (m_particules != null)
        {
            m_particulesEmitter = m_particules.GetComponent<ParticleEmitter>();
        }

        m_label.text = ((int)(m_cpt)).ToString();
    }

    public void LaunchAnim()
    {
        m_bStopAnim = false;
        // Restarts from the previous amount, so a second call replays the whole count.
        m_cpt = PreviousCristauxCompteur;

        if (clickBlocker != null)
        {
            clickBlocker.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (m_particules != null)
        {
            if (!m_bStopAnim)
            {
                m_particules.Play();
            }
            else
            {
                m_particules.Stop();
            }
        }

        if (m_bStopAnim)
        {
            return;
        }

        m_cpt += m_deltaCpt * Time.deltaTime;

        // The sign of the rate picks the stop test. A zero rate falls to the else branch and stops
        // on its first frame, because the counter already equals the target.
        if (m_deltaCpt > 0.0f)
        {
            if (m_cpt >= NewCristauxCompteur)
            {
                m_cpt = NewCristauxCompteur;
                m_bStopAnim = true;

                if (clickBlocker != null)
                {
                    clickBlocker.SetActive(false);
                }
            }
        }
        else
        {
            if (m_cpt <= NewCristauxCompteur)
            {
                m_cpt = NewCristauxCompteur;
                m_bStopAnim = true;
                
                if (clickBlocker != null)
                {
                    clickBlocker.SetActive(false);
                }
            }
        }

        // The label shows the truncated count, so 123.9 displays as 123.
        m_label.text = ((int)(m_cpt)).ToString();
    }

    public void Show()
    {
    }

    public void Hide()
    {
    }
}
