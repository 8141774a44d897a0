// A round of the game as the player host runs it, played as a new user plays it: a guest logs in,
// presses Play, closes the tutorial and taps the items at the screen points that `show` gives.
// Each test starts the host on a fresh data folder of its own.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Player;
using TELVOVIO;
using TELVOVIO.Engine;
using UnityEngine;
using Xunit;
using static Typed;

public class RoundTests
{
	const string Popups = "/UnifiedUIRoot(Clone)/Camera/";
	const string Result = Popups + "ScoreScreenPrefab/";

	// A guest on a fresh data folder, in the menu.
	static void LogIn([CallerMemberName] string test = "")
	{
		// CallerMemberName gives each test's data folder the name of the calling test.
		Host.Start(NewDataDirectory(test));
		Run("wait 3", "click /UI Root/Menu/LoginPanel/Choice/GuestButton", "wait 5");
	}

	// Play in the menu: the round loads with its tutorial.
	static void Play()
	{
		// Play spends one enerdjinn and loads gameScene; eight seconds let the tutorial appear.
		Run("click /UI Root/Menu/MenuPanel/PlayButton", "wait 8");
	}

	// Closes the tutorial and waits for the end of the countdown.
	static void CloseTutorial()
	{
		// Five seconds cover the countdown: it shows "3" half a second after validating and "GO!"
		// four and a half seconds later.
		Run(TutorialLastPage, "wait 1", "click " + Popups + "TutorialScreenActionsPortraitPrefab/Popup/ValidateButton", "wait 5");
	}

	// Taps the first item of the type, or of another type, where `show` puts it; answers its type.
	static ItemType Tap(ItemType type, bool ofType = true)
	{
		// The grid dump holds lines like "item Type at x y", and the coordinates may be negative.
		foreach (Match item in Regex.Matches(Host.Execute("show /Grid"), @"item (\w+) at (-?\d+) (-?\d+)"))
			if ((item.Groups[1].Value == type.ToString()) == ofType)
			{
				Run("tap " + item.Groups[2].Value + " " + item.Groups[3].Value, "wait 0.5");
				return (ItemType)Enum.Parse(typeof(ItemType), item.Groups[1].Value);
			}
		// Reached when the grid holds no item that fits, for example when FindAll asks for more of
		// a type than is left.
		throw new InvalidOperationException("no item to tap");
	}

	// Finds every wanted item of the step.
	static void FindAll()
	{
		// The loop ends when Detective moves on to another type, which happens once every item of
		// the step is found.
		ItemType wanted = Detective.CurrentItemType;
		while (Detective.CurrentItemType == wanted)
			Tap(wanted);
	}

	[Fact]
	public void PlaySpendsAnEnerdjinnAndLoadsTheRound()
	{
		LogIn();
		Play();
		Assert.Equal("gameScene", Application.loadedLevelName);
		// A guest starts with 3 enerdjinns, and Play leaves 2.
		Assert.Equal(2, (int)AccountManager.Instance.userAccount.enerdjinns);
		string scene = Host.Execute("show");
		// Root objects show in the dump without indentation and their children with two spaces,
		// hence the two sets of surrounding characters.
		foreach (string root in new string[] { "Game Manager", "Grid", "Detective", "Timer", "Combo", "Main Camera", "UI Root\n  Camera" })
			Assert.Contains("\n" + root + "\n", scene);
		foreach (string ui in new string[] { "ChronoUI", "ScoreUI", "ComboUI", "DetectiveUI", "PauseButton", "BoosterListUI" })
			Assert.Contains("\n  " + ui + "\n", scene);
	}

	[Fact]
	public void WithNoEnerdjinnLeftPlayOffersThemAndTheRoundDoesNotStart()
	{
		LogIn();
		// Three spends through AccountManager use up a guest's 3 enerdjinns without playing.
		for (int i = 0; i < 3; i++)
		{
			AccountManager.Instance.UserSpendsEnerdjinnAndBoosterTokens(0, null, null);
			Run("wait 1");
		}
		Play();
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Equal(0, (int)AccountManager.Instance.userAccount.enerdjinns);
		// Play with none left opens the purchase container and stays in MenuScene.
		Assert.False(InAppPurchases.Instance.containerPack.InHiddenState);
		// The player closes the popups left open, so that none stays queued for the next start.
		foreach (PopUp popup in Host.Find("/UnifiedUIRoot(Clone)").GetComponentsInChildren<PopUp>())
			popup.Close();
	}

