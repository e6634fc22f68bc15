// Starts the game through the host, as `dotnet run --project host` does, on a fresh data folder.
using System;
using System.IO;
using Host;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	static class TestGame
	{
		public static GameHost Start(bool dev, bool steamRunning = true)
		{
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory("game").FullName);
			Environment.SetEnvironmentVariable("STEAM_NOT_RUNNING", steamRunning ? null : "1");
			return new GameHost(dev);
		}
	}
}
