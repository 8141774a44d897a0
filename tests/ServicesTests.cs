// The background services as the player host runs them: the offline mode and its cache, the
// anti-cheat handling, analytics, notifications, news, rate-app, other games, reports and the
// debug tools. Each test starts the host on a fresh data folder and types what a player would.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using CloudBuilderStub;
using CodeStage.AntiCheat.Detectors;
using LitJson;
using Player;
using TELVOVIO.Engine;
using UnityEngine;
using Xunit;
using static Typed;

public class ServicesTests
{
	const string Popups = "/UnifiedUIRoot(Clone)/Camera/";
	const string Side = "/UI Root/Menu/MenuPanel/SideButtons/";

	// Starts the game and registers a player, who reaches the menu.
	static void StartRegistered(string directory)
	{
		Host.Start(directory);
		Run("wait 3");
		Register("jane@example.com");
	}

	// A data folder whose server seed the change has been made to.
	static string NewDataDirectory(Action<JsonNode> change, [CallerMemberName] string test = "")
	{
		// Passing the caller's member name on names the folder after the calling test; without it,
		// the attribute in Typed would name every folder after this helper.
		string directory = Typed.NewDataDirectory(test);
		// The seed is written before the host starts, so a change made here is part of the backend
		// state from the first start onward.
		WriteSeed(directory, change);
		return directory;
	}

	// Changes the state of the stopped server.
	static void ChangeServer(Action<JsonNode> change)
	{
		// The folder comes from CloudBuilderServer.StatePath. The change gets the "domains" object
		// of the first entry under "users", which is the one player these tests register. Each
		// caller runs "quit" first and starts the host again afterwards, so the next start reads
		// the edited file.
		EditState(Path.GetDirectoryName(CloudBuilderServer.StatePath), state => change(state["users"].AsObject().First().Value["domains"]));
	}

	// What the game logs while the action and the commands run.
	static string Log(Action action, params string[] commands)
	{
		// Standard output and standard error both go into one writer, so a test can search
		// ordinary prints and exception text in the same string.
		TextWriter output = Console.Out, error = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		Console.SetError(log);
		// The finally block puts the original writers back even if the action or a command throws,
		// so later tests still write to the real console.
		try
		{
			action();
			Run(commands);
		}
		finally
		{
			Console.SetOut(output);
			Console.SetError(error);
		}
		return log.ToString();
	}

	/// <summary>
	/// Reads the backend's saved state file from disk, so it sees only what the server has written.
	/// It returns the first user entry, the single player these tests register.
	/// </summary>
	static JsonData ServerUser()
	{
		JsonData users = JsonMapper.ToObject(File.ReadAllText(CloudBuilderServer.StatePath))["users"];
		return users[users.Keys.First()];
	}

	[Fact]
	public void OfflineCacheIsEncryptedAndReadsBack()
	{
		// No player needs to log in, because the cache is written and read directly through
		// OfflineModeManager.
		Host.Start(Typed.NewDataDirectory());
		Run("wait 1");
		Assert.Null(OfflineModeManager.SetStringToFile("private", "picturesDictionary", "{\"avatar_1.png\":\"12\"}").error);
		// The cache file is the one file in the data folder that is neither JSON nor PlayerPrefs.
		// Single fails the test if the write produced no such file or more than one.
		string file = Directory.GetFiles(Application.persistentDataPath).Single(f => !f.EndsWith(".json") && !Path.GetFileName(f).StartsWith("PlayerPrefs"));
		// The plain text must not appear in the file, so the stored form is not the raw JSON that
		// was saved.
		Assert.DoesNotContain("avatar", File.ReadAllText(file));
		Assert.Equal("{\"avatar_1.png\":\"12\"}", OfflineModeManager.GetStringFromFile("private", "picturesDictionary").value);
		// Overwriting the file with text that cannot be read back must give ERROR_DATA_CORRUPTED
		// rather than a value or an exception.
		File.WriteAllText(file, "not a cache");
		Assert.Equal(OfflineModeManager.ERROR_DATA_CORRUPTED, OfflineModeManager.GetStringFromFile("private", "picturesDictionary").error);
	}

