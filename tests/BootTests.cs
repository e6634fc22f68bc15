using AppSceneManagement;
using DIFramework;
using Host;
using Net.Services.Inventory;
using Platforms;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		[Fact]
		public void BootRegistersServicesAndLoadsLoginCreate()
		{
			GameHost game = TestGame.Start(dev: false);
			game.Execute("wait 3");

			DependencyContainer container = AppContext.Container;
			Assert.IsType<PlatformSteam>(container.GetRegisteredInstance<Platform>());
			Assert.True(container.HasRegisteredInstance<InventoryService>());
			Assert.True(container.HasRegisteredInstance<Account.ISingleSessionController>());
			AppScene[] history = container.GetRegisteredInstance<AppSceneController>().GetHistory();
			Assert.Contains(AppScene.LOGINCREATE, history);
			Assert.Contains("LoginCreateView", GameHost.Show());
		}

		[Fact]
		public void BootWithoutSteamShowsTheErrorText()
		{
			GameHost game = TestGame.Start(dev: false, steamRunning: false);
			game.Execute("wait 3");

			string screen = GameHost.Show();
			Assert.Contains("Couldn't initialize Steam API", screen);
			Assert.DoesNotContain("LoginCreateView", screen);
		}
	}
}
