using System;
using System.IO;
using System.Linq;
using AppContext = DIFramework.AppContext;
using Host;
using Inventory;
using Inventory.Guildians;
using Player;
using PlayFab;
using SaveGame;
using Steamworks;
using Tutorial;
using UI.Commands;
using UnityEngine;
using UnityEngine.UI;
using World;
using World.Zones;
using World.Zones.Guildhalls;
using World.Zones.Quests;
using Xunit;

namespace Tests
{
	using static TestGame;

	public class BackgroundTests
	{
		static T Get<T>() { return AppContext.Container.GetRegisteredInstance<T>(); }

		static SaveGameData ServerSave()
		{
			return SaveGameData.FromBytes(Convert.FromBase64String(PlayFabServer.UserData["SaveGameData"].Value));
		}

		static void PauseZones()
		{
			Get<WorldController>().ActiveZoneControllers.ForEach(z => z.TurnDispatcher.Pause());
		}

		static bool WaitFor(Func<bool> condition, float seconds)
		{
			for (int frame = 0; frame < seconds * 30; frame++)
			{
				if (condition())
					return true;
				Engine.Step();
			}
			return condition();
		}

		static bool Shown(string name)
		{
			return GameObject.Find(name) != null;
		}

		static void Migrate(GameHost game, string id)
		{
			Run(game, "click SettingsButton", "click ShowMigrationButton", "type idInputField " + id, "click migrateButton", "click confirmButton", "wait 2");
		}

		[Fact]
		public void SaveButtonWritesTheSaveAndASecondStartRestoresIt()
		{
			GameHost game = StartInWorld(dev: false);
			PauseZones();
			PlayerModel player = Get<PlayerModel>();
			QuestNodeModel node = Node(0);
			new PurchaseQuestCMD(node, node.AvailableQuestModels[0]).Execute();
			new PurchaseQuestUpgradeCMD(node.CurrentQuestModel, 3).Execute();
			player.InventoryModel.GoldCurrencyAmount = 1234;
			player.PlayerLevelModel.AddExperience(150);
			player.TutorialProgressData.ProgressMask = 0x1f;
			GuildhallModel hall = Zone0.ZoneModel.CityModels[0].GuildhallModels[0];
			hall.CurrentCapacity = 2;
			hall.SpawnTurns = 3;

			game.Execute("click HudUIView(Clone)/SaveButton");
			game.Execute("wait 4");
			SaveGameData saved = ServerSave();
			Assert.Equal(1234, saved.PlayerModelSaveData.GoldCurrencyAmount);
			game.Execute("click SettingsButton");
			DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(saved.Timestamp);
			Assert.Contains("Last Save Time: \\n" + time.ToString("yyyy/MM/dd - HH:mm:ss"), GameHost.Show());

			game = new GameHost(false);
			game.Execute("wait 10");
			player = Get<PlayerModel>();
			Assert.Equal(1234, player.InventoryModel.GoldCurrencyAmount);
			Assert.Equal(2, player.PlayerLevelModel.Level);
			Assert.Equal(40, player.PlayerLevelModel.ExperienceAmount);
			Assert.Equal(0x1f, player.TutorialProgressData.ProgressMask);
			node = Node(0);
			Assert.Same(node.AvailableQuestModels[0], node.CurrentQuestModel);
			Assert.Equal(3, node.CurrentQuestModel.Level);
			hall = Zone0.ZoneModel.CityModels[0].GuildhallModels[0];
			Assert.Equal(2, hall.CurrentCapacity);
			Assert.Equal(3, hall.SpawnTurns);
			Assert.Equal(GuildianType.Explorer, hall.GuildianItemModel.GuildianType);
		}

		[Fact]
		public void AutoSaveGoesOnAfterASaveWhoseServerTimeRequestFailed()
		{
			GameHost game = StartInWorld(dev: true);
			string customId = PlayFabServer.CurrentAccount.CustomId;
			PlayFabServer.Reset();
			Run(game, "click HudUIView(Clone)/SaveButton", "wait 4");
			PlayFabClientAPI.LoginWithCustomID(new PlayFab.ClientModels.LoginWithCustomIDRequest { CustomId = customId }, r => {}, e => {});
			game.Execute("wait 620");
			Assert.True(PlayFabServer.UserData.ContainsKey("SaveGameData"));
		}

