/*
 * Drives the clock display from the static Timer. Each fixed step it detects when the whole
 * remaining seconds change, then sweeps the needle to the new angle over m_needleTimeToTick and
 * updates the label partway through the sweep. At the warning threshold it recolors and pulses the
 * label, with matching sound cues. Before play, Detective's warmup event starts a 3-2-1-GO
 * countdown stepped by Invoke; when it ends, the label fades in and Detective.StartGame is called.
 */
using UnityEngine;
using TELVOVIO;

public class ChronoUI : MonoBehaviour
{
    public UILabel m_label;
    public Transform m_needleTransform;
    public Transform m_backgroundTransform;
    public UILabel m_countDownLabel;
    public UILabel m_countDownLabelFixed;
    [Space(10)]
    public float m_needleTimeToTick = 0.5f;
    [Space(5)]
    Quaternion from = Quaternion.identity;
    Quaternion to = Quaternion.identity;
    private int m_currentVal = -1;
    /// <summary>
    /// Seconds left in the current needle sweep; zero or below means no sweep is running.
    /// </summary>
    private float counter;

    private int m_nextCountDownValue = -1;

    public AnimationCurve endEffect;

    private bool Ticking { get { return counter > 0; } }

    float NeedleRotation()
    {
        // Degrees per second of the round, so one full turn spans Duration. With 90 s each second
        // is 4°, and 30 s elapsed gives 360 − 120 = 240°; bonus time enlarges Duration and so
        // shrinks the step.
        float rot = 360f / Timer.Duration;

        return 360 - (Timer.ElapsedTimeAsInt * rot);
    }

    void Start()
    {
        // Kept within 0 to 1 s, so a sweep ends before the next whole second ticks.
        m_needleTimeToTick = Mathf.Clamp01(m_needleTimeToTick);
        m_currentVal = Timer.RemainingTimeAsInt;

        if(m_label != null)
        {
            m_label.alpha = 0;
            m_label.text = m_currentVal.ToString();
        }
        if (m_countDownLabel != null)
        {
            m_countDownLabel.alpha = 0;
        }
        if (m_countDownLabelFixed != null)
        {
            m_countDownLabelFixed.alpha = 0;
        }

        m_nextCountDownValue = 3;

        Detective.OnGameWarmup += StartInitialCountDown;
    }

    private void FixedUpdate()
    {
        // A tick is any change in whole remaining seconds since the previous fixed step, including
        // jumps caused by bonus time.
        var remainingTimeTicked = (m_currentVal != Timer.RemainingTimeAsInt);
        m_currentVal = Timer.RemainingTimeAsInt;

        // Once the count sits at zero with no further change, the warning sound is stopped.
        if (!remainingTimeTicked && m_currentVal == 0)
        {
            CasualUtilities.Singleton<CasualUtilities.SoundManager>.Instance.Stop("CounterEnd");
        }

        // Matching only on a tick plays the warning sound once, on the step where the count
        // reaches the threshold.
        if (remainingTimeTicked && m_currentVal == GameManager.Instance.Settings.Timer.WarningTreshold)
        {
            CasualUtilities.Singleton<CasualUtilities.SoundManager>.Instance.Play("CounterEnd");
        }

        if(m_needleTransform != null)
        {
            if(Ticking)
            {
                counter -= Time.fixedDeltaTime;

                if(counter <= 0)
                {
                    counter = -1;
                    m_needleTransform.rotation = to;
                }
                else
                {
                    // Fraction of the sweep done: with 0.5 s per sweep and 0.3 s left, it is (0.5
                    // − 0.3) / 0.5 = 0.4.
                    m_needleTransform.rotation = Quaternion.Lerp(from, to, ((m_needleTimeToTick) - counter) / m_needleTimeToTick);
                }
            }
            else if(remainingTimeTicked)
            {
                Quaternion newRot = Quaternion.AngleAxis(NeedleRotation(), Vector3.forward);

                from = m_needleTransform.rotation;
                to = newRot;
                counter = m_needleTimeToTick;
            }
        }

        if (m_label != null)
        {
            // With a needle, the text changes only after 60% of the sweep has passed; without one,
            // it follows every step.
            if (m_needleTransform != null)
            {
                // We time our displayed value to fit with pannel at a treshold						
                if (Ticking && (counter <= m_needleTimeToTick * 0.4f))
                {
                    m_label.text = m_currentVal.ToString();
                }
            }
            else
            {
                m_label.text = m_currentVal.ToString();
            }

            float labelAlpha = m_label.color.a;

            // Colorize label once the remaining time reaches the treshold
            Color col;

            if (Timer.RemainingTimeAsInt <= GameManager.Instance.Settings.Timer.WarningTreshold)
            {
                col = GameManager.Instance.Settings.Timer.WarningColor;
            }
            else
            {
                col = GameManager.Instance.Settings.Timer.NormalColor;
            }

            // Keeps the label's current alpha so the color tween does not undo the fade-in.
            col.a = labelAlpha;

            if (col != m_label.color)
            {
                TweenToColor(col, 0.25f);
            }

            // Scale label once the remaining time reaches the treshold
            if (Timer.RemainingTimeAsInt <= GameManager.Instance.Settings.Timer.WarningTreshold)
            {
                // Pulses the label once per whole second while at or below the threshold during a
                // running game.
                if (remainingTimeTicked)
                {
                    if(Detective.GameRunning)
                        TweenScale(0.5f);
                }
            }
        }
    }

