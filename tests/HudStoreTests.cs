// HUD, store, settings and first-time item reveal, driven through the host.
using System.Linq;
using DarkTonic.MasterAudio;
using DIFramework;
using Host;
using Inventory;
using PlayFab;
using Tutorial;
using UI.FirstTimeItem;
using UI.Hud;
using UI.Store;
using UnityEngine;
using Xunit;

namespace Tests
{
	using static TestGame;

	public class HudStoreTests
	{
		static GameHost StartInWorld(params TutorialStep[] steps)
		{
			GameHost game = TestGame.StartInWorld(dev: true);
			Assert.True(AppContext.Container.HasRegisteredInstance<HudUIController>());
			foreach (TutorialStep step in steps)
				Player.TutorialProgressData.CompleteStep(step);
			game.Execute("wait 1");
			return game;
		}

		// Signs in through Steam with the server's data changed first, completes the step that gates the shop and opens it.
		static GameHost OpenStore(System.Action changeServerData = null)
		{
			GameHost game = TestGame.Start(false);
			changeServerData?.Invoke();
			game.Execute("wait 15");
			Player.TutorialProgressData.CompleteStep(TutorialStep.OPEN_CHEST_5);
			Assert.Equal("", game.Execute("click HudUIView(Clone)/ShopButton"));
			game.Execute("wait 3");
			return game;
		}

		static PurchasableItemView Item(string itemId)
		{
			return Object.FindObjectsOfType<PurchasableItemView>().First(v => v.PlayfabCatalogItem != null && v.PlayfabCatalogItem.ItemId == itemId);
		}

		const string Bundles = "BundlePurchasesContainer", Gems = "GemPurchasesContainer";

		// Selects the N-th store item of a container (in the server store's order) and clicks Buy Now.
		static void Buy(GameHost game, string container, int item)
		{
			Run(game, "click " + container + "/purchasableItemViewReference(Clone)/Button#" + item, "click ConfirmPurchaseDialogView/BuyNowButton", "wait 2");
		}

		static int ServerUses(string itemId)
		{
			return PlayFabServer.Inventory.Where(i => i.ItemId == itemId).Sum(i => i.RemainingUses ?? 1);
		}

		[Fact]
		public void HudFollowsTheModelsAndShowsLevelUpAndChestsEarned()
		{
			GameHost game = StartInWorld();
			InventoryModel inventory = Player.InventoryModel;
			Assert.Contains("gemAmountText \"" + PlayFabServer.Currencies["GM"] + "\"", GameHost.Show());

			inventory.GoldCurrencyAmount = 1500;
			inventory.GemsCurrencyAmount = 7;
			inventory.AddItem(AppContext.Container.GetRegisteredInstance<CatalogModel>().GetItemByID("chest_0_2").Clone());
			MasterAudio.PlayedSounds.Clear();
			Player.PlayerLevelModel.AddExperience(10);
			game.Execute("wait 0.1");
			string screen = GameHost.Show();
			Assert.Contains("goldAmountText \"1.50K\"", screen);
			Assert.Contains("gemAmountText \"7\"", screen);
			Assert.Contains("playersChestCount \"1\"", screen);
			Assert.Contains("currentLevel \"2\"", screen);
			Assert.Contains("nextLevel \"3\"", screen);
			Assert.Contains("newLevel \"2\"", screen);
			Assert.Contains("Level Up", MasterAudio.PlayedSounds);
			game.Execute("click HudUILevelUpView/closeButton");
			Assert.DoesNotContain("HudUILevelUpView", GameHost.Show());

			// Chests earned while a text is shown are merged into one text coloured by the highest rarity.
			HudUIChestController chests = AppContext.Container.GetRegisteredInstance<HudUIController>().HudUIChestController;
			chests.ShowChestEarnedText(Rarity.RarityType.Common);
			chests.ShowChestEarnedText(Rarity.RarityType.Rare);
			chests.ShowChestEarnedText(Rarity.RarityType.Common);
			game.Execute("wait 0.1");
			Assert.Contains("\"+ 1\"", GameHost.Show());
			game.Execute("wait 1");
			TMPro.TextMeshProUGUI merged = Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().Single(t => t.text == "+ 2");
			Assert.Equal(new Color(0.3f, 0.5f, 1, 1), merged.color);
			game.Execute("wait 1.5");
			Assert.DoesNotContain("\"+ 2\"", GameHost.Show());
		}