	[Fact]
	public void DetectedCheatIsRecordedOnTheProfileAndTheRewardRefused()
	{
		// On the login screen, before any account is loaded, the cheat is still reported.
		Host.Start(Typed.NewDataDirectory("CheatBeforeLogin"));
		Run("wait 3");
		// With no account loaded, the detection still leads to a post to the logs address; the log
		// shows that post failing for lack of network.
		Assert.Contains("WWW: no network for https://www.example.com/logs", Log(SpeedHackDetector.TriggerForTests, "wait 3"));
		StartRegistered(Typed.NewDataDirectory());
		// After registering, a second detection should set PlayerHasCheated and reach the saved
		// profile within the two-second wait.
		SpeedHackDetector.TriggerForTests();
		Run("wait 2");
		Assert.True(AntiCheatManager.Instance.PlayerHasCheated);
		// The detections are stored as a string property on the player's domain; the test expects
		// the speed-hack detection to appear in it as "SH".
		string cheats = (string)ServerUser()["domains"]["com.ralverex.ralverex.YOUR_DOMAIN_ID"]["properties"]["cheatDetections"];
		Assert.Contains("SH", cheats);
		bool answered = false;
		// The callback still runs, so the caller is not left waiting, but the 5000 must appear
		// nowhere in the saved server state.
		AccountManager.Instance.EndGameBatch(5000, delegate(TELVOVIO.ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson result) { answered = true; });
		Run("wait 2");
		Assert.True(answered);
		Assert.DoesNotContain("5000", File.ReadAllText(CloudBuilderServer.StatePath));
	}

	// A contest check that the lost network fails offers Log out, which closes the box without an error
	// for a caller that gives no error handler, as the score screen's dreams do.
	[Fact]
	public void LogOutOnTheContestBoxOfALostNetworkRaisesNoError()
	{
		StartRegistered(Typed.NewDataDirectory());
		// This closes the crystal popup that covers the menu after registering, then cuts the
		// backend so the contest check below fails.
		Run("click " + Popups + "CrystalInfosPopup/Container/ButtonClose", "wait 1", "backend off");
		// The field is set to zero so that no wait between contest checks applies to the call
		// below.
		AccountManager.Instance.secondsBetweenCheckCurrentContestPending = 0;
		// Only a success callback is passed and no error handler, which is the case under test.
		AccountManager.Instance.CheckCurrentContest(delegate { });
		Run("wait 3");
		Assert.Contains("CANNOT GET THE CONTEST", Host.Execute("show " + Popups + "PopUpPanel"));
		// Button [1] is the Log out choice of the box; clicking it must log no exception.
		Assert.DoesNotContain("Exception", Log(delegate { }, "click " + Popups + "PopUpPanel/Container/Buttons/PopUpButton[1]", "wait 1"));
	}

	[Fact]
	public void UnansweredPingsTurnTheGameOfflineUntilTheServerAnswersAgain()
	{
		StartRegistered(Typed.NewDataDirectory());
		// Fifty seconds with the backend off leaves the pings unanswered long enough for the game
		// to switch offline.
		Run("backend off", "wait 50");
		Assert.True(OfflineModeManager.IsOffline());
		Assert.Contains("[ico_hors_connexion]", Host.Execute("show /UI Root/Menu/MenuPanel/TopArea/Ping"));
		// Discovery and the leaderboard are both expected to be disabled while offline.
		Assert.Contains("(disabled)", Host.Execute("show " + Side + "DiscoveryButton"));
		Assert.Contains("(disabled)", Host.Execute("show " + Side + "LeaderboardButton"));
		Run("click /UI Root/Menu/MenuPanel/PlayButton", "wait 1");
		string popups = Host.Execute("show " + Popups);
		Assert.Contains("OFFLINE", popups);
		Assert.Contains("Title \"OPERATION FAILED\"\n      Message \"No network connection", popups);
		// Two popups are stacked on PopUpPanel, so each of the two ButtonValid clicks closes one
		// of them.
		Run("click " + Popups + "PopUpPanel/Container/ButtonValid", "wait 1", "click " + Popups + "PopUpPanel/Container/ButtonValid", "wait 1");
		// Another fifty seconds with the backend answering again lets the pings succeed and the
		// online state return.
		Run("backend on", "wait 50");
		Assert.False(OfflineModeManager.IsOffline());
		// Offline out of a round is the training mode: the player is asked to go back online.
		Assert.Contains("ONLINE AGAIN", Host.Execute("show " + Popups));
		Run("click " + Popups + "PopUpOopsPanel/Container/ButtonValid", "wait 1");
		Assert.False(OfflineModeManager.IsTraining());
		Assert.DoesNotContain("(disabled)", Host.Execute("show " + Side + "DiscoveryButton"));
		Assert.Contains("[ico_connexion]", Host.Execute("show /UI Root/Menu/MenuPanel/TopArea/Ping"));
	}

