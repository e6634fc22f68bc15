// Chest vault, card castle, slot unlocks and card buffs, driven through the host.
using System.Collections.Generic;
using System.Linq;
using ChestInventory;
using DarkTonic.MasterAudio;
using Host;
using Inventory;
using Inventory.BuffCards;
using Inventory.Buffs;
using Inventory.Guildians;
using PlayFab;
using PlayFab.ClientModels;
using Player;
using Tutorial;
using UI.Commands;
using World.Zones.Quests;
using UnityEngine;
using Xunit;
using AppContext = DIFramework.AppContext;

namespace Tests
{
	using static TestGame;

	public class VaultCastleTests
	{
		// Drags the N-th card of the collection list onto the first slot.
		static string DragCardToSlot(int card = 0)
		{
			return "drag FirstCardListEntryViewInstance(Clone)/BuffCardCollectionSpawnArea#" + card + " FirstCardSlotViewInstance(Clone)/CardSlotEquipArea";
		}

		// Signs in on a new account to which the server has given the items ("id", "id*uses" or
		// "slot=card" for a slot holding a card) before the game reads the inventory, then waits in the World.
		static GameHost Play(params string[] items)
		{
			GameHost game = TestGame.Start(dev: true);
			while (PlayFabServer.CurrentAccount == null)
				game.Execute("wait 0.05");
			foreach (string item in items)
			{
				string[] parts = item.Split('*', '=');
				CatalogItem entry = PlayFabServer.Title.Catalogs["main"].First(c => c.ItemId == parts[0]);
				var instance = new ItemInstance { ItemId = entry.ItemId, ItemInstanceId = "test" + PlayFabServer.Inventory.Count, ItemClass = entry.ItemClass, CatalogVersion = "main" };
				if (item.Contains('*'))
					instance.RemainingUses = int.Parse(parts[1]);
				if (item.Contains('='))
					instance.CustomData = new Dictionary<string, string> { { BuffCardSlotItemModel.ACTIVE_CARD_ID_KEY, parts[1] } };
				PlayFabServer.Inventory.Add(instance);
			}
			game.Execute("wait 15");
			return game;
		}

		static void OpenCastle(GameHost game)
		{
			Player.TutorialProgressData.CompleteStep(TutorialStep.OPEN_CHEST_5);
			Assert.Equal("", game.Execute("click CardCastleButton"));
			game.Execute("wait 2");
		}

		static string[] Collection()
		{
			return GameHost.Show().Split('\n').Where(l => l.Contains("CardNameText \"")).Select(l => l.Split('"')[1]).ToArray();
		}

		static T Owned<T>(string id) where T : ItemModel
		{
			return (T)Player.InventoryModel.GetItemByID(id);
		}

		static ItemInstance Server(string id)
		{
			return PlayFabServer.Inventory.FirstOrDefault(i => i.ItemId == id);
		}

		static string ActiveCard(string slotId)
		{
			return Server(slotId).CustomData[BuffCardSlotItemModel.ACTIVE_CARD_ID_KEY];
		}