		[Fact]
		public void SaveFormatKeepsHighQuestLevelsRechargeAndEmptyNodesAndGuildhalls()
		{
			int read;
			QuestNodeSaveData quest = QuestNodeSaveData.FromBytes(new QuestNodeSaveData(false, true, 2, true, 1500, 0.6f).GetBytes(), 0, out read);
			Assert.Equal(3, read);
			Assert.Equal((false, true, 2, true, 1500, 0.6f), (quest.IsQuestEmpty, quest.Unlocked, quest.AvailableQuestsIndex, quest.IsRecharging, quest.Level, quest.NormalizedProgress));
			QuestNodeSaveData empty = QuestNodeSaveData.FromBytes(new QuestNodeSaveData(true, true, 0, false, 0, 0).GetBytes(), 0, out read);
			Assert.Equal((1, true, true), (read, empty.IsQuestEmpty, empty.Unlocked));
			GuildhallSaveData hall = GuildhallSaveData.FromBytes(new GuildhallSaveData(4, (GuildianType)(-1), 3, 200).GetBytes(), 0, out read);
			Assert.Equal((4, GuildianType.All, 3, 200), (hall.CityIndex, hall.GuildianType, hall.Capacity, hall.SpawnTurns));
		}

		[Fact]
		public void OfflineTimeIsPlayedOnLoadAndTheWorldStartGoesOn()
		{
			GameHost game = StartInWorld(dev: false);
			QuestNodeModel node = Node(0);
			new PurchaseQuestCMD(node, node.AvailableQuestModels[0]).Execute();
			game.Execute("click HudUIView(Clone)/SaveButton");
			game.Execute("wait 4");
			SaveGameData saved = ServerSave();

			game = new GameHost(false);
			PlayFabServer.ClockOffset = TimeSpan.FromHours(2);
			Assert.True(WaitFor(() => Shown("OfflineProgressUIView(Clone)"), 10));
			Assert.Contains("(You were away for 2", GameHost.Show());
			Assert.False(Shown("HudUIView(Clone)"));
			Assert.True(WaitFor(() => !Shown("OfflineProgressUIView(Clone)"), 30));
			Assert.True(Shown("HudUIView(Clone)"));
			PlayerModel player = Get<PlayerModel>();
			Assert.True(player.InventoryModel.GoldCurrencyAmount > saved.PlayerModelSaveData.GoldCurrencyAmount);
			Assert.True(player.PlayerLevelModel.Level > saved.PlayerModelSaveData.Level || player.PlayerLevelModel.ExperienceAmount > saved.PlayerModelSaveData.Experience);

			// Without the server time (here the session is gone) the offline time is skipped and the start goes on.
			bool goesOn = false;
			PlayFabServer.Reset();
			new ShowOfflineProgressUICMD(() => goesOn = true).Execute();
			Assert.True(WaitFor(() => goesOn, 1));
		}

		[Fact]
		public void MigrationLinksThisSteamUserToTheAccountOfTheGivenId()
		{
			GameHost game = StartInWorld(dev: false);
			PlayFabAccount steamAccount = PlayFabServer.CurrentAccount;
			var old = new PlayFabAccount { PlayFabId = "OLDACCOUNT1", CustomId = "olduser42", Created = PlayFabServer.Now };
			PlayFabServer.Accounts.Add(old);
			PlayFabServer.Save();
			Migrate(game, "olduser42");
			Assert.True(Shown("MigrationView/successLayout"));
			Assert.False(Shown("MigrationView/errorLayout"));
			Assert.Equal(SteamClientStandIn.SteamId.ToString(), old.SteamId);
			Assert.Null(steamAccount.SteamId);
			Assert.Same(old, PlayFabServer.CurrentAccount);

			game = new GameHost(false);
			game.Execute("wait 5");
			Assert.Equal("OLDACCOUNT1", PlayFabServer.CurrentAccount.PlayFabId);
		}

		[Fact]
		public void MigrationWithAnUnknownIdShowsTheErrorAndSavingGoesOn()
		{
			GameHost game = StartInWorld(dev: false);
			Run(game, "click SettingsButton", "click ShowMigrationButton", "type idInputField abc");
			Assert.Equal("no active object confirmButton", game.Execute("click confirmButton"));
			Assert.DoesNotContain("criticalError", GameHost.Show());
			Migrate(game, "nosuchuser");
			Assert.True(Shown("MigrationView/errorLayout"));
			Assert.True(Shown("errorLayout/closeErrorButton"));
			Assert.False(Shown("errorLayout/criticalError"));
			game.Execute("wait 620");
			Assert.True(PlayFabServer.UserData.ContainsKey("SaveGameData"));
		}