		[Fact]
		public void HudButtonsOpenTheirScreensOnceTheirTutorialStepIsDone()
		{
			GameHost game = StartInWorld();
			Assert.Equal("ShopButton is not interactable", game.Execute("click HudUIView(Clone)/ShopButton"));
			Assert.Equal("GemAreaButton is not interactable", game.Execute("click HudUIView(Clone)/GemAreaButton"));
			Assert.Equal("GoToVaultButton is not interactable", game.Execute("click HudUIView(Clone)/GoToVaultButton"));

			Player.TutorialProgressData.CompleteStep(TutorialStep.DEFEAT_BOSS_4);
			Player.TutorialProgressData.CompleteStep(TutorialStep.OPEN_CHEST_5);
			string hud = GameHost.Show();
			Assert.Contains("ShopButton [button]", hud);
			Assert.Contains("CardCastleButton [button]", hud);
			Assert.Contains("ChestGoToVaultButton [button]", hud);
			Assert.Contains("GoToWorldButton [button, not interactable]", hud);

			Assert.Equal("", game.Execute("click HudUIView(Clone)/GemAreaButton"));
			game.Execute("wait 3");
			Assert.Contains("StoreUIView", GameHost.Show());
			Assert.True(AppContext.Container.HasRegisteredInstance<ChestInventory.ChestInventorySceneController>());

			Player.TutorialProgressData.CompleteStep(TutorialStep.EQUIPED_CARD_IN_CASTLE_7);
			Assert.Equal("", game.Execute("click HudUIView(Clone)/GoToWorldButton"));
			game.Execute("wait 1");
			Assert.Contains("WorldMapUIView(Clone)", GameHost.Show());
			Assert.Equal("", game.Execute("click HudUIView(Clone)/SettingsButton"));
			Assert.Contains("SettingsUIView(Clone)", GameHost.Show());
		}

		[Fact]
		public void NewsShowsOncePerTitleAndTransmuteInfoToggles()
		{
			GameHost game = StartInWorld(TutorialStep.CLOSE_CITY_16);
			Assert.DoesNotContain("NewsPanel", GameHost.Show());
			game.Execute("click HudUIView(Clone)/SaveButton");
			game.Execute("wait 3");

			// The next start (same data folder) loads the completed step: the news shows until it is closed once.
			game = Restart(true);
			Assert.Contains("NewsPanel", GameHost.Show());
			game.Execute("click HudUIView(Clone)/CloseNewsButton");
			Assert.DoesNotContain("NewsPanel", GameHost.Show());
			Assert.Equal("The mountain zone is open", PlayerPrefs.GetString("NewsViewedVersion"));

			game.Execute("click HudUIView(Clone)/TransmuteButton");
			Assert.Contains("TransmuteInfo", GameHost.Show());
			game.Execute("click HudUIView(Clone)/CloseTransmuteButton");
			Assert.DoesNotContain("TransmuteInfo", GameHost.Show());

			game = Restart(true);
			Assert.DoesNotContain("NewsPanel", GameHost.Show());
			Assert.Contains("NewsButton [button]", GameHost.Show());
		}

		[Fact]
		public void StoreListsTheServerStoreAndBuysWithGems()
		{
			GameHost game = OpenStore(() => PlayFabServer.Title.NewPlayerItems.Add("chest_0_1"));

			PurchasableItemView starter = Item("bundle_starter");
			Assert.Equal(GameHost.Find("BundlePurchasesContainer").transform, starter.transform.parent);
			Assert.Equal("4.99", starter.PriceText.text);
			Assert.Equal("Best value", starter.ValueDescriptionText.text);
			Assert.Contains("day", starter.TimerTextView.GetComponent<TMPro.TextMeshProUGUI>().text);
			PurchasableItemView chest = Item("chest_0_1");
			Assert.Equal(GameHost.Find("GemPurchasesContainer").transform, chest.transform.parent);
			Assert.Equal("10", chest.PriceText.text);
			Assert.Equal(1, chest.ChestContainer.childCount);
			Assert.Equal(1, Item("card_gold_rare").CardContainer.childCount);
			Assert.Equal(6, Object.FindObjectsOfType<PurchasableItemView>().Length);

			// The owned chest's stack grows by the server's increment.
			Buy(game, Gems, 1);
			Assert.Equal(40, PlayFabServer.Currencies["GM"]);
			Assert.Equal(40, Player.InventoryModel.GemsCurrencyAmount);
			Assert.Equal(2, ServerUses("chest_0_1"));
			Assert.Equal(2, Player.InventoryModel.GetItemByID("chest_0_1").StackedCount);
			string screen = GameHost.Show();
			Assert.Contains("\"Common Chest x1\"", screen);
			Assert.Contains("GemsCountText \"40\"", screen);
			Assert.Contains("playersChestCount \"2\"", screen);

			// Closed, the summary is ready for the next purchase.
			Assert.Equal("", game.Execute("click PurchaseSummaryView/CloseButton"));
			Buy(game, Gems, 1);
			Assert.Equal(3, Player.InventoryModel.GetItemByID("chest_0_1").StackedCount);
			Assert.Single(Object.FindObjectsOfType<PurchasedItemView>());
			Assert.True(GameHost.Find("PurchaseSummaryView/CloseButton").activeInHierarchy);

			// Bought by item id with no store id, or an empty one, the item comes from the default store.
			Platforms.Platform platform = AppContext.Container.GetRegisteredInstance<Platforms.Platform>();
			PlayFabError error = null;
			platform.Purchase("chest_0_1", "GM", null, r => {}, e => error = e);
			platform.Purchase("chest_0_1", "GM", "", r => {}, e => error = e);
			game.Execute("wait 1");
			Assert.Null(error);
			Assert.Equal(5, ServerUses("chest_0_1"));
		}

