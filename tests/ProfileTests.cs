// The profile, the avatar chooser, sponsorship, Facebook, the loyalty card, the leaderboards and
// the dreams as the player host runs them: each test starts the host on a fresh data folder,
// registers and types the commands a player would.
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Player;
using Xunit;
using static Typed;

public class ProfileTests
{
	const string Login = "/UI Root/Menu/LoginPanel/";
	const string Popups = "/UnifiedUIRoot(Clone)/Camera/";
	const string Profile = "/UI Root/Menu/Profile/";
	/// <summary>
	/// Panel is nested under Profile, so both prefixes reach objects of the same profile screen.
	/// </summary>
	const string Panel = Profile + "ProfilePanel/";

	// Starts on the folder, registers the player, closes the dream popup and opens the profile.
	static void StartAndOpenProfile(string directory, string email = "jane@example.com")
	{
		// The directory must hold no saved session, because RegisterAndOpenProfile expects the
		// login screen after three seconds.
		Host.Start(directory);
		Run("wait 3");
		RegisterAndOpenProfile(email);
	}

	// Starts again on the folder, the session resumed, and opens the profile.
	static void RestartAndOpenProfile(string directory)
	{
		Host.Start(directory);
		// There is no login step here: the resumed session has to reach the menu by itself before
		// the avatar button is clicked.
		Run("wait 3", "click /UI Root/Menu/MenuPanel/TopArea/AvatarButton", "wait 2");
	}

	static void Logout()
	{
		// The disconnect only happens once the YesNo popup's ButtonValid confirms it, and the
		// two-second wait lets the login screen come back.
		Run("click " + Panel + "TabButton1", "click " + Panel + "DisconnectButton", "wait 1", "click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 2");
	}

	// Registers a new player when the login screen shows, and opens the profile.
	static void RegisterAndOpenProfile(string email)
	{
		// Register gets no password here; later logins type "secret", so those logins depend on
		// the password Register uses by default.
		Register(email);
		// The dream popup shown after registering is closed first, so the avatar button is
		// reached.
		Run("click " + Popups + "CrystalInfosPopup/Container/ButtonClose", "wait 1",
			"click /UI Root/Menu/MenuPanel/TopArea/AvatarButton", "wait 2");
	}

	[Fact]
	public void ProfileChangesAreSavedAndReadBackAndABadEmailIsRefused()
	{
		string directory = NewDataDirectory();
		StartAndOpenProfile(directory);
		Assert.Contains("Label \"jane@example.com\"", Host.Execute("show " + Panel + "Tab1/Email"));
		// The waits after each typed field give the change time to be saved, and the address
		// without "@" brings up the EmailBadFormat message.
		Run("type " + Panel + "Tab1/Pseudo Janie", "wait 2", "type " + Panel + "Tab1/Email jane.example.com", "wait 1");
		Assert.Contains("This e-mail address is not valid.", Host.Execute("show " + Profile + "EmailBadFormat"));
		// The valid address and the new password are saved, then quit ends the host so the restart
		// can read them back.
		Run("type " + Panel + "Tab1/Email jane2@example.com", "wait 2", "type " + Panel + "Tab1/Password other", "wait 2", "quit");
		RestartAndOpenProfile(directory);
		Assert.Equal("Pseudo\n  Label \"Janie\"\n  Background", Host.Execute("show " + Panel + "Tab1/Pseudo"));
		Assert.Contains("Label \"jane2@example.com\"", Host.Execute("show " + Panel + "Tab1/Email"));
		Logout();
		// Logging in with the changed address and password proves both were stored on the server
		// and not only shown on screen.
		Run("click " + Login + "Choice/LoginButton", "type " + Login + "Login/Email jane2@example.com", "type " + Login + "Login/Password other",
			"click " + Login + "Login/ValidButton", "wait 3");
		Assert.Contains("PlayButton", Host.Execute("show /UI Root/Menu/MenuPanel"));
	}

	[Fact]
	public void AGuestIsOfferedToSignOutInsteadOfTheProfile()
	{
		Host.Start(NewDataDirectory());
		// For a guest, Escape closes the first popup and the avatar button asks to leave the guest
		// account instead of opening the profile.
		Run("wait 3", "click " + Login + "Choice/GuestButton", "wait 3", "key Escape", "wait 1", "click /UI Root/Menu/MenuPanel/TopArea/AvatarButton", "wait 1");
		Assert.Contains("Do you want to leave the guest account?", Host.Execute("show " + Popups + "YesNoPopUpPanel"));
		Assert.StartsWith("nothing active", Host.Execute("show " + Panel + "Tab1"));
	}