		[Fact]
		public void VaultOpensOwnedChestsRevealsRewardsAndRemovesAChestTheServerNoLongerHas()
		{
			GameHost game = Play("chest_0_1*3", "card_attack_common", "chest_1_1");
			Player.TutorialProgressData.CompleteStep(TutorialStep.DEFEAT_BOSS_4);
			Assert.Equal("", game.Execute("click GoToVaultButton"));
			game.Execute("wait 2");
			string screen = GameHost.Show();
			Assert.Contains("NameText \"Common Chest\"", screen);
			Assert.Contains("CountText \"3\"", screen);

			InventoryModel inventory = Player.InventoryModel;
			double gold = inventory.GoldCurrencyAmount;
			int level = Player.PlayerLevelModel.Level;
			OpenChest(game, 0);
			Assert.Equal(2, Server("chest_0_1").RemainingUses);
			Assert.Equal(2, PlayFabServer.Inventory.Count(i => i.ItemId == "card_attack_common"));
			screen = GameHost.Show();
			Assert.Contains("Sharp Blades", screen);
			Assert.Contains("DuplicateGoldText \"100 Thousand", screen);
			Assert.Equal("", game.Execute("click DismissButton"));
			game.Execute("wait 1");
			Assert.Equal(gold + 100 * (1 + level) + 100000, inventory.GoldCurrencyAmount);
			Assert.Equal(2, inventory.GetItemByID("chest_0_1").StackedCount);
			Assert.Equal(2, inventory.GetItemByID("card_attack_common").StackedCount);

			// The second chest's gold and experience scale with the player level: 300 gold times 1 + 2 x level,
			// 20 experience times 1 + 1.5 x level.
			Player.PlayerLevelModel.SetLevel(1);
			gold = inventory.GoldCurrencyAmount;
			double experience = Player.PlayerLevelModel.ExperienceAmount;
			OpenChest(game, 1);
			Run(game, "click DismissButton", "wait 1");
			Assert.Equal(900, inventory.GoldCurrencyAmount - gold);
			Assert.Equal(50, Player.PlayerLevelModel.ExperienceAmount - experience);
			Assert.Null(inventory.GetItemByID("chest_1_1"));

			PlayFabServer.Inventory.Remove(Server("chest_0_1"));
			Assert.Equal("", game.Execute("click ChestInventoryView(Clone)/Button"));
			game.Execute("wait 2");
			Assert.Equal(1, inventory.GetItemByID("chest_0_1").StackedCount);
			Assert.Equal("", game.Execute("click CloseSceneButton"));
			game.Execute("wait 1");
			Assert.DoesNotContain("ChestInventorySceneView", GameHost.Show());
			Assert.False(AppContext.Container.HasRegisteredInstance<ChestInventorySceneController>());
			Assert.DoesNotContain("Zone", MasterAudio.MutedBuses);
		}

		[Fact]
		public void CastleFiltersTheCollectionByCategorySubTypeRarityEffectAndText()
		{
			GameHost game = Play("card_attack_common", "card_explore_uncommon", "card_node1_gold");
			OpenCastle(game);
			Assert.Equal(new[] { "Keen Eyes", "Sharp Blades" }, Collection());
			game.Execute("choose RarityTypeDropDown 2");
			Assert.Equal(new[] { "Keen Eyes" }, Collection());
			game.Execute("choose RarityTypeDropDown 0");
			game.Execute("choose BuffEffectTypeDropDown 1");
			Assert.Equal(new[] { "Sharp Blades" }, Collection());
			game.Execute("choose BuffEffectTypeDropDown 0");
			game.Execute("type SubStringInput FASTER");
			Assert.Equal(new[] { "Keen Eyes" }, Collection());
			game.Execute("type SubStringInput");

			game.Execute("toggle NodesCategory");
			game.Execute("wait 1");
			Assert.Contains("Title \"Nodes\"", GameHost.Show());
			Assert.Equal(new[] { "Node Bounty" }, Collection());
			game.Execute("choose BuffTargetSubTypeDropDown 2");
			Assert.Empty(Collection());
			game.Execute("choose BuffTargetSubTypeDropDown 1");
			Assert.Equal(new[] { "Node Bounty" }, Collection());
			game.Execute("choose BuffTargetSubTypeDropDown 2");
			game.Execute("toggle GuildiansCategory");
			game.Execute("toggle GuildiansCategory");
			game.Execute("wait 1");
			Assert.Equal(new[] { "Keen Eyes", "Sharp Blades" }, Collection());
		}

		[Fact]
		public void CastleFiltersTwoOwnedCardsOfOneName()
		{
			GameHost game = Play("card_attack_common", "card_explore_uncommon", "card_node1_gold");
			Owned<BuffCardItemModel>("card_explore_uncommon").Name = "Sharp Blades";
			OpenCastle(game);
			Assert.Equal(new[] { "Sharp Blades", "Sharp Blades" }, Collection());
		}

