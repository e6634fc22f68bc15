// Starts the game through the host, as `dotnet run --project host` does, on a fresh data folder.
using System;
using System.Diagnostics;
using System.IO;
using ChestInventory;
using Host;
using Player;
using World;
using World.Zones;
using World.Zones.Quests;
using Xunit;
using AppContext = DIFramework.AppContext;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	static class TestGame
	{
		public static PlayerModel Player { get { return AppContext.Container.GetRegisteredInstance<PlayerModel>(); } }

		public static GameHost Start(bool dev, bool steamRunning = true, string loggedInElsewhereAfter = null)
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game").FullName);
			Environment.SetEnvironmentVariable("STEAM_NOT_RUNNING", steamRunning ? null : "1");
			Environment.SetEnvironmentVariable("STEAM_LOGGED_IN_ELSEWHERE_AFTER", loggedInElsewhereAfter);
			return new GameHost(dev);
		}

		// Starts the game on a fresh data folder and waits until the World runs.
		public static GameHost StartInWorld(bool dev, string loggedInElsewhereAfter = null)
		{
			GameHost game = Start(dev, loggedInElsewhereAfter: loggedInElsewhereAfter);
			game.Execute("wait 15");
			return game;
		}

		public static ZoneController Zone0 { get { return AppContext.Container.GetRegisteredInstance<WorldController>().GetZoneControllerByID("zone0"); } }

		public static QuestNodeModel Node(int index) { return Zone0.AllQuestNodeControllersInZone[index].QuestNodeModel; }

		// Starts the game again on the same data folder.
		public static GameHost Restart(bool dev)
		{
			GameHost game = new GameHost(dev);
			game.Execute("wait 15");
			return game;
		}

		// Runs the built host as another process on the same data folder, as a player's later start; gives its output.
		public static string RunHost(bool dev, string input)
		{
			using Process host = Process.Start(new ProcessStartInfo("dotnet", "\"" + typeof(GameHost).Assembly.Location + "\"" + (dev ? " --dev" : "")) { RedirectStandardInput = true, RedirectStandardOutput = true });
			host.StandardInput.Write(input);
			host.StandardInput.Close();
			string output = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
			return output;
		}

		public static GameHost StartInZone0(double gold = 0)
		{
			GameHost game = Start(dev: true);
			game.Execute("wait 8");
			Player.InventoryModel.GoldCurrencyAmount = gold;
			return game;
		}

		public static void Run(GameHost game, params string[] commands)
		{
			foreach (string command in commands)
				Assert.Equal("", game.Execute(command));
		}

		// Opens the vault's N-th chest, hovers each of its rewards and dismisses them.
		public static void OpenChest(GameHost game, int chest)
		{
			Run(game, "click ChestInventoryView(Clone)/Button#" + chest, "wait 3");
			for (int i = 0; i < UnityEngine.Object.FindObjectsOfType<RewardView>().Length; i++)
				Run(game, "hover RewardView(Clone)#" + i);
			Run(game, "wait 2");
		}

		public static QuestModel BuyFirstQuest(GameHost game)
		{
			Run(game, "click QuestNode0/QuestNodeUIButton", "wait 1", "click selectQuestButtonBase/selectQuestButton");
			return Node(0).CurrentQuestModel;
		}
	}
}