	[Fact]
	public void NewsOfTodayForThisVersionShowsItsPopupAndIsRecordedAsChecked()
	{
		// Unix seconds, the unit the news start and end strings use.
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// The popup has a close button and one label. The label's text key is filled from the
		// server texts, and clicking the label calls PopupCreator.OpenURL.
		string popup = "{\"closeButton\": true, \"objects\": [{\"type\": \"UILabel\", \"keyText\": \"NewsTitle\", \"bounds\": {}, \"actions\": [{\"className\": \"TELVOVIO.Engine.PopupCreator\", \"methodName\": \"OpenURL\", \"args\": [\"https://www.example.com/news\"]}]}]}";
		StartRegistered(NewDataDirectory(global =>
		{
			// Each entry tests one filter. "today" is current and for this game's bundle, "other"
			// is current but for another bundle, and "past" targets all bundles but ended an hour
			// ago. Only "today" should show.
			global["your-cloud-game-id"]["news"] = new JsonArray(
				new JsonObject { ["id"] = "today", ["name"] = "Today", ["json"] = popup, ["start"] = (now - 3600).ToString(), ["end"] = (now + 3600).ToString(), ["bundle"] = "com.example.detective" },
				new JsonObject { ["id"] = "other", ["name"] = "Other", ["json"] = popup, ["start"] = (now - 3600).ToString(), ["end"] = (now + 3600).ToString(), ["bundle"] = "com.example.other" },
				new JsonObject { ["id"] = "past", ["name"] = "Past", ["json"] = popup, ["start"] = (now - 7200).ToString(), ["end"] = (now - 3600).ToString(), ["bundle"] = "all" });
			global["YOUR_APP_ID"]["EnglishContest2"]["NewsTitle"] = "Double crystals this weekend!";
		}));
		Run("wait 1");
		string shown = Host.Execute("show " + Popups);
		Assert.Contains("News_today", shown);
		Assert.DoesNotContain("News_other", shown);
		Assert.DoesNotContain("News_past", shown);
		Assert.Contains("Double crystals this weekend!", shown);
		Assert.Contains("OpenURL: https://www.example.com/news", Log(delegate { }, "click " + Popups + "News_today/Container/UILabel", "wait 1"));
		// Closing the news is what records it as checked; the two-second wait gives the save time
		// to reach the server state.
		Run("click " + Popups + "News_today/Container/ButtonClose", "wait 2");
		Assert.StartsWith("nothing active", Host.Execute("show " + Popups + "News_today"));
		// The id is read from the newsChecked value in the game domain's saved data.
		Assert.Contains("today", (string)ServerUser()["domains"]["your-cloud-game-id"]["fs"]["newsChecked"]);
	}

