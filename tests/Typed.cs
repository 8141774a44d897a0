// What the player tests share: a data folder of the test's own, and the commands typed in turn.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using Player;

static class Typed
{
	// The round's tutorial shows its OK button on its last page.
	public const string TutorialLastPage = "click /UnifiedUIRoot(Clone)/Camera/TutorialScreenActionsPortraitPrefab/Popup/Pagination/Point(Clone)[3]";

	// An emptied data folder of the test's own.
	public static string NewDataDirectory([CallerMemberName] string test = "")
	{
		string directory = Path.Combine(AppContext.BaseDirectory, "player-data", test);
		if (Directory.Exists(directory))
			Directory.Delete(directory, true);
		Directory.CreateDirectory(directory);
		return directory;
	}

	// The host's answers to the commands, a line each.
	public static string Run(params string[] commands)
	{
		string answers = string.Empty;
		foreach (string command in commands)
			answers += Host.Execute(command) + "\n";
		return answers;
	}

	// Registers a new player from the login screen.
	public static string Register(string email, string password = "secret")
	{
		const string Login = "/UI Root/Menu/LoginPanel/";
		return Run("click " + Login + "Choice/RegisterButton", "type " + Login + "Inscription/Email " + email,
			"type " + Login + "Inscription/Password " + password, "click " + Login + "Inscription/ValidButton", "wait 3");
	}

	// The backend stand-in's seed, changed, as the folder's own.
	public static void WriteSeed(string directory, Action<JsonNode> edit)
	{
		JsonNode seed = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "CloudBuilderSeed.json")));
		edit(seed["global"]);
		File.WriteAllText(Path.Combine(directory, "CloudBuilderSeed.json"), seed.ToJsonString());
	}

	// The state of the stopped backend stand-in, changed and written back.
	public static void EditState(string directory, Action<JsonNode> edit)
	{
		string path = Path.Combine(directory, "CloudBuilderState.json");
		JsonNode state = JsonNode.Parse(File.ReadAllText(path));
		edit(state);
		File.WriteAllText(path, state.ToJsonString());
	}
}
