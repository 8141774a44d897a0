using UnityEngine;


using CasualUtilities;

/// <summary>
/// Raises the combo to its maximum through Combo.MaxOut on activation, then ends at once, marking
/// itself Used.
/// </summary>
public class MaxComboBooster : Booster
{
	#region Booster implementation
	
	protected override void ActivateBooster()
	{
		Combo.MaxOut();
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