	[Fact]
	public void RateAppPopupShowsAfterTheGamesCountAndRatingIsRecorded()
	{
		string directory = Typed.NewDataDirectory();
		StartRegistered(directory);
		Run("quit");
		// The saved games count is set to 19, so the single round played after the restart brings
		// it to the point where the test expects the rate popup.
		ChangeServer(domains => domains["private"]["fs"]["gamesPlayedToShowBoosters"] = "19");
		Host.Start(directory);
		// One full round: close the crystal popup, play, confirm the shop, page through and
		// validate the tutorial, and wait 95 seconds for the round. Then dismiss the
		// booster-failure and multiplier popups and go back to the menu.
		Run("wait 3", "click " + Popups + "CrystalInfosPopup/Container/ButtonClose", "wait 1", "click /UI Root/Menu/MenuPanel/PlayButton", "wait 2",
			"click /UI Root/Menu/ShopPanel/OkButton", "wait 8", TutorialLastPage, "wait 1", "click " + Popups + "TutorialScreenActionsPortraitPrefab/Popup/ValidateButton", "wait 95",
			"click " + Popups + "PopupBoosterFailure/CancelButton", "wait 8", "click " + Popups + "PopupMultiplier/OkButton", "wait 4",
			"click " + Popups + "ScoreScreenPrefab/End/MenuButton", "wait 5");
		Assert.Contains("Do you like the game?", Host.Execute("show " + Popups + "PopupRateAppPanel"));
		// Rating opens the store page for this game's bundle and stores popupRateAppAlreadyRated
		// as "true" on the server.
		string log = Log(delegate { }, "click " + Popups + "PopupRateAppPanel/PopupRateApp/RateButton", "wait 2");
		Assert.Contains("market://details?id=com.example.detective", log);
		Assert.Equal("true", (string)ServerUser()["domains"]["private"]["fs"]["popupRateAppAlreadyRated"]);
		Assert.StartsWith("nothing active", Host.Execute("show " + Popups + "PopupRateAppPanel"));
	}

	[Fact]
	public void OtherGamesLeaveThisOneOutAndProposeTheInstall()
	{
		// A second enabled game is added to the collection; the list should show it but leave this
		// game out.
		StartRegistered(NewDataDirectory(global => global["YOUR_GAME_COLLECTION_ID"]["games"].AsArray().Add(
			new JsonObject { ["id"] = 2, ["name"] = "Garden", ["bundle_id"] = "com.example.garden", ["enabled"] = true })));
		Run("click " + Side + "DiscoveryButton", "wait 2");
		string list = Host.Execute("show /UI Root/Menu/DiscoveryPanel/Games");
		Assert.Contains("Garden", list);
		Assert.DoesNotContain("Detective", list);
		// The recorded calls are cleared so that Last() below can only be the call made by the
		// click.
		AppDetectorPlugin.calls.Clear();
		Run("click /UI Root/Menu/DiscoveryPanel/Games/Game(Clone)");
		Assert.Equal("ProposeInstallation(com.example.garden, market://details?id=com.example.garden)", AppDetectorPlugin.calls.Last());
	}

	[Fact]
	public void PauseWithEnerdjinnsMissingSchedulesTheNotificationAndResumeCancelsIt()
	{
		string directory = Typed.NewDataDirectory();
		StartRegistered(directory);
		Run("quit");
		// The EN balance is lowered to 1 on the saved state, so enerdjinns are missing when the
		// host starts again.
		ChangeServer(domains => domains["private"]["balance"]["EN"] = 1);
		Host.Start(directory);
		Run("wait 3");
		// The recorded calls are cleared so the counts below cover the pause alone.
		LocalNotificationAndroid.calls.Clear();
		Run("pause");
		// The pause comes as a pause and as a loss of focus: the notification is replaced, not doubled.
		Assert.Equal(LocalNotificationAndroid.calls.Count / 2, LocalNotificationAndroid.calls.Count(c => c == "Cancel(EnerdjinnsRegenMax)"));
		string schedule = LocalNotificationAndroid.calls.Last();
		Assert.StartsWith("ScheduleNotif(EnerdjinnsRegenMax, Your enerdjinns are back, All your enerdjinns are ready: come and play!, ", schedule);
		// Two enerdjinns at an hour each, the first of them under way: about two hours.
		int delay = int.Parse(schedule.Split(' ').Last().TrimEnd(')'));
		// 7,200,000 ms is exactly two hours. The range, from 1 h 58 min 20 s to 2 h 0 min 10 s,
		// allows for the part of the first hour already elapsed.
		Assert.InRange(delay, 7100000, 7210000);
		Run("resume");
		// On resume, the last recorded call must be the cancel of the same notification.
		Assert.Equal("Cancel(EnerdjinnsRegenMax)", LocalNotificationAndroid.calls.Last());
	}