		[Fact]
		public void MigrationWithoutSteamShowsTheErrorAndSavingGoesOn()
		{
			GameHost game = StartInWorld(dev: true);
			Migrate(game, "olduser42");
			Assert.True(Shown("MigrationView/errorLayout"));
			game.Execute("wait 620");
			Assert.True(PlayFabServer.UserData.ContainsKey("SaveGameData"));
		}

		[Fact]
		public void LoggedInElsewhereStopsSavingPausesZonesAndWarns()
		{
			GameHost game = StartInWorld(dev: false, loggedInElsewhereAfter: "20");
			Assert.DoesNotContain("Logged in on another machine", GameHost.Show());
			game.Execute("wait 6");
			Assert.Contains("Logged in on another machine", GameHost.Show());
			Assert.All(Get<WorldController>().ActiveZoneControllers, z => Assert.False(z.TurnDispatcher.IsActive));
			game.Execute("wait 600");
			Assert.False(PlayFabServer.UserData.ContainsKey("SaveGameData"));
		}

		[Fact]
		public void TitleVersionIsCheckedAgainEvery300Seconds()
		{
			GameHost game = StartInWorld(dev: false);
			// The title file the stand-in server reads gets a new version while the game runs.
			string title = File.ReadAllText(PlayFabServer.TitleFile);
			try
			{
				File.WriteAllText(PlayFabServer.TitleFile, title.Replace("\"TITLE_DATA_VERSION\": \"01\"", "\"TITLE_DATA_VERSION\": \"02\""));
				game.Execute("wait 280");
				Assert.True(Get<ClientVersion.ClientVersionController>().IsUpToDate);
				game.Execute("wait 20");
			}
			finally
			{
				File.WriteAllText(PlayFabServer.TitleFile, title);
			}
			Assert.False(Get<ClientVersion.ClientVersionController>().IsUpToDate);
			Assert.Contains("A new version has been made ready", GameHost.Show());
			Assert.Contains("Please reload the game", GameHost.Show());
			Assert.DoesNotContain("saveGameDone", GameHost.Show());

			// The warning's save button saves the game.
			PlayFabServer.UserData.Remove("SaveGameData");
			Run(game, "click WarningUIView(Clone)/saveGameButton", "wait 3");
			Assert.True(PlayFabServer.UserData.ContainsKey("SaveGameData"));
			string screen = GameHost.Show();
			Assert.Contains("saveGameDone", screen);
			Assert.DoesNotContain("saveGameButton", screen);
		}

		[Fact]
		public void TutorialStepsCompleteFromTheirTriggersAfterTheirPreviousStep()
		{
			GameHost game = StartInWorld(dev: false);
			PauseZones();
			TutorialProgressData progress = Get<PlayerModel>().TutorialProgressData;
			Assert.Equal(1, progress.ProgressMask);
			Assert.Equal(100, Get<PlayerModel>().InventoryModel.GoldCurrencyAmount);
			Assert.True(Shown("TutorialWorldArrow(Clone)") && Shown("TutorialWorldRing(Clone)"));
			QuestNodeModel node = Node(0);
			new PurchaseQuestCMD(node, node.AvailableQuestModels[0]).Execute();
			game.Execute("wait 0.1");
			Assert.Equal(3, progress.ProgressMask);
			Assert.False(Shown("TutorialWorldArrow(Clone)"));
			new PurchaseQuestUpgradeCMD(node.CurrentQuestModel, 1).Execute();
			game.Execute("wait 0.1");
			Assert.Equal(7, progress.ProgressMask);
			game.Execute("click HudUIView(Clone)/SaveButton");
			game.Execute("wait 4");
			game = Restart(false);
			progress = Get<PlayerModel>().TutorialProgressData;
			Assert.Equal(7, progress.ProgressMask);

			// The boss step's flowchart block grants its rewards through the view: gold and a chest.
			PauseZones();
			PlayerModel player = Get<PlayerModel>();
			double gold = player.InventoryModel.GoldCurrencyAmount;
			progress.CompleteStep(TutorialStep.DEFEAT_BOSS_4);
			GameObject.Find("TutorialView(Clone)").GetComponent<TutorialView>().flowchart.ExecuteBlock("BossReward");
			game.Execute("wait 5");
			Assert.Equal(gold + 100, player.InventoryModel.GoldCurrencyAmount);
			Assert.Equal(1, player.InventoryModel.GetItemByID("chest_0_1").StackedCount);
			Assert.Contains(PlayFabServer.Inventory, i => i.ItemId == "chest_0_1");
			Assert.Equal(player.InventoryModel.GoldCurrencyAmount, ServerSave().PlayerModelSaveData.GoldCurrencyAmount);

			// The vault's chest button completes the chest step, saved once the vault is left.
			Run(game, "click GoToVaultButton", "wait 2");
			OpenChest(game, 0);
			Assert.True(progress.IsStepComplete(TutorialStep.OPEN_CHEST_5));
			Run(game, "click DismissButton", "wait 1", "click CloseSceneButton", "wait 4");
			Assert.True(GameHost.Find("CardCastleButton").GetComponent<Button>().interactable);
			Assert.Equal(progress.ProgressMask, ServerSave().PlayerModelSaveData.TutorialProgressMask);
			PlayerEventRecord stepEvent = PlayFabServer.PlayerEvents.Single(e => e.EventName == "TutorialStepComplete" && e.Body["Step"].ToString() == "5");
			Assert.Equal(PlayFabServer.CurrentAccount.PlayFabId, stepEvent.Body["PlayerUniquePlayfabID"]);
			Assert.Equal("01", stepEvent.Body["Version"]);
		}

