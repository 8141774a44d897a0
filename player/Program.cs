// The host program: starts the game on a data directory (the first argument, else PLAYER_DATA,
// else "data" beside the program) and runs the commands read from standard input, one a line,
// until quit or the end of the input. See Host for the commands.
using System;
using System.IO;

namespace Player
{
	static class Program
	{
		static void Main(string[] args)
		{
			string dataDirectory = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("PLAYER_DATA");
			if (string.IsNullOrEmpty(dataDirectory))
				dataDirectory = Path.Combine(AppContext.BaseDirectory, "data");
			Host.Start(Path.GetFullPath(dataDirectory));
			string line;
			while (!Host.HasQuit && (line = Console.ReadLine()) != null)
			{
				string answer = Host.Execute(line);
				if (answer.Length > 0)
					Console.WriteLine(answer);
			}
			if (!Host.HasQuit)
				Host.Execute("quit");
		}
	}
}
