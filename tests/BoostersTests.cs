// Boosters, purchases and the player's resources as the player host runs them: a guest who has
// played the games that open the boosters (set in the server state, as a test may), with the
// booster tokens given, in the menu's shop, in a round and on the score screen.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using CloudBuilderStub;
using Player;
using TELVOVIO.Engine;
using UnityEngine;
using Xunit;
using static Typed;

/// <summary>
/// Each test starts its own player host through LogIn, drives it with path commands given to Run,
/// and checks the results twice: on screen through the text that Host.Execute("show ...") returns,
/// and in the saved server state through ServerBalance.
/// </summary>
public class BoostersTests
{
	/// <summary>
	/// Popup names are appended to this path, as in Popups + "BoosterPopup".
	/// </summary>
	const string Popups = "/UnifiedUIRoot(Clone)/Camera/";
	const string Shop = "/UI Root/Menu/ShopPanel/";
	const string Resources = "/UI Root/Menu/MenuPanel/TopArea/Resources/";

	// A guest who has played the games and holds the tokens, back in the menu.
	static void LogIn(int gamesPlayed, int tokens, [CallerMemberName] string test = "")
	{
		// The test parameter defaults to the calling test's method name through CallerMemberName
		// and is passed on to NewDataDirectory.
		string directory = NewDataDirectory(test);
		Host.Start(directory);
		// The first run only creates the guest and quits. The state is edited while no host runs,
		// and the second start loads the edited values.
		Run("wait 3", "click /UI Root/Menu/LoginPanel/Choice/GuestButton", "wait 5", "quit");
		EditState(directory, state =>
		{
			// The first user in the state is treated as the guest, and both edits go to its
			// private domain.
			JsonNode domain = state["users"].AsObject().First().Value["domains"]["private"];
			// The games count is written as a string in the fs entries, while the BT token balance
			// is written as a number.
			domain["fs"]["gamesPlayedToShowBoosters"] = gamesPlayed.ToString();
			domain["balance"]["BT"] = tokens;
		});
		Host.Start(directory);
		Run("wait 5");
	}

	static JsonNode ServerBalance()
	{
		// The state file is read again on each call, so the values are whatever the server has
		// written by the time of the call.
		return JsonNode.Parse(File.ReadAllText(CloudBuilderServer.StatePath))["users"].AsObject().First().Value["domains"]["private"]["balance"];
	}

	// The shop and the round's bar list the boosters in this order: Clue, Joker, Max combo, Reset.
	const string Joker = "Booster(Clone)[2]";
	/// <summary>
	/// Entries under the bar are addressed by index in the order given above, so BoosterUI[2] and
	/// ShopButton[2] belong to the Joker.
	/// </summary>
	const string Bar = "/UI Root/BoosterListUI/";

	// Play shows the shop; the boosters named are selected and the round starts past its tutorial.
	static void PlayWith(params string[] boosters)
	{
		Run("click /UI Root/Menu/MenuPanel/PlayButton", "wait 3");
		foreach (string booster in boosters)
			Run("click " + Shop + "Boosters/" + booster);
		// The launch is called on MenuActions directly. The tutorial is paged to its last page and
		// validated before the round is left to run.
		Run("call MenuActions.LaunchGame", "wait 8", TutorialLastPage, "wait 1", "click " + Popups + "TutorialScreenActionsPortraitPrefab/Popup/ValidateButton", "wait 5");
	}

	[Fact]
	public void TheShopListsTheBoostersWithServerPricesAndLaunchingSpendsTheirTokens()
	{
		LogIn(3, 30);
		Run("click /UI Root/Menu/MenuPanel/PlayButton", "wait 3");
		string shop = Host.Execute("show " + Shop + "Boosters");
		Assert.Contains("Name \"Clue\"\n    Price \"10\"", shop);
		Assert.Contains("Name \"Joker\"\n    Price \"20\"", shop);
		// A first click selects the Joker and shows its description. The second click at 255
		// deselects it and restores the default text.
		Run("click " + Shop + "Boosters/" + Joker);
		Assert.Contains("Finds the wanted items for you.", Host.Execute("show " + Shop + "BoosterDescription"));
		Assert.True(BoosterManager.Instance.IsSelected("Joker"));
		Run("click " + Shop + "Boosters/" + Joker);
		Assert.Equal("BoosterDescription \"Pick boosters for your next game.\"", Host.Execute("show " + Shop + "BoosterDescription"));
		// The Joker and the fourth booster, Reset, are selected before the launch. The balance
		// goes from 30 to 0, so the Joker's 20 and the Reset's price take all 30 tokens.
		Run("click " + Shop + "Boosters/" + Joker, "click " + Shop + "Boosters/Booster(Clone)[4]", "call MenuActions.LaunchGame", "wait 8");
		Assert.Equal("gameScene", Application.loadedLevelName);
		Assert.Equal(0, (int)ServerBalance()["BT"]);
		Assert.Equal(2, (int)ServerBalance()["EN"]);
	}

