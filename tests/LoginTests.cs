using AppSceneManagement;
using System.Globalization;
using Boot;
using DIFramework;
using Host;
using Inventory;
using Inventory.BuffCards;
using Inventory.Chests;
using Inventory.Guildians;
using PlayFab;
using PlayFab.ClientModels;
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
		public void TheCatalogReadsItsDotDecimalsOnACommaDecimalDevice()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try
			{
				GameHost game = TestGame.Start(dev: true);
				foreach (CatalogItem item in PlayFabServer.Title.Catalogs["main"])
					item.CustomData = item.CustomData.Replace("\"AttackLevelScale\":\"1\"", "\"AttackLevelScale\":\"0.5\"").Replace("FFFFFFFF,0,", "FFFFFFFF,0.25,");
				game.Execute("wait 15");

				CatalogModel catalog = AppContext.Container.GetRegisteredInstance<CatalogModel>();
				Assert.Equal(0.5f, ((GuildianItemModel)catalog.GetItemByID("guildian_explorer")).AttackLevelScale);
				BuffCardItemModel card = (BuffCardItemModel)catalog.GetItemByID("card_explore_uncommon");
				Assert.Equal(1.5, card.BuffModel.BuffAmount);
				Assert.Equal(0.25f, card.ImageEffect1ScrollX);
				Assert.Equal(2.5f, ((ChestItemModel)catalog.GetItemByID("chest_1_2")).GoldPerLevelMultiplier);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
			}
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
