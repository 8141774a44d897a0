// The online account's jobs through the game's own backend layer (AccountManager and the
// CloudBuilder_* wrappers) against the backend stand-in, a fresh server per test, with a garbage
// collection forced between calls where the answers come back through the native callbacks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using CloudBuilderUnity;
using CloudBuilderStub;
using TELVOVIO.ClanOfTheCloud;
using TELVOVIO.Engine;
using UnityEngine;
using Xunit;

public class BackendTests
{
	const string Domain = "com.ralverex.ralverex.YOUR_DOMAIN_ID";

	// An emptied data folder and a server on it, the managers that the account needs, the library set up.
	static AccountManager StartBackend()
	{
		UnityHost.Reset();
		string directory = Path.Combine(AppContext.BaseDirectory, "backend-data");
		if (Directory.Exists(directory))
			Directory.Delete(directory, true);
		UnityHost.DataDirectory = directory;
		CloudBuilderServer.Start(directory);
		GameObject managers = new GameObject("Managers");
		managers.AddComponent<LocalizationManager>();
		managers.AddComponent<AntiCheatManager>();
		managers.AddComponent<PopUpToolsManager>();
		managers.AddComponent<LoginFormManager>();
		CloudBuilderManager cloud = managers.AddComponent<CloudBuilderManager>();
		cloud.parameters = cloud.parameters ?? (CloudBuilderParameters)ScriptableObject.CreateInstance(typeof(CloudBuilderParameters));
		AccountManager account = managers.AddComponent<AccountManager>();
		if (account.gameVersionParameters == null)
		{
			account.gameVersionParameters = (GameVersionParameters)ScriptableObject.CreateInstance(typeof(GameVersionParameters));
			account.gameVersionParameters.productName = "Detective";
			account.gameVersionParameters.tinyProductName = "DT";
		}
		Pump(() => cloud.setupIsComplete);
		return account;
	}

	// Runs frames (each pumps the library) until done, at most ten seconds of game time.
	static void Pump(Func<bool> done)
	{
		for (int i = 0; i < 300 && !done(); i++)
			UnityHost.Step();
		Assert.True(done());
	}

	static void Collect()
	{
		GC.Collect();
		GC.WaitForPendingFinalizers();
	}

	// Logs in by email (registering on first use) and returns the gamer id, or the error.
	static string Login(AccountManager account, string email, string password)
	{
		string answer = null;
		account.LoginWithBasic(email, password, (id, secret, mail, first, last) => answer = id, error => answer = "error:" + error);
		Pump(() => answer != null);
		return answer;
	}

	static void Fail(string error)
	{
		Assert.Fail(error);
	}

	[Fact]
	public void ARegistrationIsReadBackAsTheAccount()
	{
		AccountManager account = StartBackend();
		string gamerId = Login(account, "ann@example.com", "secret");
		bool done = false;
		account.SetProfilePropertyRegistering("ann@example.com", "Ann", "Ann", "Lee", "2000-01-01", "en", () => done = true, Fail);
		Pump(() => done);
		Collect();
		done = false;
		account.GetUserAccount(() => done = true, Fail);
		Pump(() => done);
		Assert.Equal(gamerId, (string)account.userAccount.gamerID);
		Assert.Equal("Ann", (string)account.userAccount.pseudo);
	}

	[Fact]
	public void APostedScoreIsReadInTheLeaderboard()
	{
		AccountManager account = StartBackend();
		Login(account, "bob@example.com", "secret");
		string error = null;
		account.GetMyRank(rank => error = "a rank", e => error = e);
		Pump(() => error != null);
		Assert.Equal("MissingScore", error);
		bool posted = false;
		CloudBuilder_Game.Score(4200, AccountManager.ContestLeaderboardName, "hightolow", CloudBuilder_Models.ScoreInfo.ToDictionary("DT", "bob@example.com", 4200), false, "private", result => posted = result.done == 1, Fail);
		Pump(() => posted);
		Collect();
		CloudBuilder_Objects.GameModeJson board = null;
		account.GetLeaderboardScores(1, 10, scores => board = (CloudBuilder_Objects.GameModeJson)scores, Fail);
		Pump(() => board != null);
		Assert.Single(board.scores);
		Assert.Equal(4200L, (long)board.scores[0].score.score);
		Assert.Equal(1, (int)board.scores[0].rank);
	}