	[Fact]
	public void LoyaltyCardCountsConsecutiveLoginDays()
	{
		string directory = NewDataDirectory();
		StartAndOpenProfile(directory);
		// A player who has just registered has logged in on one day.
		Assert.Equal("LoginDays \"1\"", Host.Execute("show " + Panel + "Tab1/LoginDays"));
		Run("quit");
		// The loyalty value is a UTC timestamp and a count joined by a comma; here it says three
		// days in a row ending yesterday.
		DateTime yesterday = DateTime.UtcNow.AddDays(-1);
		EditState(directory, state => state["users"].AsObject().First().Value["domains"]["private"]["fs"]["carteFidelite"] =
			yesterday.ToString("yyyy-MM-ddTHH:mm:ss.fffZ") + ",3");
		RestartAndOpenProfile(directory);
		// If yesterday is in the current UTC month the count goes from 3 to 4; across a month
		// change the expected value is 1 instead.
		Assert.Equal("LoginDays \"" + (yesterday.Month == DateTime.UtcNow.Month ? 4 : 1) + "\"", Host.Execute("show " + Panel + "Tab1/LoginDays"));
	}

	[Fact]
	public void AnotherPlayersCodeSetsTheGodfatherAndAnUnknownOneIsRefused()
	{
		StartAndOpenProfile(NewDataDirectory(), "a@example.com");
		// Opening the second tab first asks for a sponsor code; ButtonClose dismisses that
		// question without giving one.
		Run("click " + Panel + "TabButton2", "wait 2", "click " + Popups + "YesNoPopUpPanel/Container/ButtonClose", "wait 1");
		// The dump reads Label "CODE", so splitting on quotes and taking element 1 gives the code
		// text.
		string code = Host.Execute("show " + Panel + "Tab2/GodfatherCode/Label").Split('"')[1];
		Assert.Equal(6, code.Length);
		Logout();
		// Logout leaves the login screen showing, so the second player registers in the same run
		// without a restart.
		RegisterAndOpenProfile("b@example.com");
		// Answering yes to the sponsor question opens the GodfatherPanel, where a made-up code is
		// tried first.
		Run("click " + Panel + "TabButton2", "wait 2", "click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 1",
			"type " + Profile + "GodfatherPanel/Code WRONG1", "click " + Profile + "GodfatherPanel/ValidButton", "wait 2");
		Assert.Contains("This sponsor code is unknown.", Host.Execute("show " + Popups + "PopUpPanel"));
		// The popup's buttons are "No" then "Yes", both named after their view: "Yes" shows the form again.
		Run("click " + Popups + "PopUpPanel/Container/Buttons/PopUpButton[2]", "wait 1", "type " + Profile + "GodfatherPanel/Code " + code, "click " + Profile + "GodfatherPanel/ValidButton", "wait 2");
		// After the second player enters the first one's code, the test logs out and logs back in
		// as the first player to see the result.
		Logout();
		Run("click " + Login + "Choice/LoginButton", "type " + Login + "Login/Email a@example.com", "type " + Login + "Login/Password secret",
			"click " + Login + "Login/ValidButton", "wait 3", "click /UI Root/Menu/MenuPanel/TopArea/AvatarButton", "wait 2", "click " + Panel + "TabButton2", "wait 2");
		// The first player's second tab now counts the second player as one godchild.
		Assert.Equal("Godchildren\n  Label \"1 godchildren\"", Host.Execute("show " + Panel + "Tab2/Godchildren"));
	}

