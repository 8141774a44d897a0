/*
 * Runs the round clock on the fixed timestep: StartGame arms it, and FixedUpdate adds
 * fixedDeltaTime to the elapsed time while the clock runs unpaused. The first time it runs out, it
 * pauses play and offers the failure booster popup. Accepting adds bonus seconds and sets Failure;
 * refusing, or a second expiry, ends the game through Detective. State is static so UI scripts can
 * read it without a reference.
 */
using UnityEngine;
using TELVOVIO;
using CasualUtilities;

public class Timer : MonoBehaviour
{
    public static int Duration { get; private set; }
    public static float ElapsedTime { get; private set; }
    public static int ElapsedTimeAsInt
    {
        get { return Mathf.FloorToInt(ElapsedTime); }
    }
    public static float RemainingTime { get { return (Duration - ElapsedTime); } }
    /// <summary>
    /// Subtracts the floored elapsed time, so the value rounds up: with Duration 90 and 0.4 s
    /// elapsed it still reads 90.
    /// </summary>
    public static int RemainingTimeAsInt { get { return (Duration - ElapsedTimeAsInt); } }
    public static bool Running { get; private set; }
    public static bool Paused { get; set; }
    public static bool Failure;

    private void Awake()
    {
        Running = false;
        Failure = false;
        Duration = GameManager.Instance.Settings.Timer.Duration;
    }

    private void FixedUpdate()
    {
        if(Running)
        {
            if(!Paused)
            {
                ElapsedTime += Time.fixedDeltaTime;

                if(RemainingTime <= 0)
                {
                    Paused = true;

                    // Failure is set only after a bonus has been applied, so the popup is offered
                    // once per round and a second expiry ends the game directly.
                    if(!Failure)
                    {
                        GameManager.Instance.pauseButton.PauseObjects();
                        TELVOVIO.Engine.AndroidKeysManager.RemoveMethod(GameManager.Instance.pauseButton.OnClick);
                        TELVOVIO.Engine.PopupBoosterFailure.Toggle(OnApply, OnCancel);
                    }
                    else
                    {
                        OnCancel();
                    }
                }
            }
        }
    }

    private void OnCancel()
    {
        Paused = false;
        Running = false;
        GameManager.Instance.pauseButton.Resume();
        Detective.EndGame();
    }

    private void OnApply()
    {
        var boostFailure = GameManager.Instance.Settings.Boosters.FailureBooster.GetComponent<ChronoBooster>();

        if(boostFailure != null)
        {
            AddBonusTime(boostFailure.BonusTime);
        }

        Paused = false;
        Failure = true;
        GameManager.Instance.pauseButton.Resume();
        TELVOVIO.Engine.AndroidKeysManager.PushMethod(GameManager.Instance.pauseButton.OnClick, false);
    }

    public static void StartGame()
    {
        if (Running)
        {
            return;
        }
        ElapsedTime = 0;
        Running = true;
        Paused = false;
    }

    public static void GameOver()
    {
        if (!Running)
        {
            return;
        }
        // Forces the remaining time to zero so readers of the clock see the round as finished.
        ElapsedTime = Duration;
        Running = false;
        Paused = false;
    }

    public static void AddBonusTime(int p_seconds)
    {
        Duration += p_seconds;
    }

    public static void Reset()
    {
        Duration = GameManager.Instance.Settings.Timer.Duration;
        ElapsedTime = 0;
        Running = false;
        Paused = false;
    }
}