    void TweenScale(float p_tweenDuration, float p_delay = 0)
    {
        if (m_label != null)
        {
            TweenScale tween = m_label.gameObject.GetComponent<TweenScale>();
            if (tween == null)
            {
                tween = m_label.gameObject.AddComponent<TweenScale>();
            }

            // Scales toward 1.8× in x and y, shaped by endEffect; resetting before PlayForward
            // restarts the pulse even if the previous one is still playing.
            tween.to = new Vector3(1.8f, 1.8f, 1.00008f);
            tween.duration = p_tweenDuration;
            tween.delay = p_delay;
            tween.animationCurve = endEffect;

            tween.ResetToAbsoluteBeginning();

            tween.PlayForward();
        }
    }

    void FadeLabelIn(UILabel target, float duration)
    {
        if (target != null)
        {
            TweenAlpha tween = target.gameObject.AddComponent<TweenAlpha>();
            tween.from = 0;
            tween.to = 1;
            tween.duration = duration;
            tween.method = UITweener.Method.EaseIn;
        }
    }

    public void TweenToColor(Color p_color, float p_tweenDuration, float p_delay = 0)
    {
        if (m_label != null)
        {
            TweenColor tween = m_label.gameObject.GetComponent<TweenColor>();
            if (tween == null)
            {
                tween = m_label.gameObject.AddComponent<TweenColor>();
            }

            tween.from = m_label.color;
            tween.to = p_color;
            tween.duration = p_tweenDuration;
            tween.delay = p_delay;
            tween.method = UITweener.Method.EaseInOut;

            tween.ResetToAbsoluteBeginning();

            tween.PlayForward();
        }
    }

    public void StartInitialCountDown()
    {
        // The countdown label is optional; without it the game starts at once.
        Grid.OnReady -= StartInitialCountDown;

        if (m_countDownLabel == null)
        {
            InitialCountDownOver();
            return;
        }
        else
        {
            m_nextCountDownValue = 3;

            CasualUtilities.Singleton<CasualUtilities.SoundManager>.Instance.Play("CounterStart");
            InitialNextCountDown();
        }
    }

    void InitialNextCountDown()
    {
        // Shows 3, 2, 1 and then GO! at 0.9 s intervals. On the fifth call, with the value at −1,
        // it ends the countdown about 3.6 s after it began.
        if (m_nextCountDownValue >= 0)
        {
            if (m_countDownLabel != null)
            {
                m_countDownLabel.text = m_nextCountDownValue == 0 ? "GO!" : m_nextCountDownValue.ToString();

                // Re-enables every tween on the label, its fixed copy and the background for each
                // value shown.
                UITweener[] tweens = m_countDownLabel.gameObject.GetComponents<UITweener>();
                foreach (var tween in tweens)
                {
                    tween.enabled = true;
                }

                if (m_countDownLabelFixed != null)
                {
                    m_countDownLabelFixed.text = m_countDownLabel.text;

                    tweens = m_countDownLabelFixed.gameObject.GetComponents<UITweener>();
                    foreach (var tween in tweens)
                    {
                        tween.enabled = true;
                    }
                }

                if (m_backgroundTransform != null)
                {
                    tweens = m_backgroundTransform.gameObject.GetComponents<UITweener>();
                    foreach (var tween in tweens)
                    {
                        tween.enabled = true;
                    }
                }
            }

            m_nextCountDownValue--;

            Invoke("InitialNextCountDown", 0.9f);
        }
        else
        {
            InitialCountDownOver();
        }
    }

    /// <summary>
    /// Rewinds and disables those tweens, hides the labels and restores their scale, so a later
    /// countdown starts from the same look as at Start.
    /// </summary>
    public void ResetInitialCountDownLabel()
    {
        if (m_countDownLabel != null)
        {
            UITweener[] tweens = m_countDownLabel.gameObject.GetComponents<UITweener>();
            foreach (var tween in tweens)
            {
                tween.ResetToBeginning();
                tween.enabled = false;
            }

            m_countDownLabel.alpha = 0;
            m_countDownLabel.transform.localScale = Vector3.one;
        }

        if (m_countDownLabelFixed != null)
        {
            UITweener[] tweens = m_countDownLabelFixed.gameObject.GetComponents<UITweener>();
            foreach (var tween in tweens)
            {
                tween.ResetToBeginning();
                tween.enabled = false;
            }

            m_countDownLabelFixed.alpha = 0;
        }

        if (m_backgroundTransform != null)
        {
            UITweener[] tweens = m_backgroundTransform.gameObject.GetComponents<UITweener>();
            foreach (var tween in tweens)
            {
                tween.ResetToBeginning();
                tween.enabled = false;
            }

            m_backgroundTransform.localScale = Vector3.one;
        }
    }

    void InitialCountDownOver()
    {
        // Fades the time label in from the zero alpha set at Start, then hands control to
        // Detective to begin play.
        FadeLabelIn(m_label, 0.5f);

        Detective.StartGame();
    }
}