		[Fact]
		public void TooFewGemsShowsBuyGemsAndTheServerRefuses()
		{
			GameHost game = OpenStore(() => PlayFabServer.Title.VirtualCurrencies["GM"] = 5);

			Run(game, "click " + Gems + "/purchasableItemViewReference(Clone)/Button#1");
			Assert.Contains("BuyGemsButton", GameHost.Show());
			game.Execute("click ConfirmPurchaseDialogView/BuyNowButton");
			game.Execute("wait 2");
			Assert.Contains("ErrorDialog", GameHost.Show());
			Assert.Equal(5, PlayFabServer.Currencies["GM"]);
			Assert.Equal(5, Player.InventoryModel.GemsCurrencyAmount);
			Assert.Equal(0, ServerUses("chest_0_1"));
			Assert.Null(Player.InventoryModel.GetItemByID("chest_0_1"));
		}

		[Fact]
		public void RealMoneyPricesWinAndTheirPurchaseIsRefusedUnpaid()
		{
			GameHost game = OpenStore(() => PlayFabServer.Title.Stores["main"]["default"].First(s => s.ItemId == "bundle_gold").VirtualCurrencyPrices["RM"] = 299);

			PurchasableItemView gold = Item("bundle_gold");
			Assert.Equal(GameHost.Find("BundlePurchasesContainer").transform, gold.transform.parent);
			Assert.Equal("2.99", gold.PriceText.text);
			Assert.Equal("RM", gold.CurrencyCode);

			Buy(game, Bundles, 0);
			Assert.Contains("ErrorDialog", GameHost.Show());
			Assert.Equal(50, PlayFabServer.Currencies["GM"]);
			Assert.Equal(0, ServerUses("bundle_starter"));
			Assert.NotEqual("0", PlayFabServer.UserData["StarterBundleExpiryUTC"].Value);
			Assert.Equal(100, Player.InventoryModel.GoldCurrencyAmount);
		}

		[Fact]
		public void BuyingTheStarterBundleExpiresItOnTheServer()
		{
			GameHost game = OpenStore(() => PlayFabServer.Title.Stores["main"]["default"].First(s => s.ItemId == "bundle_starter").VirtualCurrencyPrices = new System.Collections.Generic.Dictionary<string, uint> { { "GM", 20 } });
			Assert.True(Item("bundle_starter").TimerTextView.gameObject.activeSelf);

			Buy(game, Gems, 0);
			Assert.Equal("0", PlayFabServer.UserData["StarterBundleExpiryUTC"].Value);
			Assert.Equal(0, Player.StarterBundleTimeRemaining);
			Assert.Equal(130, PlayFabServer.Currencies["GM"]);
			Assert.Equal(130, Player.InventoryModel.GemsCurrencyAmount);
			Assert.Equal(1100, Player.InventoryModel.GoldCurrencyAmount);
			Assert.NotNull(Player.InventoryModel.GetItemByID("card_gold_rare"));
			Assert.DoesNotContain(Object.FindObjectsOfType<PurchasableItemView>(), v => v.PlayfabCatalogItem.ItemId == "bundle_starter");

			// Reopened, the store lists the rest but not the expired starter bundle.
			Assert.Equal("", game.Execute("click StoreUIView(Clone)/CloseButton"));
			Assert.Equal("", game.Execute("click HudUIView(Clone)/ShopButton"));
			game.Execute("wait 3");
			Assert.Equal(5, Object.FindObjectsOfType<PurchasableItemView>().Length);
			Assert.DoesNotContain(Object.FindObjectsOfType<PurchasableItemView>(), v => v.PlayfabCatalogItem.ItemId == "bundle_starter");
		}