	[Fact]
	public void TheGridFillsTheTutorialClosesAndTheCountdownStartsTheClock()
	{
		LogIn();
		Play();
		// A freshly loaded grid holds 40 items.
		Assert.Equal(40, Regex.Matches(Host.Execute("show /Grid"), " item ").Count);
		Run(TutorialLastPage, "wait 1", "click " + Popups + "TutorialScreenActionsPortraitPrefab/Popup/ValidateButton", "wait 0.5");
		Assert.Contains("CountDown \"3\"", Host.Execute("show /UI Root/ChronoUI"));
		Assert.False(Detective.GameRunning);
		Run("wait 4.5");
		Assert.Contains("CountDown \"GO!\"", Host.Execute("show /UI Root/ChronoUI"));
		Assert.True(Detective.GameRunning);
		Run("wait 2");
		// The clock label matches RemainingTimeAsInt, and two seconds after "GO!" it is below 90.
		Assert.Contains("Time \"" + Timer.RemainingTimeAsInt + "\"", Host.Execute("show /UI Root/ChronoUI"));
		Assert.True(Timer.RemainingTimeAsInt < 90);
	}

	[Fact]
	public void FindsScoreAMissShowsTheItemAndAFoundStepGrowsTheGrid()
	{
		LogIn();
		Play();
		CloseTutorial();
		ItemType first = Detective.CurrentItemType;
		FindAll();
		Assert.True(Score.Value > 0);
		Assert.Contains("Score \"" + Score.Value + "\"", Host.Execute("show /UI Root/ScoreUI"));
		Assert.NotEqual(first, Detective.CurrentItemType);
		// After the first step the fill ratio is between 0.55 - 1/81 and 0.55.
		Assert.InRange(Grid.Instance.FillRatio, 0.55f - 1f / 81, 0.55f);
		Assert.Contains("ItemDesc \"" + Detective.RemainingToFind + " " + Detective.CurrentItemDesc + "\"", Host.Execute("show /UI Root/DetectiveUI"));
		// Tapping an item of another type is a miss; its singular description is then shown on the
		// miss label.
		ItemType missed = Tap(Detective.CurrentItemType, false);
		string desc = Grid.Instance.GetAllItemsOfType(missed)[0].SingularDesc;
		Assert.Contains("MissClickLabel : " + desc + " \"" + desc + "\"", Host.Execute("show /UI Root"));
	}

	[Fact]
	public void TimeOutOffersMoreTimeAndDecliningEndsTheRoundOnTheScoreScreen()
	{
		LogIn();
		Play();
		CloseTutorial();
		// Setting the games counter to 3 makes the time-out offer the failure booster.
		AccountManager.Instance.userAccount.gamesPlayedToShowBoosters = 3;
		FindAll();
		int score = Score.Value;
		// Ninety-two seconds runs past the round clock.
		Run("wait 92");
		Assert.Contains("Price \"10\"", Host.Execute("show " + Popups + "PopupBoosterFailure"));
		Assert.False(Detective.GameOver);
		Run("click " + Popups + "PopupBoosterFailure/CancelButton", "wait 2");
		Assert.True(Detective.GameOver);
		Run("wait 8");
		string result = Host.Execute("show " + Result);
		// Crystals are the score divided by 100 in integer division: a score of 1250 gives 12.
		Assert.Contains("FinalScore \"" + score.MakeThousandSeparations() + "\"", result);
		Assert.Contains("CrystalCount \"" + score / 100 + "\"", result);
		// The final score is also written to the server's state file.
		Assert.Contains("\"score\" : " + score + ",", File.ReadAllText(CloudBuilderStub.CloudBuilderServer.StatePath));
	}

	[Fact]
	public void WithNoPriceForTheFailureBoosterTheTimeOutEndsTheRound()
	{
		string directory = NewDataDirectory();
		// With the Chrono entry removed from the seeded boosters, the time-out ends the round
		// without an offer.
		WriteSeed(directory, global => global["private"]["boosters"].AsObject().Remove("Chrono"));
		Host.Start(directory);
		Run("wait 3", "click /UI Root/Menu/LoginPanel/Choice/GuestButton", "wait 5");
		Play();
		CloseTutorial();
		AccountManager.Instance.userAccount.gamesPlayedToShowBoosters = 3;
		Run("wait 92");
		Assert.True(Detective.GameOver);
	}

	[Fact]
	public void PauseHidesTheItemsAndStopsTheClockUntilResumedOrLeftForANewRound()
	{
		LogIn();
		Play();
		CloseTutorial();
		Run("click /UI Root/PauseButton", "wait 3");
		// The clock is read while paused; after resuming it must fall below this value.
		float remaining = Timer.RemainingTime;
		Assert.DoesNotContain(" item ", Host.Execute("show /Grid"));
		Run("click " + Popups + "PopupPause/ResumeButton", "wait 3");
		Assert.Contains(" item ", Host.Execute("show /Grid"));
		Assert.True(Timer.RemainingTime < remaining);
		Run("key Escape", "wait 3");
		// Escape pauses the round as the pause button does.
		Assert.True(Timer.Paused);
		// Leaving for the menu needs the YesNo confirmation; the next Play must start unpaused.
		Run("click " + Popups + "PopupPause/MenuButton", "wait 1", "click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 4");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Play();
		Assert.False(Detective.GamePause);
	}

