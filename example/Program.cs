// dotnet run --project example [-- --boot RES_ID_UISCREENTOP] [--seed N]
// Starts the game and reads the player's commands from standard input, one a line.
using System;

public static class Program
{
	public static int Main(string[] args)
	{
		string boot = "RES_ID_UISCREENTOP";
		int? seed = null;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--boot") boot = args[i + 1];
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
		}
		Host.RealTime = true;
		Host.Setup(boot, seed);
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (!Host.Command(line)) return 0;
		}
		Host.Command("quit");
		return 0;
	}
}
