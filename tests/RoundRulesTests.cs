// The rules a round rests on, through the game's own Score and Combo with a GameManager
// holding its GameSettings as the game scene does.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class RoundRulesTests
{
	static GameSettings MakeGameManager()
	{
		UnityHost.Reset();
		GameSettings settings = (GameSettings)ScriptableObject.CreateInstance(typeof(GameSettings));
		settings.Score = (ScoreSettings)ScriptableObject.CreateInstance(typeof(ScoreSettings));
		settings.Combo = (ComboSettings)ScriptableObject.CreateInstance(typeof(ComboSettings));
		GameManager manager = new GameObject("Game Manager").AddComponent<GameManager>();
		manager.Settings = settings;
		Score.Reset();
		Combo.Reset();
		return settings;
	}

	[Fact]
	public void ScoreHalvesPerSecondTakenAndFollowsTheComboMultiplier()
	{
		MakeGameManager();
		Score.Add(2.7f, false, Vector3.zero);
		Assert.Equal(250, (int)Score.LastScored);
		Combo.MaxOut();
		Score.Add(5f, false, Vector3.zero);
		Assert.Equal(120 * 4, (int)Score.LastScored);
		Assert.Equal(250 + 480, (int)Score.Value);
	}
}
