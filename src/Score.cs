/*
 * Keeps the running score and the latest increment as anti-cheat obscured statics; Add computes
 * each increment from the time since the previous find, using one of two formulas chosen by the
 * score settings.
 */
using UnityEngine;
using TELVOVIO;
using CasualUtilities;

using CodeStage.AntiCheat.ObscuredTypes;

public class Score
{
    public static ObscuredInt Value { get; private set; }
    public static ObscuredInt LastScored { get; private set; }

    static public void Add(float p_dtSinceLast, bool challengedCompleted, Vector3 clickPos)
    {
        ObscuredInt toAdd = 0;

        if (GameManager.Instance.Settings.Score.DefaultImplementation)
        {
            // Halves the base value once per whole second taken, up to MaxDivision times. With
            // base 1000 and cap 3, 2.7 s gives 1000/4 = 250, and 5 s gives 1000/8 = 125. That
            // result is then rounded to tens (12.5 rounds to even, so 120) and multiplied by the
            // combo multiplier.
            toAdd = (ObscuredInt)((int)GameManager.Instance.Settings.Score.BaseValue / (int)Mathf.Pow(2, Mathf.Min(Mathf.FloorToInt(p_dtSinceLast), (int)GameManager.Instance.Settings.Score.MaxDivision)));
            toAdd = Mathf.RoundToInt(toAdd / 10f) * 10; // arrondi a la dizaine
            toAdd *= Combo.Multiplier;
        }
        else
        {
            ObscuredInt missingItems = 1;

            if (challengedCompleted)
            {
                missingItems = Detective.TotalToFind;
            }

            // Scales the base value by the items counted and divides by the elapsed time, rounding
            // up: 1000 × 1 / 0.3 s = 3333.3, giving 3334.
            toAdd = Mathf.CeilToInt(GameManager.Instance.Settings.Score.BaseValue * missingItems / p_dtSinceLast);
        }

        Value += toAdd;
        LastScored = toAdd;
    }

    static public void Reset()
    {
        // Clears only the total; LastScored keeps its last value.
        Value = 0;
    }
}