	[Fact]
	public void TheSponsorCodeIsAskedOnlyWithinTheMaturityDays()
	{
		string directory = NewDataDirectory();
		StartAndOpenProfile(directory);
		Run("click " + Panel + "TabButton2", "wait 2");
		// A player registered only moments ago is asked for a sponsor code.
		Assert.Contains("Do you have a sponsor code?", Host.Execute("show " + Popups + "YesNoPopUpPanel"));
		Run("quit");
		// The registration time is moved six days back, so after the restart the question is not
		// asked.
		EditState(directory, state => state["users"].AsObject().First().Value["registerTime"] = DateTime.UtcNow.AddDays(-6).ToString("yyyy-MM-ddTHH:mm:ss.fffZ"));
		RestartAndOpenProfile(directory);
		Run("click " + Panel + "TabButton2", "wait 2");
		Assert.StartsWith("nothing active", Host.Execute("show " + Popups + "YesNoPopUpPanel"));
		// Without the question, the second tab opens directly on its content.
		Assert.Contains("Godchildren", Host.Execute("show " + Panel + "Tab2"));
	}

	[Fact]
	public void FacebookPublishUnlinkAndLinkGoThroughTheBackend()
	{
		string directory = NewDataDirectory();
		StartAndOpenProfile(directory);
		Run("quit");
		// Setting a facebook entry in the user's links makes the account show as linked on the
		// next start.
		EditState(directory, state => state["users"].AsObject().First().Value["links"] = new JsonObject { ["facebook"] = "100001" });
		RestartAndOpenProfile(directory);
		Run("click " + Panel + "TabButton2", "wait 2", "click " + Popups + "YesNoPopUpPanel/Container/ButtonClose", "wait 1");
		// A linked account shows its label and an unlink button.
		Assert.Equal("FacebookAccountLink\n  linkedFacebookAccountLabel\n  unlinkFacebookButton", Host.Execute("show " + Panel + "Tab2/FacebookAccountLink"));
		// Sharing is tried while linked, then the account is unlinked.
		Run("click " + Panel + "Tab2/GodfatherCode/ShareButton", "wait 2", "click " + Panel + "Tab2/FacebookAccountLink/unlinkFacebookButton", "wait 2");
		Assert.Contains("ShareButton", Host.Execute("show " + Panel + "Tab2/GodfatherCode"));
		// After unlinking, only the link button is left.
		Assert.Equal("FacebookAccountLink\n  linkFacebookButton", Host.Execute("show " + Panel + "Tab2/FacebookAccountLink"));
		Run("click " + Panel + "Tab2/FacebookAccountLink/linkFacebookButton", "wait 2");
		// Linking again fails in this run and shows an error popup instead of linking.
		Assert.Contains("The Facebook account could not be linked.", Host.Execute("show " + Popups + "PopUpOopsPanel"));
		Run("quit");
		RestartAndOpenProfile(directory);
		Run("click " + Panel + "TabButton2", "wait 2");
		// After a restart the account is still unlinked, so the unlink reached the saved state.
		Assert.Equal("FacebookAccountLink\n  linkFacebookButton", Host.Execute("show " + Panel + "Tab2/FacebookAccountLink"));
	}

	[Fact]
	public void AvatarChooserListsTheServersAvatarsAndSavesTheChoice()
	{
		string directory = NewDataDirectory();
		// The seed gives the server a list of two avatar URLs, which the chooser is expected to
		// list.
		WriteSeed(directory, global => global["YOUR_KEY_VALUE_DOMAIN_KEY"]["avatars"] = new JsonArray("https://www.example.com/a1.png", "https://www.example.com/a2.png"));
		StartAndOpenProfile(directory);
		Run("click " + Panel + "Avatar", "wait 3");
		// Splitting on "Item(Clone)" gives one more piece than there are items, so Length - 1 is
		// the number of items listed: 2.
		Assert.Equal(2, Host.Execute("show " + Profile + "AvatarChoosePanel/ScrollView").Split("Item(Clone)").Length - 1);
		// The path matches the first clone, so the first URL is chosen; quit then ends the host
		// before the state file is read.
		Run("click " + Profile + "AvatarChoosePanel/ScrollView/Item(Clone)", "click " + Profile + "AvatarChoosePanel/ValidButton", "wait 2", "quit");
		// The profile is stored as a JSON string inside the state file, so its quotes show up
		// escaped with backslashes.
		Assert.Contains("\\\"AV\\\":\\\"https://www.example.com/a1.png\\\"", File.ReadAllText(Path.Combine(directory, "CloudBuilderState.json")));
	}