	[Fact]
	public void InTheRoundTheSelectedBoostersWorkAndTheOthersAreInactive()
	{
		LogIn(3, 60);
		PlayWith("Booster(Clone)[1]", Joker, "Booster(Clone)[3]");
		string bar = Host.Execute("show /UI Root/BoosterListUI");
		Assert.Contains("Icon [Booster_MaxCombo]\n  BoosterUI[4] [Booster_Reset]\n    Reset(Clone)\n    Icon [Booster_Reset]\n  ShopButton", bar);
		Run("wait 3.5");
		// After 3.5 seconds, the Clue has put a blink effect on at least one item of the type
		// being searched.
		Assert.Contains(Grid.Instance.GetAllItemsOfType(Detective.CurrentItemType), item => item.gameObject.GetComponent(Effect.Identify(EffectID.Blink)) != null);
		Run("click " + Bar + "BoosterUI[3]", "wait 0.1");
		Assert.Equal(1f, (float)Combo.Ratio, 3);
		int remaining = Detective.RemainingToFind;
		Run("click " + Bar + "BoosterUI[2]", "wait 2");
		// The Joker's effect is accepted either as fewer items left to find or as a score above
		// zero.
		Assert.True(Detective.RemainingToFind < remaining || Score.Value > 0);
		Run("wait 10");
		Assert.True(Grid.Instance.FillRatio > 0.5f);
		// The Reset is bought in the round and then used.
		Run("click " + Bar + "ShopButton", "click " + Popups + "BoosterPopup/Container/ButtonValid", "wait 2", "click " + Bar + "BoosterUI[4]");
		Run("wait 2");
		float start = GameManager.Instance.Settings.Grid.StartFillPercentage;
		// After the Reset, the grid's fill must lie between the start percentage minus 1/81 and
		// the start percentage.
		Assert.InRange(Grid.Instance.FillRatio, start - 1f / 81, start);
	}

	[Fact]
	public void BuyingABoosterInTheRoundTakesItsPriceAndMakesItUsable()
	{
		LogIn(3, 25);
		PlayWith();
		Run("click " + Bar + "ShopButton[2]", "wait 0.1");
		Assert.Contains("Joker", Host.Execute("show " + Popups + "BoosterPopup"));
		Run("click " + Popups + "BoosterPopup/Container/ButtonValid", "wait 2");
		// The Joker's price of 20 is taken from the 25 tokens, which leaves 5.
		Assert.Equal(5, (int)ServerBalance()["BT"]);
		Assert.False(GameManager.Instance.BoostersManager.Boosters.Find(b => b.m_type == "Joker").Inactive);
		Assert.True(BoosterManager.Instance.IsSelected("Joker"));
	}

	[Fact]
	public void MoreTimeOnTimeOutPaysItsPriceAndAddsTheFailureBoosterSecondsOnce()
	{
		LogIn(3, 30);
		PlayWith();
		// Waiting 92 seconds runs the round into its time-out, where the failure popup offers more
		// time for 10 tokens, so 30 tokens become 20.
		Run("wait 92");
		Assert.Contains("Price \"10\"", Host.Execute("show " + Popups + "PopupBoosterFailure"));
		Run("click " + Popups + "PopupBoosterFailure/PlayButton", "wait 6");
		Assert.Equal(20, (int)ServerBalance()["BT"]);
		Assert.InRange(Timer.RemainingTime, 14f, 20f);
		Assert.False(Detective.GameOver);
		// Twenty more seconds end the game, and the failure popup is not offered a second time.
		Run("wait 20");
		Assert.True(Detective.GameOver);
		Assert.DoesNotContain("PopupBoosterFailure", Host.Execute("show " + Popups));
	}

	[Fact]
	public void TheScoreScreenDoublesTheCrystalsForTokensThenShowsTheMultiplier()
	{
		LogIn(3, 50);
		PlayWith();
		// Buying the Joker takes 20 of the 50 tokens, and doubling the crystals takes 20 more,
		// which leaves 10.
		Run("click " + Bar + "ShopButton[2]", "click " + Popups + "BoosterPopup/Container/ButtonValid", "wait 2", "click " + Bar + "BoosterUI[2]", "wait 0.1");
		Run("wait 92", "click " + Popups + "PopupBoosterFailure/CancelButton", "wait 12");
		int crystals = AccountManager.Instance.userAccount.dorrolixCrystals;
		Assert.True(crystals > 0);
		Assert.Contains("Price \"20\"", Host.Execute("show " + Popups + "PopupDoubleCrystals"));
		Run("click " + Popups + "PopupDoubleCrystals/OkButton", "wait 8");
		Assert.Equal(10, (int)ServerBalance()["BT"]);
		Assert.Equal(2 * crystals, (int)AccountManager.Instance.userAccount.dorrolixCrystals);
		Assert.Contains("CrystalCount \"" + 2 * crystals + "\"", Host.Execute("show " + Popups + "ScoreScreenPrefab"));
		Assert.Contains("Title \"[b]GAME 5[/b]\"", Host.Execute("show " + Popups + "PopupMultiplier"));
	}