	[Fact]
	public void ATransactionChangesTheBalance()
	{
		AccountManager account = StartBackend();
		Login(account, "cat@example.com", "secret");
		int boosterTokens = account.userAccount.boosterTokens;
		Dictionary<string, object> crystals = new Dictionary<string, object>();
		crystals[AccountManager.ContestDorrolixCrystalsName] = 40;
		Dictionary<string, object> tokens = new Dictionary<string, object>();
		tokens[AccountManager.ContestBoosterTokensName] = 5;
		Dictionary<string, object> description = CloudBuilder_Models.TransactionDescription.ToDictionary("IG", "DT", "cat@example.com", string.Empty, 0, 0, 0, 40);
		bool done = false;
		account.Transaction(Domain, crystals, description, tokens, description, () => done = true, Fail);
		Pump(() => done);
		Collect();
		account.userAccount = new Account();
		done = false;
		account.GetUserAccount(() => done = true, Fail);
		Pump(() => done);
		Assert.Equal(40, (int)account.userAccount.dorrolixCrystals);
		Assert.Equal(boosterTokens + 5, (int)account.userAccount.boosterTokens);
	}

	[Fact]
	public void AWrongPasswordAnswersBadToken()
	{
		AccountManager account = StartBackend();
		string gamerId = Login(account, "dan@example.com", "right");
		Collect();
		Assert.Equal("error:BadToken", Login(account, "dan@example.com", "wrong"));
		Collect();
		Assert.Equal(gamerId, Login(account, "dan@example.com", "right"));
	}

	[Fact]
	public void AnEndOfGameConvertsTheScoreToCrystalsAtTheGamesRate()
	{
		AccountManager account = StartBackend();
		Login(account, "eve@example.com", "secret");
		CloudBuilder_BatchObjects.EndGameMultiplierJson result = null;
		account.EndGameBatch(12345, endGame => result = endGame);
		Pump(() => result != null);
		Assert.Equal(123, (int)result.crystalsWonTotal);
		Assert.Equal(123, (int)account.userAccount.dorrolixCrystals);
	}

	// The models write back the values that they hold: a contest of the list keeps its dream value when
	// another contest is appended, and a crystal multiplier keeps its timestamp and slot.
	[Fact]
	public void TheModelsWriteBackTheValuesThatTheyHold()
	{
		string contests = "[{\"contestName\":\"Contest1\",\"dreamValue\":250,\"dreamGoal\":1000}]";
		contests = CloudBuilder_Models.ContestKey.AppendDictionaryToJsonString(CloudBuilder_Models.ContestKey.ToDictionary("Contest2", "", "", "1", "", "", "", 1000, "", ""), contests);
		Assert.Equal(250, (int)CloudBuilder_Models.ContestKey.JsonStringToModelList(contests)[0].dreamValue);
		CloudBuilder_Models.CrystalMultiplier multiplier = new CloudBuilder_Models.CrystalMultiplier();
		multiplier.lastEndGameTimestamp = 1700000000L;
		multiplier.multiplierIndex = 3;
		Assert.Equal("{\"lastEndGameTimestamp\":1700000000,\"multiplierIndex\":3}", LitJson.JsonMapper.ToJson(multiplier.ToDictionary()));
	}

	// A match that the game no longer holds is collected, so its finalizer destroys the native match.
	[Fact]
	public void AMatchNobodyHoldsIsCollected()
	{
		StartBackend();
		WeakReference match = NewMatch();
		Collect();
		Assert.False(match.IsAlive);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	static WeakReference NewMatch()
	{
		return new WeakReference(new CMatch(new IntPtr(1)));
	}
}