	[Fact]
	public void LogoutFromTheProfileOrTheGuestAccountReturnsToTheLoginScreenAndClearsAutologin()
	{
		string directory = NewDataDirectory();
		StartAndOpenProfile(directory);
		Logout();
		// Logging out from the profile returns to the login choice.
		Assert.Contains("GuestButton", Host.Execute("show " + Login + "Choice"));
		Run("quit");
		Host.Start(directory);
		Run("wait 3");
		// After a restart the login choice shows again, so the logout also cleared the automatic
		// login.
		Assert.Contains("GuestButton", Host.Execute("show " + Login + "Choice"));
		// A guest who leaves stays out too, and "Play as a guest" comes back to the same account.
		Run("click " + Login + "Choice/GuestButton", "wait 3", "key Escape", "wait 1", "click /UI Root/Menu/MenuPanel/TopArea/AvatarButton", "wait 1",
			"click " + Popups + "YesNoPopUpPanel/Container/ButtonValid", "wait 2", "quit");
		// A guest who left the guest account is not resumed on the next start either.
		Host.Start(directory);
		Run("wait 3");
		Assert.Contains("GuestButton", Host.Execute("show " + Login + "Choice"));
		// The guest plays again and quits without leaving, so the next start should resume that
		// guest.
		Run("click " + Login + "Choice/GuestButton", "wait 3", "quit");
		Host.Start(directory);
		// No guest click after the restart: the resumed guest reaches the menu, and the avatar
		// button offers to leave the guest account.
		Run("wait 3", "key Escape", "wait 1", "click /UI Root/Menu/MenuPanel/TopArea/AvatarButton", "wait 1");
		Assert.Contains("Do you want to leave the guest account?", Host.Execute("show " + Popups + "YesNoPopUpPanel"));
		Run("quit");
		// Only two users exist, the registered one and one guest, so choosing to play as a guest
		// again reused that guest account.
		Assert.Equal(2, JsonNode.Parse(File.ReadAllText(Path.Combine(directory, "CloudBuilderState.json")))["users"].AsObject().Count);
	}