	[Fact]
	public void WithTooFewTokensTheBoosterPopupOpensThePacks()
	{
		LogIn(3, 5);
		PlayWith();
		Run("click " + Bar + "ShopButton[2]", "wait 0.1");
		// 5 tokens cannot pay the Joker's 20, so validating opens the packs and the balance stays
		// at 5.
		Run("click " + Popups + "BoosterPopup/Container/ButtonValid", "wait 3");
		Assert.Contains("Amount \"x100\"", Host.Execute("show " + Popups + "PacksPanel/ContainerPack"));
		Assert.Equal(5, (int)ServerBalance()["BT"]);
	}

	// The token gift comes once, when the games asked are played with no token; before, no bar.
	[Fact]
	public void TheBoosterBarWaitsForTheGamesAskedThenGivesItsTokensOnce()
	{
		LogIn(1, 0);
		Assert.DoesNotContain("Booster", Host.Execute("show " + Resources));
		// The second LogIn passes the same test name as the first, with a games count of 2, and
		// the 100-token gift appears.
		LogIn(2, 0);
		Assert.Contains("Here are 100 booster tokens", Host.Execute("show " + Popups + "ShortPopUpPanel"));
		Assert.Contains("Label \"100\"", Host.Execute("show " + Resources + "Booster"));
		Assert.Equal(100, (int)ServerBalance()["BT"]);
		// Every popup still open under the unified root is closed before the test returns.
		foreach (PopUp popup in Host.Find("/UnifiedUIRoot(Clone)").GetComponentsInChildren<PopUp>())
			popup.Close();
	}

	// Too few tokens for the boosters picked: no round, the token packs of the store open instead;
	// the store answers unpaid, so only a purchase a test makes paid credits the tokens.
	[Fact]
	public void LaunchingWithTooFewTokensOffersThePacksThatOnlyAPaidPurchaseCredits()
	{
		LogIn(3, 10);
		Run("click /UI Root/Menu/MenuPanel/PlayButton", "wait 3");
		// The Joker costs 20, more than the 10 tokens held, so the game stays in the menu scene
		// and the store's packs are shown.
		Run("click " + Shop + "Boosters/" + Joker, "call MenuActions.LaunchGame", "wait 5");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.Contains("Amount \"x100\"\n        IconBooster [ICO_JETON]\n        Price \"1.99 EUR\"", Host.Execute("show /InAppPurchases"));
		Run("click /InAppPurchases/ContainerPack/ScrollView/Pack(Clone)[2]", "wait 2");
		Assert.Contains("PurchaseNotPaid", Host.Execute("show " + Popups + "PopUpOopsPanel"));
		Assert.Equal(10, (int)ServerBalance()["BT"]);
		// The paid flag is static on the server, so the finally block sets it back even when a
		// click fails and later tests still get unpaid answers.
		CloudBuilderServer.PurchasesArePaid = true;
		try
		{
			Run("click " + Popups + "PopUpOopsPanel/Container/ButtonValid", "click /InAppPurchases/ContainerPack/ScrollView/Pack(Clone)", "wait 2");
		}
		finally
		{
			CloudBuilderServer.PurchasesArePaid = false;
		}
		// The paid pack adds 100 to the 10 tokens held, which makes 110.
		Assert.Equal(110, (int)ServerBalance()["BT"]);
		Assert.Contains("ContainerReward\n    Label", Host.Execute("show " + Resources + "BuyingPackOverlay"));
		Run("wait 5");
		Assert.Contains("Label \"110\"", Host.Execute("show " + Resources + "Booster"));
	}

	// A registered player whose wait has passed gets an enerdjinn back; the HUD counts down to the next.
	[Fact]
	public void TheResourcesShowTheEnerdjinnBackAfterItsWaitAndTheCountdownToTheNext()
	{
		string directory = NewDataDirectory();
		Host.Start(directory);
		Run("wait 3");
		Register("jane@example.com");
		Run("quit");
		EditState(directory, state =>
		{
			JsonNode domain = state["users"].AsObject().First().Value["domains"]["private"];
			domain["balance"]["EN"] = 1;
			// The timestamp is written 61 minutes in the past in UTC with milliseconds and a Z
			// suffix. With the EN balance at 1, the next start raises it to 2.
			domain["fs"]["lastEnerdjinnsUpdate"] = DateTime.UtcNow.AddMinutes(-61).ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
		});
		Host.Start(directory);
		Run("wait 5");
		// The pattern accepts 58:xx or 59:xx, which leaves room for the seconds that pass during
		// the run.
		Assert.Matches("Label \"2\"\n  Timer \"5[89]:\\d\\d\"", Host.Execute("show " + Resources + "Energy"));
		Assert.Equal(2, (int)ServerBalance()["EN"]);
		Run("click " + Popups + "CrystalInfosPopup/Container/ButtonClose", "wait 1");
	}
}