		[Fact]
		public void TutorialRewindsToTheLastCriticalStepAndGoesOnFromIt()
		{
			GameHost game = StartInWorld(dev: false);
			int upToCastle = 0x3f | 1 << 7, closedCastle = upToCastle | 1 << 8;
			Get<PlayerModel>().TutorialProgressData.ProgressMask = closedCastle;
			game.Execute("click HudUIView(Clone)/SaveButton");
			game.Execute("wait 4");

			game = Restart(false);
			TutorialProgressData progress = Get<PlayerModel>().TutorialProgressData;
			Assert.Equal(upToCastle, progress.ProgressMask);
			Assert.True(GameHost.Find("GoToWorldButton").GetComponent<Button>().interactable);
			game.Execute("click HudUIView(Clone)/GoToWorldButton");
			game.Execute("wait 1");
			Assert.False(progress.IsStepComplete(TutorialStep.OPEN_WORLD_MAP_9));
			game.Execute("click HiddenBackButton");
			game.Execute("click HudUIView(Clone)/CardCastleButton");
			game.Execute("wait 3");
			game.Execute("click CardCastleSceneView/CloseButton");
			game.Execute("wait 3");
			game.Execute("click HudUIView(Clone)/GoToWorldButton");
			game.Execute("wait 1");
			Assert.Equal(closedCastle | 1 << 9, progress.ProgressMask);
			game.Execute("click HiddenBackButton");
			game.Execute("click CityUIButton");
			game.Execute("wait 1");
			Assert.Equal("", game.Execute("click CityUIView(Clone)/closeButton"));
			game.Execute("wait 1");
			Assert.True(progress.IsStepComplete(TutorialStep.CLOSE_CITY_16));
			Assert.True(GameHost.Find("NewsButton").GetComponent<Button>().interactable);
		}

		[Fact]
		public void StepsOfALaterZoneShowTheirOwnIndicatorsAndAButtonShownAgainDispatchesOnce()
		{
			GameHost game = StartInWorld(dev: false);
			PauseZones();
			TutorialProgressData progress = Get<PlayerModel>().TutorialProgressData;
			// A quest unlock step of zone1, a zone opened after the tutorial started, shows its own ring once complete.
			TutorialStep step = (TutorialStep)6;
			Get<QuestTutorialDispatcher>().AddTutorialActionModel(new TutorialActionModel { TutorialActionType = TutorialActionType.QuestUnlocked, TutorialStep = step,
				Param1 = "zone1", Param2 = 1, WorldIndicator = new WorldIndicator { GameObjectName = "QuestNode1", Ring = true }, UIArrowIndicator = new UIArrowIndicator() });
			Get<PlayerModel>().InventoryModel.AddItem(Get<CatalogModel>().GetItemByID("zone1").Clone());
			game.Execute("wait 1");
			ZoneController zone1 = Get<WorldController>().GetZoneControllerByID("zone1");
			QuestNodeModel node = zone1.AllQuestNodeControllersInZone[0].QuestNodeModel;
			new PurchaseQuestCMD(node, node.AvailableQuestModels[0]).Execute();
			new UpdateQuestNodePrereqsCMD(zone1, node).Execute();
			game.Execute("wait 0.1");
			Assert.True(progress.IsStepComplete(step));
			Assert.True(Shown("TutorialWorldRing(Clone)") && !Shown("TutorialWorldArrow(Clone)"));

			// The world map button, its HUD hidden and shown again, dispatches its step once a press.
			int dispatched = 0;
			Get<ButtonTutorialDispatcher>().ShowTutorialBlock += model => dispatched++;
			progress.CompleteStep(TutorialStep.EQUIPED_CARD_IN_CASTLE_7);
			GameObject hud = GameObject.Find("HudUIView(Clone)");
			hud.SetActive(false);
			hud.SetActive(true);
			Run(game, "wait 0.1", "click HudUIView(Clone)/GoToWorldButton", "wait 0.1");
			Assert.Equal(1, dispatched);
		}