		[Fact]
		public void CastleOpensOnACatalogWithoutSlotGroups()
		{
			GameHost game = TestGame.Start(dev: true);
			PlayFabServer.Title.Catalogs["main"].RemoveAll(c => c.ItemClass == "CardSlotGroup");
			game.Execute("wait 15");
			OpenCastle(game);
			Assert.True(AppContext.Container.HasRegisteredInstance<QuadaZa.CardCastleSceneController>());
			Assert.Contains("Title \"Guildians\"", GameHost.Show());
		}

		[Fact]
		public void CastleEquipsADraggedCardOnTheServerAndTheNextSignInEquipsItAgain()
		{
			GameHost game = Play("card_attack_common", "card_explore_uncommon");
			OpenCastle(game);
			Assert.Equal("", game.Execute(DragCardToSlot(1)));
			game.Execute("wait 1");
			var slot = Owned<BuffCardSlotItemModel>("slot_guildian_0");
			Assert.Equal("card_attack_common", slot.CardItemModel?.ID);
			Assert.True(slot.CardItemModel.BuffModel.IsEquipped);
			Assert.Equal("card_attack_common", ActiveCard("slot_guildian_0"));
			game.Execute("toggle HideEquippedCardsToggle");
			Assert.Equal(new[] { "Keen Eyes" }, Collection());
			Assert.Equal("", game.Execute("click CardCastleSceneView/CloseButton"));
			game.Execute("wait 1");
			Assert.DoesNotContain("CardCastleSceneView", GameHost.Show());
			Assert.DoesNotContain("Zone", MasterAudio.MutedBuses);

			game = Restart(true);
			slot = Owned<BuffCardSlotItemModel>("slot_guildian_0");
			BuffCardItemModel card = slot.CardItemModel;
			Assert.Equal("card_attack_common", card?.ID);
			Assert.True(card.BuffModel.IsEquipped);
			OpenCastle(game);
			Assert.Contains("HideEquippedCardsToggle [toggle on]", GameHost.Show());
			Assert.Equal("", game.Execute("click EjectCardButton"));
			game.Execute("wait 1");
			Assert.Null(slot.CardItemModel);
			Assert.False(card.BuffModel.IsEquipped);
			Assert.Equal("-1", ActiveCard("slot_guildian_0"));
			Assert.Equal(new[] { "Keen Eyes", "Sharp Blades" }, Collection());

			// The ejected card leaves the pointer: the next card dragged in takes the slot, and Close leaves no card behind.
			Run(game, DragCardToSlot(), "wait 1");
			Assert.Equal("card_explore_uncommon", slot.CardItemModel?.ID);
			Assert.Equal("card_explore_uncommon", ActiveCard("slot_guildian_0"));
			Run(game, "click CardCastleSceneView/CloseButton", "wait 1");
			Assert.Empty(Object.FindObjectsOfType<ItemCardView>());
		}

