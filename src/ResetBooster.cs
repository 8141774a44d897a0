using UnityEngine;


using CasualUtilities;

/// <summary>
/// Resets the grid and plays the "BoosterReset" sound on activation, then ends at once, so it
/// cannot be activated again.
/// </summary>
public class ResetBooster : Booster
{
	#region Booster implementation

	protected override void ActivateBooster()
	{
		Grid.Instance.Reset();
		Singleton<CasualUtilities.SoundManager>.Instance.Play("BoosterReset", false);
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
