using UnityEngine;


using CasualUtilities;

/// <summary>
/// Adds BonusTime to the Timer once when activated, then ends at once, which marks it Used.
/// </summary>
public class ChronoBooster : Booster
{
	public int BonusTime = 20;

	#region Booster implementation

	protected override void ActivateBooster()
	{
		Timer.AddBonusTime(BonusTime);
		End();
	}

	protected override void InitializeBooster()
	{

	}

	protected override void UpdateBooster()
	{

	}

	protected override void DisposeBooster()
	{

	}

	#endregion
}
