// The background services as the player host runs them: the offline mode and its cache, the
// anti-cheat handling, analytics, notifications, news, rate-app, other games, reports and the
// debug tools. Each test starts the host on a fresh data folder and types what a player would.
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using CloudBuilderStub;
using CodeStage.AntiCheat.Detectors;
using LitJson;
using Player;
using TELVOVIO.Engine;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	const string Login = "/UI Root/Menu/LoginPanel/";
	const string Popups = "/UnifiedUIRoot(Clone)/Camera/";
	const string Side = "/UI Root/Menu/MenuPanel/SideButtons/";

	static string NewDataDirectory([CallerMemberName] string test = "")
	{
		string directory = Path.Combine(AppContext.BaseDirectory, "player-data", test);
		if (Directory.Exists(directory))
			Directory.Delete(directory, true);
		Directory.CreateDirectory(directory);
		return directory;
	}

	static string Run(params string[] commands)
	{
		string answers = string.Empty;
		foreach (string command in commands)
			answers += Host.Execute(command) + "\n";
		return answers;
	}

	// Starts the game and registers a player, who reaches the menu.
	static void StartRegistered(string directory)
	{
		Host.Start(directory);
		Run("wait 3", "click " + Login + "Choice/RegisterButton", "type " + Login + "Inscription/Email jane@example.com",
			"type " + Login + "Inscription/Password secret", "click " + Login + "Inscription/ValidButton", "wait 3");
	}

	static JsonData ServerUser()
	{
		JsonData users = JsonMapper.ToObject(File.ReadAllText(CloudBuilderServer.StatePath))["users"];
		return users[users.Keys.First()];
	}

	[Fact]
	public void OfflineCacheIsEncryptedAndReadsBack()
	{
		string directory = NewDataDirectory();
		Host.Start(directory);
		Run("wait 1");
		Assert.Null(OfflineModeManager.SetStringToFile("private", "picturesDictionary", "{\"avatar_1.png\":\"12\"}").error);
		string file = Directory.GetFiles(Application.persistentDataPath).Single(f => !f.EndsWith(".json") && !Path.GetFileName(f).StartsWith("PlayerPrefs"));
		Assert.DoesNotContain("avatar", File.ReadAllText(file));
		Assert.Equal("{\"avatar_1.png\":\"12\"}", OfflineModeManager.GetStringFromFile("private", "picturesDictionary").value);
		File.WriteAllText(file, "not a cache");
		Assert.Equal(OfflineModeManager.ERROR_DATA_CORRUPTED, OfflineModeManager.GetStringFromFile("private", "picturesDictionary").error);
	}

	[Fact]
	public void DetectedCheatIsRecordedOnTheProfileAndTheRewardRefused()
	{
		StartRegistered(NewDataDirectory());
		SpeedHackDetector.TriggerForTests();
		Run("wait 2");
		Assert.True(AntiCheatManager.Instance.PlayerHasCheated);
		string cheats = (string)ServerUser()["domains"]["com.ralverex.ralverex.YOUR_DOMAIN_ID"]["properties"]["cheatDetections"];
		Assert.Contains("SH", cheats);
		bool answered = false;
		AccountManager.Instance.EndGameBatch(5000, delegate(TELVOVIO.ClanOfTheCloud.CloudBuilder_BatchObjects.EndGameMultiplierJson result) { answered = true; });
		Run("wait 2");
		Assert.True(answered);
		Assert.Equal("{}", ServerUser()["domains"]["com.ralverex.ralverex.YOUR_DOMAIN_ID"]["balance"].ToJson());
	}

	[Fact]
	public void UnansweredPingsTurnTheGameOfflineUntilTheServerAnswersAgain()
	{
		StartRegistered(NewDataDirectory());
		try
		{
			CloudBuilderServer.PingsUnanswered = true;
			Run("wait 50");
			Assert.True(OfflineModeManager.IsOffline());
			Assert.Contains("[ico_hors_connexion]", Host.Execute("show /UI Root/Menu/MenuPanel/TopArea/Ping"));
			Assert.Contains("(disabled)", Host.Execute("show " + Side + "DiscoveryButton"));
			Assert.Contains("(disabled)", Host.Execute("show " + Side + "LeaderboardButton"));
			Run("click /UI Root/Menu/MenuPanel/PlayButton", "wait 1");
			Assert.Contains("network", Host.Execute("show " + Popups).ToLower());
			CloudBuilderServer.PingsUnanswered = false;
			Run("wait 50");
			Assert.False(OfflineModeManager.IsOffline());
			Assert.DoesNotContain("(disabled)", Host.Execute("show " + Side + "DiscoveryButton"));
		}
		finally
		{
			CloudBuilderServer.PingsUnanswered = false;
		}
	}
}