	[Fact]
	public void ReportsArePostedToTheConfiguredUrlAndTheFailureLeavesTheGameRunning()
	{
		StartRegistered(Typed.NewDataDirectory());
		// Just opening discovery already triggers a report post, which fails without network; the
		// test then carries on, showing the game kept running.
		Assert.Contains("WWW: no network for https://www.example.com/logs", Log(delegate { }, "click " + Side + "DiscoveryButton", "wait 1"));
		// The error data is added before the message is shown, so the report sent by
		// DisplayMaskedMessage carries it.
		ErrorHandler.AddErrorData(ErrorHandler.ERROR_KEY, "The score was refused");
		string log = Log(delegate { ErrorHandler.DisplayMaskedMessage("Score", "The score was refused"); }, "wait 1");
		Assert.Contains("WWW: no network for https://www.example.com/logs", log);
		// After the report, m_errorData is expected to be null even though the post failed.
		Assert.Null(ErrorHandler.m_errorData);
		Assert.Contains("The score was refused", Host.Execute("show " + Popups + "PopUpOopsPanel"));
		Run("click " + Popups + "PopUpOopsPanel/Container/ButtonValid", "wait 1");
	}

	[Fact]
	public void AnalyticsAndAttributionReceiveTheGameEvents()
	{
		// Both call lists are cleared before the start, so the assertions see only this test's
		// calls.
		AppsFlyer.calls.Clear();
		GoogleAnalyticsV4.calls.Clear();
		string directory = Typed.NewDataDirectory();
		StartRegistered(directory);
		Assert.Contains("setAppsFlyerKey(appsflyer-dev-key)", AppsFlyer.calls);
		Assert.Contains("trackAppLaunch()", AppsFlyer.calls);
		Run("click " + Side + "DiscoveryButton", "wait 1");
		Assert.Contains("LogScreen(Discovery (MenuScene))", GoogleAnalyticsV4.calls);
		Run("click /UI Root/Menu/MenuPanel/TopArea/AvatarButton", "wait 1");
		Assert.Contains("LogScreen(Profile (MenuScene))", GoogleAnalyticsV4.calls);

		// With the boosters open and tokens held: the music turned off, a booster chosen, the game started.
		Run("quit");
		// The booster count is set to 3 and 30 BT tokens are added, so the shop offers a booster
		// the player can pay for.
		ChangeServer(domains => { domains["private"]["fs"]["gamesPlayedToShowBoosters"] = "3"; domains["private"]["balance"]["BT"] = 30; });
		Host.Start(directory);
		string settings = Popups + "PopUpPanel/Container/";
		// The music is turned off in the options, and the two ButtonValid clicks close the options
		// and then the settings. Then the game starts; the single tap is what the gameStart event
		// later reports as one click.
		Run("wait 3", "click " + Popups + "CrystalInfosPopup/Container/ButtonClose", "wait 1", "click " + Side + "SettingsButton", "wait 2",
			"click " + settings + "MainMenu(Clone)/Grid/OptionsButton", "wait 2", "click " + settings + "OptionMenu(Clone)/Options/Music",
			"click " + settings + "ButtonValid", "wait 2", "click " + settings + "ButtonValid", "wait 2", "click /UI Root/Menu/MenuPanel/PlayButton", "wait 3", "tap 360 640");
		// The music change is logged with the value 0, the off state.
		Assert.Contains("LogEvent(setting, Music, change, 0)", GoogleAnalyticsV4.calls);
		Run("click /UI Root/Menu/ShopPanel/Boosters/Booster(Clone)", "click /UI Root/Menu/ShopPanel/OkButton", "wait 8");
		Assert.Contains("LogEvent(booster, Menu, Clue, 10)", GoogleAnalyticsV4.calls);
		Assert.Contains("LogEvent(gameStart, nbClicks, , 1)", GoogleAnalyticsV4.calls);
	}

