using AppSceneManagement;
using Boot;
using DIFramework;
using Host;
using Inventory;
using PlayFab;
using Player;
using Xunit;

namespace Tests
{
	public class LoginTests
	{
		static bool Reached(AppScene scene)
		{
			return System.Array.IndexOf(AppContext.Container.GetRegisteredInstance<AppSceneController>().GetHistory(), scene) >= 0;
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void SignInLoadsCatalogAndInventoryAndReachesTheWorld(bool dev)
		{
			GameHost game = TestGame.StartInWorld(dev);

			DependencyContainer container = AppContext.Container;
			Assert.True(Reached(AppScene.WORLD));
			Assert.Equal(PlayFabServer.Title.Catalogs["main"].Count, container.GetRegisteredInstance<CatalogModel>().AllItems.Count);
			PlayerModel player = container.GetRegisteredInstance<PlayerModel>();
			Assert.Equal(PlayFabServer.CurrentAccount.PlayFabId, player.playFabID);
			Assert.NotNull(player.InventoryModel.GetItemByID("zone0"));
			Assert.Equal(dev, PlayFabServer.CurrentAccount.SteamId == null);
			Assert.True(container.HasRegisteredInstance<BuffQueryController>());
			Assert.True(PlayFabServer.UserData.ContainsKey("StarterBundleExpiryUTC"));
			Assert.InRange(player.StarterBundleTimeRemaining, 1, 2 * 24 * 3600);

			// A later start is another process: it signs in to the same account and loads its save.
			game.Execute("click HudUIView(Clone)/SaveButton");
			game.Execute("wait 3");
			Assert.DoesNotContain("Save Game Data does not exist", TestGame.RunHost(dev, "wait 15\n"));
			PlayFabServer.Reset();
			Assert.Single(PlayFabServer.Accounts);
		}

		[Fact]
		public void ALostSignInIsRetriedOnceASecondUntilThePlatformStops()
		{
			GameHost game = TestGame.StartInWorld(dev: false);
			Platforms.Platform platform = AppContext.Container.GetRegisteredInstance<Platforms.Platform>();
			System.IO.TextWriter stdout = System.Console.Out;
			var log = new System.IO.StringWriter();
			System.Console.SetOut(log);
			try
			{
				PlayFabSettings.TitleId = "lost";
				platform.Login();
				game.Execute("wait 5");
				Assert.InRange(log.ToString().Split("LoginWithSteam failed").Length - 1, 4, 6);
				platform.Dispose();
				log.GetStringBuilder().Clear();
				game.Execute("wait 3");
			}
			finally
			{
				System.Console.SetOut(stdout);
			}
			Assert.Equal("", log.ToString());
		}

		[Fact]
		public void AnotherTitleVersionShowsTheWarningAndStops()
		{
			GameHost game = TestGame.Start(dev: true);
			PlayFabServer.Title.TitleData["TITLE_DATA_VERSION"] = "02";
			game.Execute("wait 15");

			Assert.Contains("Please reload the game", GameHost.Show());
			Assert.False(AppContext.Container.HasRegisteredInstance<CatalogModel>());
			Assert.False(Reached(AppScene.WORLD));
		}

		[Fact]
		public void ALoginErrorShowsTheLoginErrorText()
		{
			GameHost game = TestGame.Start(dev: false);
			GameHost.Find("BootSceneView").GetComponent<BootSceneView>().ServerEnvironemnt = GameServerENV.staging;
			game.Execute("wait 15");

			Assert.Contains("LoginErrorText", GameHost.Show());
			Assert.False(Reached(AppScene.WORLD));
		}
	}
}