	[Fact]
	public void ReplayFromTheScoreScreenGoesBackToTheMenuForANewRound()
	{
		LogIn();
		Play();
		CloseTutorial();
		// Ninety-five seconds ends the round; the multiplier popup is closed before the score
		// screen is used.
		Run("wait 95", "click " + Popups + "PopupMultiplier/OkButton", "wait 4");
		Run("click " + Result + "End/ReplayButtonIOS", "wait 4");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		// After one round the menu shows 2 energy, and the next Play leaves 1.
		Assert.Contains("Label \"2\"", Host.Execute("show /UI Root/Menu/MenuPanel/TopArea/Resources/Energy"));
		Play();
		Assert.Equal("gameScene", Application.loadedLevelName);
		Assert.Equal(1, (int)AccountManager.Instance.userAccount.enerdjinns);
	}

	// The end-of-game hook moves the multiplier one slot on for a round ended within its window:
	// GAME 2, +10% in the seed, adds its crystals on the score screen and to the server's balance.
	[Fact]
	public void ASecondRoundInARowGetsTheMultipliersCrystalsOnTheScoreScreen()
	{
		LogIn();
		Play();
		CloseTutorial();
		Run("wait 95", "click " + Popups + "PopupMultiplier/OkButton", "wait 4", "click " + Result + "End/ReplayButtonIOS", "wait 4");
		// The balance is read between the rounds, so only the second round's crystals add to it.
		long before = ServerCrystals();
		Play();
		CloseTutorial();
		// FindAll repeats until the score reaches 1000, so crystals are at least 10 and the bonus
		// at least 1.
		while (Score.Value < 1000)
			FindAll();
		// Bonus is ten percent in integer division: a score of 1230 gives 12 crystals and a bonus
		// of 1.
		int crystals = Score.Value / 100, bonus = crystals / 10;
		Run("wait 95");
		Assert.Contains("Slot1\n  Title \"[b]GAME 2[/b]\"\n  Reward \"[b]+10%[/b]\"\n  Enabled", Host.Execute("show " + Popups + "PopupMultiplier/Slots/Slot1"));
		Run("click " + Popups + "PopupMultiplier/OkButton", "wait 1");
		Assert.Contains("Label \"+ " + bonus + "\"", Host.Execute("show " + Popups + "PopupMultiplier/Animations/Crystals1"));
		// The server's balance grows by the round's crystals plus the bonus.
		Assert.Equal(before + crystals + bonus, ServerCrystals());

		static long ServerCrystals()
		{
			JsonNode balance = JsonNode.Parse(File.ReadAllText(CloudBuilderStub.CloudBuilderServer.StatePath))["users"].AsObject().First().Value["domains"]["com.ralverex.ralverex.YOUR_DOMAIN_ID"]["balance"];
			// With no balance object yet the count is 0; otherwise it reads the key named by
			// ContestDorrolixCrystalsName.
			return balance == null ? 0 : (long)balance[AccountManager.ContestDorrolixCrystalsName];
		}
	}

	[Fact]
	public void TheComboRisesOnAFoundStepDepletesAfterItsDelayAndDropsOnAMiss()
	{
		LogIn();
		Play();
		CloseTutorial();
		FindAll();
		ComboSettings settings = GameManager.Instance.Settings.Combo;
		// A found step sets the combo ratio to ChallengeCompletePercentage.
		Assert.Equal(settings.ChallengeCompletePercentage, Combo.Ratio, 3);
		// One second before DepletionTimerSec runs out, the ratio has not dropped yet.
		Run("wait " + (settings.DepletionTimerSec - 1f));
		Assert.Equal(settings.ChallengeCompletePercentage, Combo.Ratio, 3);
		Run("wait 2");
		// Two seconds later the ratio has dropped by 1.5 times DepletionPercentage, allowing 0.002
		// either way.
		Assert.InRange((float)Combo.Ratio, settings.ChallengeCompletePercentage - 1.5f * settings.DepletionPercentage - 0.002f, settings.ChallengeCompletePercentage - 1.5f * settings.DepletionPercentage + 0.002f);
		Tap(Detective.CurrentItemType, false);
		// A miss drops the combo ratio to 0.
		Assert.Equal(0f, (float)Combo.Ratio);
	}
}
