// The console host: plays the Unity player's part. It loads the Boot scene, runs frames and reads
// one command a line from standard input (see GameHost.Execute); at the end of input, or when the game calls Application.Quit, it quits.
using System;
using System.Linq;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			var game = new GameHost(args.Contains("--dev"));
			string line;
			while (!game.Quit && !UnityEngine.Application.QuitRequested && (line = Console.ReadLine()) != null)
			{
				string output = game.Execute(line);
				if (output.Length > 0)
					Console.WriteLine(output);
			}
			return 0;
		}
	}
}
