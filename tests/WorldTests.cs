// The World: zones, quest nodes, guildhalls, cities and the world map with its back key, driven through the host.
using System.Linq;
using System.Reflection;
using DIFramework;
using Host;
using TouchToMoveCam;
using Tutorial;
using UnityEngine;
using PlayFab;
using Rarity;
using UI.City;
using UI.Hud;
using World;
using World.Commands;
using World.Zones.Enemies;
using World.Zones.Guildians;
using World.Zones.Guildhalls;
using Inventory;
using Inventory.Buffs;
using Inventory.Guildians;
using World.Zones.Quests;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
	using static TestGame;

	public class WorldTests
	{
		static WorldController World { get { return AppContext.Container.GetRegisteredInstance<WorldController>(); } }

		[Fact]
		public void WorldStartBuildsZone0AndShowsItWithTheHud()
		{
			StartInZone0();

			Assert.True(AppContext.Container.HasRegisteredInstance<HudUIController>());
			Assert.Equal(new[] { "zone0" }, World.ActiveZoneControllers.Select(z => z.ID));
			Assert.Same(Zone0, World.VisibleZoneController);
			Assert.Equal(3, Zone0.AllQuestNodeControllersInZone.Count);
			Assert.Equal(2, AppContext.Container.GetRegisteredInstance<WorldModel>().AllZoneModels.Length);
			Assert.Contains("ForestCity", GameHost.Show());
		}

		[Fact]
		public void QuestNodeBuyUpgradeAndDestroyChargeGoldAndUnlockTheNextNode()
		{
			GameHost game = StartInZone0(100);
			QuestModel quest = BuyFirstQuest(game);
			Assert.Equal("Scout the Woods", quest.Name);
			Assert.Equal(100, Player.InventoryModel.GoldCurrencyAmount);
			Assert.False(Node(1).Unlocked);

			Run(game, "click questUpgradeUIView/UpgradeQuestButton");
			Assert.Equal(1, quest.Level);
			Assert.Equal(90, Player.InventoryModel.GoldCurrencyAmount);
			Assert.True(Node(1).Unlocked);

			Run(game, "click questUpgradeUIView/DestroyQuestButton", "click QuestUIConfirmDestroyView/confirmButton");
			Assert.Null(Node(0).CurrentQuestModel);
			Assert.Equal(0, quest.Level);

			Run(game, "click QuestUIView(Clone)/PreviousQuestButton", "wait 1");
			Assert.Contains("You must purchase quest 2", GameHost.Show());
			Run(game, "click QuestUIView(Clone)/CloseButton", "wait 1");
			Assert.DoesNotContain("QuestUIView", GameHost.Show());
		}
	
		[Fact]
		public void CityPanelEjectsAndAssignsTheGuildianAndUpgradesTheGuildhall()
		{
			GameHost game = StartInZone0(100);
			GuildhallModel hall = Zone0.ZoneModel.CityModels[0].GuildhallModels[0];
			Run(game, "click ForestCity/CityUIButton", "wait 1", "click baseGuildhallView/ejectGuildianButtonObject", "click cityUIConfirmDestroyView/confirmButton");
			Assert.Null(hall.GuildianItemModel);

			Run(game, "click baseGuildianListItem/guildianSelectbutton", "click baseGuildhallView/selectGuildhallButton");
			Assert.Equal(GuildianType.Explorer, hall.GuildianItemModel.GuildianType);

			Run(game, "click baseGuildhallView/upgradeStatsButton", "click GuildhallUIUpgradeView/UpgradeCapacityButton", "click GuildhallUIUpgradeView/UpgradeSpawnTimeButton");
			Assert.Equal(2, hall.CurrentCapacity);
			Assert.Equal(3, hall.SpawnTurns);
			Assert.Equal(100 - 10 - 20, Player.InventoryModel.GoldCurrencyAmount);
			Run(game, "click CityUIView(Clone)/closeButton", "click CityUIView(Clone)/closeButton", "wait 1");
			Assert.DoesNotContain("CityUIView", GameHost.Show());
		}
	
		[Fact]
		public void CityPanelShownAgainWhileOpenHandlesAGuildhallOnceAndItsDestroyedListItemsStopListening()
		{
			GameHost game = StartInZone0();
			Run(game, "click ForestCity/CityUIButton", "wait 1", "click Guildhall0/GuildhallUIButton", "wait 1");
			CityUIView view = Object.FindObjectOfType<CityUIView>();
			Assert.Single(Handlers(view.GuildhallGroupUIView.guildhallPool[0], "GuildhallSelected"));

			Object.Destroy(view.gameObject);
			Run(game, "wait 1");
			Assert.DoesNotContain(Handlers(Player.PlayerLevelModel, "LevelUpdated"), h => h.Target is GuildianUIListItem);
			Assert.DoesNotContain(Handlers(AppContext.Container.GetRegisteredInstance<GuildianItemStatsUpdateController>(), "UpdateStatsComplete"), h => h.Target is GuildianUIListItem);
		}

		static System.Delegate[] Handlers(object source, string eventName)
		{
			System.Delegate handlers = (System.Delegate)source.GetType().GetField(eventName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(source);
			return handlers == null ? new System.Delegate[0] : handlers.GetInvocationList();
		}

		[Fact]
		public void GuildiansRunQuestsThatPayGoldXpAndAChestAndUnlockZone1()
		{
			System.IO.TextWriter stdout = System.Console.Out;
			var log = new System.IO.StringWriter();
			System.Console.SetOut(log);
			try
			{
				GameHost game = StartInZone0(100);
				BuyFirstQuest(game);
				Run(game, "click questUpgradeUIView/UpgradeQuestButton", "click QuestUIView(Clone)/NextQuestButton", "wait 1", "click selectQuestButtonBase/selectQuestButton",
					"click QuestUIView(Clone)/CloseButton");
				Assert.Equal("Goblin Camp", Node(1).CurrentQuestModel.Name);
				Assert.Equal(70, Player.InventoryModel.GoldCurrencyAmount);

				game.Execute("wait 15");
				Assert.NotEmpty(Object.FindObjectsOfType<World.Zones.Guildians.GuildianZoneView>());
				Assert.NotEmpty(Object.FindObjectsOfType<World.Zones.Enemies.EnemyZoneView>());
				game.Execute("wait 30");
				Assert.True(Player.InventoryModel.GoldCurrencyAmount > 70);
				Assert.True(Player.PlayerLevelModel.ExperienceAmount > 0);
				Assert.Contains(PlayFabServer.Inventory, i => i.ItemId == "chest_0_1");
				Assert.Contains(PlayFabServer.Inventory, i => i.ItemId == "zone1");
				Assert.Equal("chest_0_1", PlayFabServer.PlayerEvents.First(e => e.EventName == "EarnedChest").Body["ChestName"]?.ToString());
				Assert.NotNull(World.GetZoneControllerByID("zone1"));

				Player.TutorialProgressData.CompleteStep(TutorialStep.EQUIPED_CARD_IN_CASTLE_7);
				Run(game, "wait 1", "click HudUIView(Clone)/GoToWorldButton", "click zoneButtonsParent/Zone1Button", "click WorldMapUIInfoPanelView/travelButton", "wait 1");
				Assert.Equal("zone1", World.VisibleZoneController.ID);
				Assert.Contains("MountainCity", GameHost.Show());
				Assert.DoesNotContain("ForestCity", GameHost.Show());
			}
			finally
			{
				System.Console.SetOut(stdout);
			}
			Assert.DoesNotContain("Exception:", log.ToString());
		}
	
		[Fact]
		public void AQuestDropsItsChestAtItsLootChance()
		{
			GameHost game = StartInZone0(100);
			QuestModel quest = BuyFirstQuest(game);
			quest.LootRarity = RarityType.Common;
			quest.LootDropPercentageParams.Y_Intersect = 0.9f;
			quest.SetLevel(quest.Level);
			for (int i = 0; i < 20; i++)
				GrantQuestRewardSCMD.Execute(Zone0.AllQuestNodeControllersInZone[0]);
			game.Execute("wait 3");
			Assert.True(PlayFabServer.Inventory.Where(i => i.ItemId == "chest_0_1").Sum(i => i.RemainingUses ?? 1) >= 10);
		}

		[Fact]
		public void GuildianBarsAndEnemyFramesStillUpdateOnceAnEarlierViewIsDestroyed()
		{
			GameHost game = StartInZone0();
			GuildianZoneViewPool guildians = AppContext.Container.GetRegisteredInstance<GuildianZoneViewPoolCollection>().GetPoolByType(GuildianType.Explorer);
			EnemyZoneViewPool enemies = AppContext.Container.GetRegisteredInstance<EnemyZoneViewPoolCollection>().ReferencetPoolByEnemyID("troll");
			GuildianZoneView firstGuildian = guildians.Get(), guildian = guildians.Get();
			EnemyZoneView firstEnemy = enemies.Get(), enemy = enemies.Get();
			Object.Destroy(firstGuildian.gameObject);
			Object.Destroy(firstEnemy.gameObject);
			game.Execute("wait 0.1");
			guildian.GuildianBarsShaderView.NormalizedHealth = 0.5f;
			enemy.EnemyAnimator.AnimatedTexAtlasView.Hidden = false;
			game.Execute("wait 0.1");
			Assert.False(guildian.GuildianBarsShaderView.IsDirty);
			Assert.False(enemy.EnemyAnimator.AnimatedTexAtlasView.IsDirty);
		}

		[Fact]
		public void WorldMapShowsLockedAndOpenZonesAndTravelsBack()
		{
			GameHost game = StartInZone0();
			Player.TutorialProgressData.CompleteStep(TutorialStep.EQUIPED_CARD_IN_CASTLE_7);
			Run(game, "wait 1", "click HudUIView(Clone)/GoToWorldButton");
			string screen = GameHost.Show();
			Assert.Contains("initialInformationPanel", screen);
			Assert.DoesNotContain("travelButton", screen);
			Assert.DoesNotContain("WorldMapUILockedZoneView", screen);
			Run(game, "click zoneButtonsParent/Zone1Button");
			screen = GameHost.Show();
			Assert.Contains("WorldMapUILockedZoneView", screen);
			Assert.DoesNotContain("WorldMapUIInfoPanelView", screen);
			Assert.DoesNotContain("initialInformationPanel", screen);

			Run(game, "click zoneButtonsParent/Zone0Button");
			Assert.Contains("zoneTitle \"The Forest\"", GameHost.Show());
			Assert.Contains("bossCount \"1 Bosses\"", GameHost.Show());
			Assert.False(Zone0.zoneView.zoneCameras[0].enabled);

			Run(game, "click WorldMapUIInfoPanelView/travelButton", "wait 1");
			Assert.DoesNotContain("WorldMapUIView", GameHost.Show());
			Assert.True(Zone0.zoneView.zoneCameras[0].enabled);
			Assert.Same(Zone0, World.VisibleZoneController);

			Run(game, "click HudUIView(Clone)/GoToWorldButton");
			Assert.Contains("WorldMapUIView", GameHost.Show());
			Run(game, "key Back", "wait 1");
			Assert.DoesNotContain("WorldMapUIView", GameHost.Show());
			Assert.True(Zone0.zoneView.zoneCameras[0].enabled);
			Assert.DoesNotContain("Zone", game.Execute("sounds").Split('\n')[2]);
		}

		[Fact]
		public void ZoneCameraPansOnDragZoomsOnScrollAndFocusesOnATappedNode()
		{
			GameHost game = StartInZone0();
			Transform camera = Object.FindObjectOfType<TouchToMoveCamera>().Camera.transform;
			Vector3 start = camera.position;
			Run(game, "drag TouchToMoveCamera QuestNode2");
			Assert.NotEqual(start.x, camera.position.x);
			Assert.Equal(start.y, camera.position.y);

			Run(game, "hover TouchToMoveCamera", "scroll 5");
			Assert.Equal(start.y - 5, camera.position.y, 3);

			Run(game, "click QuestNode2/QuestNodeUIButton", "wait 1");
			Assert.Equal(45, camera.position.y, 3);
			Assert.Contains("You must purchase quest 2", GameHost.Show());
		}
	
		[Fact]
		public void QuestPurchasesAndUpgradesNeedMoreGoldThanTheyCostAndBossesCannotBeDestroyed()
		{
			GameHost game = StartInZone0(30);
			BuyFirstQuest(game);
			Run(game, "click questUpgradeUIView/UpgradeQuestButton", "click QuestUIView(Clone)/NextQuestButton", "wait 1");
			Assert.True(Node(1).Unlocked);
			Assert.Equal("selectQuestButton is not interactable", game.Execute("click selectQuestButtonBase/selectQuestButton"));

			Player.InventoryModel.GoldCurrencyAmount = 21;
			Run(game, "click selectQuestButtonBase/selectQuestButton");
			Assert.Equal(1, Player.InventoryModel.GoldCurrencyAmount);
			Assert.True(Node(2).Unlocked);
			Assert.Equal("UpgradeQuestButton is not interactable", game.Execute("click questUpgradeUIView/UpgradeQuestButton"));

			QuestModel boss = Node(2).AvailableQuestModels[0];
			Assert.Equal(10 + 5 * 3, boss.GetCurrencyToUpgradeLevels(4) - boss.GetCurrencyToUpgradeLevels(3), 3);
			Player.InventoryModel.GoldCurrencyAmount = 1000;
			Run(game, "click QuestUIView(Clone)/NextQuestButton", "wait 1", "click selectQuestButtonBase/selectQuestButton");
			Assert.Equal("DestroyQuestButton is not interactable", game.Execute("click questUpgradeUIView/DestroyQuestButton"));
			for (int level = 1; level < boss.MaxLevel; level++)
				Run(game, "click questUpgradeUIView/UpgradeQuestButton");
			Assert.Equal(boss.MaxLevel - 1, boss.Level);
			Assert.Contains("no active object", game.Execute("click questUpgradeUIView/UpgradeQuestButton"));
		}

		[Fact]
		public void GuildhallUpgradesStopAtTheirLimitsAndCostMorePerLevel()
		{
			GameHost game = StartInZone0(1000);
			GuildhallModel hall = Zone0.ZoneModel.CityModels[0].GuildhallModels[0];
			Run(game, "click ForestCity/CityUIButton", "wait 1", "click baseGuildhallView/upgradeStatsButton");
			for (int i = 0; i < 2; i++)
				Run(game, "click GuildhallUIUpgradeView/UpgradeCapacityButton", "click GuildhallUIUpgradeView/UpgradeSpawnTimeButton");

			Assert.Equal(3, hall.CurrentCapacity);
			Assert.Equal(2, hall.SpawnTurns);
			Assert.True(hall.IsMaxUpgraded());
			Assert.Equal(1000 - (10 + 15) - (20 + 25), Player.InventoryModel.GoldCurrencyAmount);
			string screen = GameHost.Show();
			Assert.DoesNotContain("UpgradeCapacityButton", screen);
			Assert.Contains("highestGuildianCount \"Fully Upgraded\"", screen);
		}

		[Fact]
		public void QuestTypeBuffsMultiplyTheGoldOfThatQuestTypeOnly()
		{
			StartInZone0();
			QuestNodeController explore = Zone0.AllQuestNodeControllersInZone[0], battle = Zone0.AllQuestNodeControllersInZone[1];
			explore.QuestNodeModel.CurrentQuestModel = explore.QuestNodeModel.AvailableQuestModels[0];
			battle.QuestNodeModel.CurrentQuestModel = battle.QuestNodeModel.AvailableQuestModels[0];

			Player.ActiveItemBuffsCollection.ApplyBuffFromItem(AppContext.Container.GetRegisteredInstance<CatalogModel>().GetItemByID("card_gold_rare"));
			Assert.Equal(2 * battle.QuestNodeModel.CurrentQuestModel.CurrencyOutput, battle.GoldBuffsQueryResult.BaseAndBuffsTotal, 6);
			Assert.Equal(explore.QuestNodeModel.CurrentQuestModel.CurrencyOutput, explore.GoldBuffsQueryResult.BaseAndBuffsTotal, 6);
			Assert.Contains("goldCardMultiplier \"2\"", GameHost.Show());

			// A second multiplier on the same quest type multiplies the first.
			ItemModel another = AppContext.Container.GetRegisteredInstance<CatalogModel>().GetItemByID("card_gold_rare").Clone();
			another.ID = "card_gold_another";
			another.BuffModel = BuffModel.FromRaw("{\"BuffTargetType\":\"4\",\"BuffEffectType\":\"6\",\"BuffTargetSubType\":\"Battle\",\"BuffAmount\":\"1.5\",\"BuffApplicationType\":\"1\"}");
			Player.ActiveItemBuffsCollection.ApplyBuffFromItem(another);
			Assert.Equal(3 * battle.QuestNodeModel.CurrentQuestModel.CurrencyOutput, battle.GoldBuffsQueryResult.BaseAndBuffsTotal, 6);
		}
	
		[Fact]
		public void AStartAfterTheWorldMapStepOpensTheWorldMapInsteadOfZone0()
		{
			GameHost game = StartInZone0();
			Player.TutorialProgressData.CompleteStep(TutorialStep.OPEN_WORLD_MAP_9);
			AppContext.Container.GetRegisteredInstance<SaveGame.SaveGameController>().SaveGame();
			game.Execute("wait 3");

			new GameHost(true).Execute("wait 8");
			Assert.Null(World.VisibleZoneController);
			Assert.Contains("WorldMapUIView", GameHost.Show());
			Assert.DoesNotContain("ForestCity", GameHost.Show());
		}
	}
}
