// The start: the stand-in for the Unity player. Builds the scene, then plays the commands read from stdin, one a line.
using System;
using System.Globalization;

public static class Program
{
	public static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("en-US"); // prices print as $8,000
		int i = Array.IndexOf(args, "--server");
		string url = i >= 0 && i + 1 < args.Length ? args[i + 1] : Environment.GetEnvironmentVariable("GAME_SERVER_URL");
		Commands commands = new Commands(string.IsNullOrEmpty(url) ? "http://127.0.0.1:8099/" : url);
		Console.Write(commands.Run("state"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			Console.Write(commands.Run(line));
		}
	}
}