	[Fact]
	public void LeaderboardShowsTheTopAndThePlayersPageAndAsksAtMostEvery30Seconds()
	{
		string directory = NewDataDirectory();
		Host.Start(directory);
		Run("wait 3");
		RegisterAndOpenProfile("jane@example.com");
		// Before any score is saved, the leaderboard shows its empty message.
		Run("click " + Panel + "CloseButton", "wait 1", "click /UI Root/Menu/MenuPanel/SideButtons/LeaderboardButton", "wait 2");
		Assert.Contains("Be the first to set a score!", Host.Execute("show " + Popups + "GameLeaderboardPanel/Message"));
		Run("quit");
		// The avatar is a file URL inside the data directory, so no network is needed to load it.
		string avatar = "file://" + Path.Combine(directory, "a1.png");
		// A small file is written at that path so the avatar URL points to a file that exists.
		File.WriteAllBytes(Path.Combine(directory, "a1.png"), new byte[] { 137, 80, 78, 71 });
		// Twelve other players score 1200 down to 100; Jane's 350 ranks her tenth.
		EditState(directory, state =>
		{
			JsonObject board = new JsonObject();
			// Scores are 1300 - 100 * i: i = 1 gives 1200 and i = 12 gives 100.
			for (int i = 1; i <= 12; i++)
				board["g" + i] = new JsonObject { ["score"] = 1300 - 100 * i, ["order"] = "hightolow", ["timestamp"] = "2026-01-01T00:00:00.000Z", ["info"] = "" };
			JsonNode jane = state["users"].AsObject().First().Value;
			// The player's own entry is keyed by the gamer_id, like the other entries.
			board[jane["gamer_id"].GetValue<string>()] = new JsonObject { ["score"] = 350, ["order"] = "hightolow", ["timestamp"] = "2026-01-01T00:00:00.000Z", ["info"] = "" };
			// The board replaces any saved scores and sits under the private domain as Contest2.
			state["scores"] = new JsonObject { ["private"] = new JsonObject { ["Contest2"] = board } };
			JsonNode properties = jane["domains"]["com.ralverex.ralverex.YOUR_DOMAIN_ID"]["properties"];
			// The profile is a JSON string, so empty PS and AV values are replaced by text to set
			// the pseudo and the avatar.
			properties["profile"] = properties["profile"].GetValue<string>().Replace("\"PS\":\"\"", "\"PS\":\"Janie\"").Replace("\"AV\":\"\"", "\"AV\":\"" + avatar + "\"");
		});
		// Standard error is sent to the StringWriter so the log lines can be counted; the finally
		// block puts the old writer back.
		StringWriter log = new StringWriter();
		TextWriter error = Console.Error;
		Console.SetError(log);
		try
		{
			Host.Start(directory);
			Run("wait 3", "click /UI Root/Menu/MenuPanel/SideButtons/LeaderboardButton", "wait 2");
			string items = Host.Execute("show " + Popups + "GameLeaderboardPanel/Items");
			// The third row is the third best score, 1000, and entries with no profile show
			// "Unknown".
			Assert.Contains("Item3\n    Rank \"3\"\n    Pseudo \"Unknown\"\n    Score \"1000\"", items);
			// Nine scores are above 350 (1200 down to 400), so the player ranks 10, shown in the
			// seventh row.
			Assert.Contains("Item7\n    Rank \"10\"\n    Pseudo \"Janie\"\n    Score \"350\"", items);
			Assert.Equal(avatar, Host.Find(Popups + "GameLeaderboardPanel/Items/Item7/Avatar").GetComponentInChildren<TELVOVIO.Engine.PictureLoader>().pictureUrl);
			Run("click " + Popups + "GameLeaderboardPanel/CloseButton", "wait 1", "click /UI Root/Menu/MenuPanel/SideButtons/LeaderboardButton", "wait 2");
			// Reopening the board at once does not ask the server again: one CenteredScore log
			// line in all.
			Assert.Equal(1, log.ToString().Split("CGame.CenteredScore() EXECUTING").Length - 1);
			Run("click " + Popups + "GameLeaderboardPanel/CloseButton", "wait 30", "click /UI Root/Menu/MenuPanel/SideButtons/LeaderboardButton", "wait 2");
			// After thirty seconds, reopening asks again, which makes two log lines.
			Assert.Equal(2, log.ToString().Split("CGame.CenteredScore() EXECUTING").Length - 1);
			// The paged panel, five a page, opens on Jane's page (ranks 6 to 10); above it the top page, Jane pinned at the bottom.
			const string Scores = Popups + "LeaderboardPanel/";
			Run("click " + Popups + "GameLeaderboardPanel/CloseButton", "wait 1", "click /UI Root/Menu/MenuPanel/SideButtons/ScoresButton", "wait 3");
			TELVOVIO.Engine.LeaderboardScores board = Host.Find(Popups + "LeaderboardPanel").GetComponent<TELVOVIO.Engine.LeaderboardScores>();
			// Five scores to a page, so rank 10 is on page 2, which starts at rank 6.
			Assert.Equal((2, 6), (board.GetIndexPage(), (int)board.lastScore.rank));
			// Scrolling by -250 moves to page 1, and the player's row is then pinned in
			// SpanBottom.
			Run("scroll " + Scores + "Leaderboard -250", "wait 1");
			Assert.Equal((1, 1), (board.GetIndexPage(), (int)board.lastScore.rank));
			Assert.Contains("Janie\n    Frame [rank_bar_SNAP]\n    Rank Label \"10\"\n    Pseudo Label \"JANIE\"", Host.Execute("show " + Scores + "SpanBottom"));
			// MyRankButton goes back to the player's page, and SpanBottom is left empty.
			Run("click " + Scores + "MyRankButton", "wait 1");
			Assert.Equal((2, 6), (board.GetIndexPage(), (int)board.lastScore.rank));
			Assert.Equal("SpanBottom", Host.Execute("show " + Scores + "SpanBottom"));
			// From the score screen after a round, where Jane's best score stays 350.
			Run("click " + Scores + "CloseButton", "wait 1", "click /UI Root/Menu/MenuPanel/PlayButton", "wait 8",
				TutorialLastPage, "wait 1", "click " + Popups + "TutorialScreenActionsPortraitPrefab/Popup/ValidateButton", "wait 100", "click " + Popups + "PopupMultiplier/OkButton", "wait 4",
				"click " + Popups + "ScoreScreenPrefab/End/LeaderboardButton", "wait 2");
			Assert.Contains("Item7\n    Rank \"10\"\n    Pseudo \"Janie\"\n    Score \"350\"", Host.Execute("show " + Popups + "GameLeaderboardPanel/Items"));
		}
		finally
		{
			Console.SetError(error);
		}
	}