		[Fact]
		public void SlotsAcceptTheirTargetTypeAndSubTypeOnlyAndLockedSlotsRefuse()
		{
			GameHost game = Play("card_attack_common", "card_gold_rare", "card_node1_gold");
			OpenCastle(game);
			game.Execute("toggle QuestsCategory");
			game.Execute("wait 1");
			Assert.Equal("", game.Execute(DragCardToSlot()));
			game.Execute("wait 1");
			Assert.Null(Owned<ItemModel>("slot_quest_0"));
			Assert.Null(Server("slot_quest_0"));

			var slot = Owned<BuffCardSlotItemModel>("slot_guildian_0");
			slot.CardItemModel = Owned<BuffCardItemModel>("card_gold_rare");
			Assert.Null(slot.CardItemModel);
			var nodeSlot = (BuffCardSlotItemModel)AppContext.Container.GetRegisteredInstance<CatalogModel>().GetItemByID("slot_node_1").Clone();
			var nodeCard = Owned<BuffCardItemModel>("card_node1_gold");
			Assert.Throws<System.Exception>(() => nodeSlot.CardItemModel = nodeCard);
			nodeSlot.UnlockCondition = null;
			nodeSlot.CardItemModel = nodeCard;
			Assert.Same(nodeCard, nodeSlot.CardItemModel);
			var otherNodeCard = (BuffCardItemModel)nodeCard.Clone();
			otherNodeCard.BuffModel = BuffModel.FromRaw("{\"BuffTargetType\":\"3\",\"BuffTargetSubType\":\"2\"}");
			nodeSlot.CardItemModel = otherNodeCard;
			Assert.Same(nodeCard, nodeSlot.CardItemModel);
		}

		[Fact]
		public void SlotGroupsAndSlotsUnlockByPlayerLevelAndQuestNodeLevelThroughGrantItems()
		{
			GameHost game = Play();
			Assert.NotNull(Server("slotgroup_zone0"));
			Assert.NotNull(Owned<BuffCardSlotItemModel>("slot_guildian_0"));
			Assert.NotNull(Owned<BuffCardSlotGroupItemModel>("slotgroup_quests_zone0"));
			Assert.Null(Server("slot_quest_0"));
			Player.PlayerLevelModel.SetLevel(2);
			game.Execute("wait 3");
			Assert.NotNull(Server("slot_quest_0"));
			Assert.NotNull(Owned<BuffCardSlotItemModel>("slot_quest_0"));

			QuestNodeModel node = Node(1);
			new PurchaseQuestCMD(node, node.AvailableQuestModels[0]).Execute();
			new PurchaseQuestUpgradeCMD(node.CurrentQuestModel, 1).Execute();
			game.Execute("wait 3");
			Assert.NotNull(Owned<BuffCardSlotGroupItemModel>("slotgroup_nodes_zone0"));
			Assert.Null(Server("slot_node_1"));
			new PurchaseQuestUpgradeCMD(node.CurrentQuestModel, 1).Execute();
			game.Execute("wait 3");
			Assert.NotNull(Server("slot_node_1"));
			Assert.NotNull(Owned<BuffCardSlotItemModel>("slot_node_1"));
		}

		[Fact]
		public void EquippedCardsBuffGuildianStatsAndTheRewardsOfTheirQuestTypeAndNode()
		{
			Play("slotgroup_zone0", "slot_guildian_0=card_attack_common", "card_attack_common", "slotgroup_quests_zone0",
				"slot_quest_0=card_gold_rare", "card_gold_rare", "slotgroup_nodes_zone0", "slot_node_1=card_node1_gold", "card_node1_gold");
			BuffQueryResult attack = Owned<GuildianItemModel>("guildian_explorer").AttackBuffQueryResult;
			Assert.Equal(attack.BaseAmount + 2, attack.BaseAndBuffsTotal);

			// Node 0 holds an explore quest, node 1 a battle quest: the battle card doubles only node 1's gold,
			// to which the node 1 card adds 10.
			QuestNodeModel explore = Node(0), battle = Node(1);
			new PurchaseQuestCMD(explore, explore.AvailableQuestModels[0]).Execute();
			new PurchaseQuestCMD(battle, battle.AvailableQuestModels[0]).Execute();
			Assert.Equal(explore.CurrentQuestModel.CurrencyOutput, Zone0.AllQuestNodeControllersInZone[0].GoldBuffsQueryResult.BaseAndBuffsTotal);
			Assert.Equal((battle.CurrentQuestModel.CurrencyOutput + 10) * 2, Zone0.AllQuestNodeControllersInZone[1].GoldBuffsQueryResult.BaseAndBuffsTotal);
		}
	}
}