		[Fact]
		public void AchievementsReachSteamAndAreSyncedFromIt()
		{
			GameHost game = TestGame.Start(dev: false);
			game.Execute("wait 2");
			SteamUserStats.RequestCurrentStats();
			SteamUserStats.SetAchievement("GOT_RARE_ITEM");
			SteamUserStats.StoreStats();
			// A later start finds on Steam what the last one stored.
			game = Restart(false);
			PauseZones();
			var models = Get<GuildQuestAchievements.Dispatchers.PlayerInventoryAchievementDispatcher>().AchievementModels;
			Assert.True(models.Single(m => m.achievement == GuildQuestAchievements.GuildQuestAchievements.GOT_RARE_ITEM).completed);

			PlayerModel player = Get<PlayerModel>();
			player.PlayerLevelModel.AddExperience(23610);
			foreach (QuestNodeModel node in new[] { Node(0), Node(1) })
				new PurchaseQuestCMD(node, node.AvailableQuestModels[0]).Execute();
			game.Execute("wait 6");
			Assert.DoesNotContain(SteamClientStandIn.Achievements, a => a.Key != "GOT_RARE_ITEM" && a.Value);

			player.PlayerLevelModel.AddExperience(16000);
			QuestNodeModel boss = Node(2);
			new PurchaseQuestCMD(boss, boss.AvailableQuestModels[0]).Execute();
			player.InventoryModel.GoldCurrencyAmount = 5000;
			game.Execute("wait 6");
			Assert.Equal(10, player.PlayerLevelModel.Level + 1);
			foreach (string name in new[] { "LEVEL_REACHED_10", "ZONE_0_ALL_QUESTS_BUILT", "HAVE_GOLD" })
				Assert.True(SteamClientStandIn.Achievements[name], name);
		}

		[Fact]
		public void GameEventsArriveAsPlayerEventsWithTheirBody()
		{
			GameHost game = StartInWorld(dev: false);
			PauseZones();
			QuestNodeModel node = Node(0);
			new PurchaseQuestCMD(node, node.AvailableQuestModels[0]).Execute();
			new PurchaseQuestUpgradeCMD(node.CurrentQuestModel, 1).Execute();
			Get<PlayerModel>().PlayerLevelModel.AddExperience(39610);
			game.Execute("click HudUIView(Clone)/SaveButton");
			game.Execute("wait 4");
			PlayerEventRecord level = PlayFabServer.PlayerEvents.Single(e => e.EventName == "LevelEarned");
			Assert.Equal("10", level.Body["Level"].ToString());
			Assert.Equal("WebGL", level.Body["GameOriginSource"]);

			// Every card earned counts: the eleventh copy of a card makes ten duplicates.
			for (int i = 0; i < 11; i++)
				Get<PlayerModel>().InventoryModel.AddItem(Get<Inventory.CatalogModel>().GetItemByID("card_attack_common").Clone());
			game.Execute("wait 1");
			Assert.Contains(PlayFabServer.PlayerEvents, e => e.EventName == "DuplicateCards" && e.Body["CardCount"].ToString() == "10");

			game = Restart(false);
			PlayerEventRecord unlocked = PlayFabServer.PlayerEvents.Single(e => e.EventName == "QuestUnlocked");
			Assert.Equal("0", unlocked.Body["ZoneIndex"].ToString());
			Assert.Equal("1", unlocked.Body["NodeIndex"].ToString());
		}
	}
}