	[Fact]
	public void TheChosenDreamItsProgressAndTheSocialDreamShowTheServersValues()
	{
		string directory = NewDataDirectory();
		// The seed sets the social dream counter for Contest2 to 600.
		WriteSeed(directory, global => global["com.ralverex.ralverex.YOUR_DOMAIN_ID"]["socialDreamCountContest2"] = 600);
		StartAndOpenProfile(directory);
		Run("quit");
		EditState(directory, state =>
		{
			JsonNode domain = state["users"].AsObject().First().Value["domains"]["com.ralverex.ralverex.YOUR_DOMAIN_ID"];
			// The chosen dream is stored as the string "1", and the balance edit gives 1200
			// crystals.
			domain["fs"]["chosenDream"] = "1";
			domain["balance"] = new JsonObject { ["JC"] = 1200 };
		});
		Host.Start(directory);
		Run("wait 3");
		// 1200 crystals show as 200 / 500 with 2 dream tokens, which matches 2 × 500 + 200.
		Assert.Equal("Label \"200 / 500\"", Host.Execute("show /UI Root/Menu/MenuPanel/TopArea/Resources/Crystal/Label"));
		Assert.Equal("Label \"2\"", Host.Execute("show /UI Root/Menu/MenuPanel/TopArea/Resources/DreamTokens/Label"));
		Run("click /UI Root/Menu/MenuPanel/TopArea/Resources/Crystal/CrystalCollider", "wait 1");
		string popup = Host.Execute("show " + Popups + "CrystalInfosPopup/Container");
		Assert.Contains("Crystals \"200 / 500\"", popup);
		Assert.Contains("Title \"A week in Paris\"", popup);
		Run("click " + Popups + "CrystalInfosPopup/Container/ButtonClose", "wait 1");
		Run("click /UI Root/Menu/MenuPanel/TopArea/AvatarButton", "wait 2");
		// The profile's social bar reads 0.6 with the seeded count of 600, compared to three
		// decimal places.
		Assert.Equal(0.6f, Host.Find(Panel + "Tab1/SocialProgressBar/Bar").GetComponent<UIProgressBar>().value, 3);
		// The social dream popup of the score screen: the running contest and its progress.
		Run("click " + Panel + "CloseButton", "wait 1", "click /UI Root/Menu/MenuPanel/PlayButton", "wait 8",
			TutorialLastPage, "wait 1", "click " + Popups + "TutorialScreenActionsPortraitPrefab/Popup/ValidateButton", "wait 100", "click " + Popups + "PopupMultiplier/OkButton", "wait 4",
			"click " + Popups + "ScoreScreenPrefab/End/SocialDreamButton", "wait 2");
		Assert.Contains("Title \"Contest of the month\"", Host.Execute("show " + Popups + "SocialPopUp/Container/Content"));
		// The score screen's social popup shows the same 0.6, compared to two decimal places.
		Assert.Equal(0.6f, Host.Find(Popups + "SocialPopUp/Container/Content/SocialProgressBar/Bar").GetComponent<UIProgressBar>().value, 2);
	}

	[Fact]
	public void TheEndOfContestPopupCountsFromThePreviousContestsCrystalsToTheServersReward()
	{
		string directory = NewDataDirectory();
		StartAndOpenProfile(directory);
		Run("quit");
		EditState(directory, state =>
		{
			JsonNode domain = state["users"].AsObject().First().Value["domains"]["com.ralverex.ralverex.YOUR_DOMAIN_ID"];
			// A known last contest of Contest1 with a Contest1 crystal balance makes the
			// end-of-contest popup appear at start.
			domain["fs"]["lastContestKnown"] = "Contest1";
			domain["balance"] = new JsonObject { ["JCContest1"] = 1000 };
		});
		Host.Start(directory);
		Run("wait 3");
		const string Popup = Popups + "EndOfContestPopup/Container/";
		// The popup starts at the previous contest's 1000 crystals.
		Assert.Equal("Crystals \"1000\"", Host.Execute("show " + Popup + "Crystals"));
		Run("click " + Popup + "ButtonValid", "wait 11");
		// After validating, the count runs for eleven seconds and ends at 100.
		Assert.Equal("Crystals \"100\"", Host.Execute("show " + Popup + "Crystals"));
	}
}
