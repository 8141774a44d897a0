/*
 * Defines the tunable ScriptableObject assets for scoring, combos, boosters, round setup, easing
 * curves and effects, all gathered under one GameSettings asset. Gameplay code reads that asset
 * through GameManager.Instance.Settings or Settings.Get. Score and combo settings carry paired
 * flags that select between two implementations, and their Switch methods flip those flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class ScoreSettings : ScriptableObject
{
    public ObscuredInt BaseValue = 1000;
    public ObscuredInt MaxDivision = 3;
    public bool DefaultImplementation = true;
    public bool NewImplementation;
    bool DefaultWasSelected = true;

    /// <summary>
    /// Toggles the default flag and copies the previous selection into NewImplementation. Starting
    /// from true/false/true, one call gives false/true/false and a second call gives
    /// true/false/true.
    /// </summary>
    public void Switch()
    {
        DefaultImplementation = !DefaultImplementation;
        NewImplementation = DefaultWasSelected;
        DefaultWasSelected = DefaultImplementation;
    }
}

[Serializable]
public class BoostersSettings : ScriptableObject
{
    public GameObject FailureBooster;
    public List<GameObject> AvailableBoosters = new List<GameObject>();
}

[Serializable]
public class ComboSettings : ScriptableObject
{
    public ObscuredInt NbSegments = 4;

    public ObscuredFloat DepletionTimerSec = 3.5f;
    public ObscuredFloat DepletionPercentage = 0.01f;

    public ObscuredFloat BreakDelaySec = 3.0f;
    public ObscuredFloat FullAtSec = 1.0f;

    public ObscuredFloat MissClickPercentage = 0.08f;
    public ObscuredFloat ChallengeCompletePercentage = 0.05f;

    public ObscuredFloat PerStreakBonusPercentage = 0.01f;
    public ObscuredInt MaxStreak = 4;
    public ObscuredBool BreakBetweenChallenges = false;

    public ObscuredBool DefaultImplementation = true;
    public ObscuredBool NewImplementation = false;
    bool DefaultWasSelected = true;

    /// <summary>
    /// Derives the default flag from the remembered selection rather than from its current value,
    /// so each call alternates both flags: true/false becomes false/true, then true/false again.
    /// </summary>
    public void Switch()
    {
        DefaultImplementation = !DefaultWasSelected;
        NewImplementation = DefaultWasSelected;
        DefaultWasSelected = DefaultImplementation;
    }
}

[Serializable]
public class DetectiveSettings : ScriptableObject
{
    public bool ForceRandomSeed;
    public int RandomSeed = 42;
    public float WaitBeforeScoreAnim = 1.5f;
}

[Serializable]
public class CurveDescriptor
{
    public string name;
    public AnimationCurve curve;
}

public class EasingCurves : ScriptableObject
{
    public List<CurveDescriptor> curves;

    /// <summary>
    /// Returns the curve of the first descriptor whose name matches exactly, or null when none
    /// matches; curves must be assigned, or Find throws.
    /// </summary>
    public AnimationCurve getCurve(string curveName)
    {
        CurveDescriptor descriptor = curves.Find(c => c.name == curveName);
        return descriptor != null ? descriptor.curve : null;
    }
}

[Serializable]
public class EffectsSettings : ScriptableObject
{
    [Serializable]
    public class EffectDescriptor
    {
        public EffectID Effect;
        public float Delay;
        public float Duration;
        public GameObject LabelPrefab;
    }

    public EffectDescriptor FillGrid;
    public EffectDescriptor EmptyGrid;
    public EffectDescriptor Spawn;
    public EffectDescriptor Found;
    public EffectDescriptor MissClick;
    public EasingCurves EasingCurves;
}

[ExecuteInEditMode]
public class GameSettings : ScriptableObject
{
    public ItemSettings Items;
    public GridSettings Grid;
    public TimerSettings Timer;

    public DetectiveSettings Detective;

    public ScoreSettings Score;

    public ComboSettings Combo;

    public BoostersSettings Boosters;
    public EffectsSettings Effects;
}

public class Settings
{
    /// <summary>
    /// Returns the same settings object that other scripts reach directly through the game manager
    /// singleton.
    /// </summary>
    public static GameSettings Get()
    {
        return GameManager.Instance.Settings;
    }
}
