/*
 * Keeps one shared combo level for the whole game in static state, as a ratio from 0 to 1 that
 * maps onto a multiplier. Clicks and completed challenges reported by the game flow raise or lower
 * the ratio. Any single instance in the scene drains it in Update after a grace timer runs out,
 * and each good click restarts that timer.
 */
using UnityEngine;
using TELVOVIO.Engine;
using CasualUtilities;
using CodeStage.AntiCheat.ObscuredTypes;


// cette fonction encapsule et gère les informations d'un combo (multiplicateur, vitesse de désintégration, etc...)
public class Combo : MonoBehaviour
{
    public static ObscuredFloat Ratio { get; private set; }
    /// <summary>
    /// Splits the ratio into NbSegments bands. With 4 segments, a ratio of 0.6 gives floor(2.4)+1 =
    /// 3, and a ratio of 1.0 gives 5, which is clamped to 4.
    /// </summary>
    public static ObscuredInt Multiplier
    {
        get
        {
            ObscuredInt mult = Mathf.FloorToInt(Ratio * GameManager.Instance.Settings.Combo.NbSegments) + 1;
            return Mathf.Clamp(mult, 1, GameManager.Instance.Settings.Combo.NbSegments);
        }
    }

    static ObscuredFloat m_depletionTimer;
    static ObscuredInt m_streak;


    static void Increment(float p_percentage)
    {
        Ratio = Mathf.Min(Ratio + p_percentage, 1.0f);
    }

    static void Decrement(float p_percentage)
    {
        Ratio = Mathf.Max(Ratio - p_percentage, 0.0f);
    }

    /// <summary>
    /// Decay only starts once the grace timer has reached zero.
    /// </summary>
    static bool Depleting { get { return m_depletionTimer <= 0.0f; } }

    static void ResetDepletionTimer()
    {
        m_depletionTimer = GameManager.Instance.Settings.Combo.DepletionTimerSec;
    }
    
    static void BreakCombo()
    {
        m_streak = 0;
    }

    public static void GoodClick(float dt)
    {
        ResetDepletionTimer();

        // In the default mode, a good click only restarts the grace timer and adds nothing to the
        // ratio.
        if (GameManager.Instance.Settings.Combo.DefaultImplementation)
            return;

        // A gap longer than BreakDelaySec resets the streak before this click is counted, so the
        // click starts a new streak at 1.
        if (dt > GameManager.Instance.Settings.Combo.BreakDelaySec)
            BreakCombo();

        m_streak = Mathf.Min(m_streak + 1, GameManager.Instance.Settings.Combo.MaxStreak);
    
        // Speed weight: full up to FullAtSec, then linear down to 0 at BreakDelaySec. With FullAt
        // 1, BreakDelay 3 and dt 2, it is 1 - 1/2 = 0.5.
        float speedPer = dt <= GameManager.Instance.Settings.Combo.FullAtSec ? 1.0f : Mathf.Max(0.0f, 1.0f - (dt - GameManager.Instance.Settings.Combo.FullAtSec) / (GameManager.Instance.Settings.Combo.BreakDelaySec - GameManager.Instance.Settings.Combo.FullAtSec));
        // The gain grows with the streak, so clicks late in a streak add more.
        Increment(speedPer * m_streak * GameManager.Instance.Settings.Combo.PerStreakBonusPercentage);
    }

    public static void MissClick()
    {
        Decrement(GameManager.Instance.Settings.Combo.MissClickPercentage);

        if (!GameManager.Instance.Settings.Combo.DefaultImplementation)
            BreakCombo();
    }

    public static void ChallengeCompleted()
    {
        Increment(GameManager.Instance.Settings.Combo.ChallengeCompletePercentage);

        if (!GameManager.Instance.Settings.Combo.DefaultImplementation && GameManager.Instance.Settings.Combo.BreakBetweenChallenges)
            BreakCombo();
    }

    public static void StartGame()
    {
        ResetDepletionTimer();
    }

    public static void MaxOut()
    {
        Ratio = 1.0f;
        ResetDepletionTimer();
    }

    /// <summary>
    /// Only the ratio is cleared; the streak and the grace timer keep their values.
    /// </summary>
    public static void Reset()
    {
        Ratio = 0.0f;
    }

    void Update()
    {
        if (Detective.GameRunning && !Detective.GamePause)
        {
            if (Depleting)
            {
                // decrease combo counter
                Decrement(GameManager.Instance.Settings.Combo.DepletionPercentage * Time.deltaTime);
            }
            else
            {
                m_depletionTimer = m_depletionTimer - Time.deltaTime;
            }
        }
    }
}