		[Fact]
		public void FirstTimeItemGrantsItsRewardsAndRevealsThemInTurn()
		{
			GameHost game = OpenStore();
			Buy(game, Gems, 3);
			game.Execute("wait 3");
			Assert.Equal(1, ServerUses("card_attack_common"));
			Assert.NotNull(Player.InventoryModel.GetItemByID("card_attack_common"));
			string screen = GameHost.Show();
			Assert.Contains("MainItemNameText \"Golden Quest\"", screen);
			Assert.Contains(Object.FindObjectsOfType<AdditionalItemView>(), v => v.AdditionalItemContainer.GetComponentInChildren<Inventory.BuffCards.ItemCardView>()?.ID == "card_attack_common");

			// A reveal asked for while one is shown waits for its close.
			new UI.Commands.ShowFirstTimeItemViewCMD("card_gold_rare").Execute();
			game.Execute("click FirstTimeItemUIView(Clone)/CloseButton");
			game.Execute("wait 3");
			Assert.Contains("MainItemNameText \"Golden Quest\"", GameHost.Show());
			game.Execute("click FirstTimeItemUIView(Clone)/CloseButton");
			Assert.False(AppContext.Container.GetRegisteredInstance<FirstTimeItemUIController>().IsViewVisible);
		}

		[Fact]
		public void SettingsToggleSoundAndDisplayShowIdAndSaveTimeAndQuit()
		{
			GameHost game = StartInWorld();
			game.Execute("click HudUIView(Clone)/SettingsButton");
			string screen = GameHost.Show();
			Assert.Contains("\"PlayFab ID: " + PlayFabServer.CurrentAccount.PlayFabId + "\"", screen);
			Assert.Contains("\"Music: ON\"", screen);

			game.Execute("click SettingsUIView(Clone)/MusicButton");
			game.Execute("click SettingsUIView(Clone)/SoundEffectsButton");
			game.Execute("toggle SettingsUIView(Clone)/VsyncToggle");
			bool fullscreen = Screen.fullScreen;
			game.Execute("toggle SettingsUIView(Clone)/fullscreenToggle");
			screen = GameHost.Show();
			Assert.Contains("\"Music: OFF\"", screen);
			Assert.Contains("\"Sound Effects: OFF\"", screen);
			Assert.Equal(1, PlayerPrefs.GetInt("MusicMuted", 0));
			Assert.Equal(1, PlayerPrefs.GetInt("SoundEffectsMuted", 0));
			Assert.Equal(0, PlayerPrefs.GetInt("vsync", 1));
			Assert.Equal(0, QualitySettings.vSyncCount);
			Assert.NotEqual(fullscreen, Screen.fullScreen);
			game.Execute("click SettingsUIView(Clone)/MusicButton");
			game.Execute("click SettingsUIView(Clone)/SoundEffectsButton");

			game.Execute("click HudUIView(Clone)/SaveButton");
			game.Execute("wait 3");
			Assert.True(PlayFabServer.UserData.ContainsKey("SaveGameData"));
			var saved = System.DateTimeOffset.FromUnixTimeSeconds(Player.LastSaveGameData.Timestamp).UtcDateTime;
			Assert.Contains("\"Last Save Time: \\n" + saved.ToString("yyyy/MM/dd - HH:mm:ss") + "\"", GameHost.Show());

			game.Execute("click SettingsUIView(Clone)/closeGameButton");
			game.Execute("click settingUIConfirmQuitGameView/rejectButton");
			Assert.False(Application.QuitRequested);
			game.Execute("click SettingsUIView(Clone)/closeGameButton");
			game.Execute("click settingUIConfirmQuitGameView/confirmButton");
			Assert.True(Application.QuitRequested);

			// The player keeps its screen mode: the next start finds it.
			game = Restart(true);
			Run(game, "click HudUIView(Clone)/SettingsButton");
			Assert.Contains("fullscreenToggle [toggle off]", GameHost.Show());
		}
	}
}
