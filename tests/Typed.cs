// What the player tests share: a data folder of the test's own, and the commands typed in turn.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Player;

static class Typed
{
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
}