	/// <summary>
	/// Holds the tweaked value in a plain field, so the test can set it and read what the tweaker
	/// saves and loads; DisplayInt returns false.
	/// </summary>
	class Tweak : InGameTweaker.IValueHandler
	{
		public float value;
		public override bool DisplayInt() { return false; }
		public override void setValue(float v) { value = v; }
		public override float getValue() { return value; }
	}

	// A one-mail SMTP server on the loopback: it answers each command and keeps the message.
	static Task<string> ReceiveOneMail(TcpListener listener)
	{
		// It serves one connection and returns the text sent after DATA, up to the line holding a
		// lone ".". Every other command gets 250, and QUIT ends the exchange.
		return Task.Run(() =>
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				// The five-second receive timeout keeps a stalled client from leaving the task
				// blocked forever.
				client.ReceiveTimeout = 5000;
				StreamReader reader = new StreamReader(client.GetStream());
				StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
				// The greeting goes first because the client waits for it before sending any
				// command.
				writer.WriteLine("220 localhost");
				string message = string.Empty, line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.StartsWith("DATA"))
					{
						writer.WriteLine("354 go on");
						while ((line = reader.ReadLine()) != null && line != ".")
							message += line + "\n";
						writer.WriteLine("250 queued");
					}
					else if (line.StartsWith("QUIT"))
					{
						writer.WriteLine("221 bye");
						break;
					}
					else
						writer.WriteLine("250 ok");
				}
				// Empty if the client quit without sending DATA.
				return message;
			}
		});
	}

	[Fact]
	public void DebugToolsTweakSaveReloadMailAndMeasure()
	{
		Host.Start(Typed.NewDataDirectory());
		Run("wait 3");
		Tweak speed = new Tweak { value = 3 };
		InGameTweaker tweaker = InGameTweaker.Instance;
		// The parameter is registered with a range of 0 to 10 and a current value of 3.
		tweaker.RegisterParam(0, 10, "Speed", speed);
		// The Tweaker button opens the interface, and Save Tweaks writes TweakerData.twk to the
		// persistent data folder.
		Run("click gui:Tweaker", "click gui:Save Tweaks");
		Assert.True(tweaker._bDisplayInterface);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "TweakerData.twk")));
		speed.value = 7;
		// The value is changed to 7, and then _bFirstUpdate is set so that the next update loads
		// the saved file, which brings the value back to 3.
		tweaker._bFirstUpdate = true;
		Run("wait 0.1");
		Assert.Equal(3, speed.value);

		// Port 0 makes the system pick a free port, which is read back from LocalEndpoint below.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		try
		{
			// The server task starts before the click, so the accept is already waiting when the
			// game connects.
			Task<string> mail = ReceiveOneMail(listener);
			tweaker.server.host = "127.0.0.1";
			tweaker.server.port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Run("click gui:Send Mail");
			// Wait returns false after ten seconds, failing the test instead of hanging it.
			Assert.True(mail.Wait(10000));
			Assert.Contains("Subject: Tweaks", mail.Result);
			Assert.Contains("Speed : 3", mail.Result);
		}
		finally
		{
			// Stopping in finally frees the port even when an assertion fails.
			listener.Stop();
		}

		// The frame rate follows the game's fixed 30 frames a second; the popup tests and the logger work.
		Assert.Equal(30, Mathf.RoundToInt(FrameRateManager.Instance.averageFPS));
		Assert.Equal(30, Application.targetFrameRate);
		Run("call PopUpTests.HelpBox", "wait 1");
		Assert.Contains("TELBEDEX POKER", Host.Execute("show " + Popups));
		Run("click " + Popups + "PopUpPanel/Container/ButtonValid", "wait 1");
		Logger.AddLog("tweak", 3);
		// One AddLog call should leave exactly one entry under its key.
		Assert.Single(Logger.Instance.logsByKey["tweak"]);
	}
}
