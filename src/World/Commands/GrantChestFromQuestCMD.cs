/*
 * Grants a quest's loot chest. Execute builds a chest item ID from the quest node's zone and the
 * loot rarity, subscribes to InventoryService.ItemGranted and asks the service to grant that ID.
 * When the matching grant arrives, the handler unsubscribes, adds one cloned chest to the local
 * player inventory, plays the spawn animation if the node's view is loaded, sends an "EarnedChest"
 * analytics event and shows the HUD text for the rarity.
 */
using System;
using World.Zones.Quests;
using Net.Services.Inventory;
using DIFramework;
using Player;
using Inventory;
using Rarity;
using Inventory.Chests;
using UI.Hud;
using GuildQuestAnalytics;

namespace World.Commands 
{
    public class GrantChestFromQuestCMD 
    {
        private QuestNodeController questNodeController;

        private InventoryService inventoryService;
        private InventoryModel playerInventoryModel;
        private CatalogModel catalogModel;
        private AnalyticsController analyticsController;

        private RarityType chestRarityType;
        private string chestItemID;

        public GrantChestFromQuestCMD(QuestNodeController questNodeController)
        {
            this.questNodeController = questNodeController;

            inventoryService = AppContext.Container.GetRegisteredInstance<InventoryService>();
            playerInventoryModel = AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel;
            catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
            analyticsController = AppContext.Container.GetRegisteredInstance<AnalyticsController>();
        }

        public void Execute()
        {
            chestRarityType = questNodeController.QuestNodeModel.CurrentQuestModel.LootRarity;
            // Strips "zone" from the parent zone ID, so "zone3" becomes "3".
            string zoneIndex = questNodeController.QuestNodeModel.ParentZoneID.Replace("zone", string.Empty);

            // For zone "3" and a rarity whose enum value is 2, the ID is "chest_3_2".
            chestItemID = "chest_" + zoneIndex + "_" + (int)chestRarityType;

            // The handler is subscribed before the grant request, so it is already in place
            // whenever the service raises ItemGranted.
            inventoryService.ItemGranted += onItemGranted;
            inventoryService.GrantItem(chestItemID);
        }

        private void onItemGranted(string itemID, string itemInstanceID)
        {
            ChestItemModel chest = catalogModel.GetItemByID(chestItemID) as ChestItemModel;

            // Grants of other items are ignored, and so is every grant when the catalog has no
            // ChestItemModel for the ID. In both cases the handler stays subscribed.
            if (chest == null || itemID != chestItemID)
            {
                return;
            }

            // The handler unsubscribes only after the matching grant, so one command handles
            // exactly one chest.
            inventoryService.ItemGranted -= onItemGranted;

            //NOTE: we mimic the super amount of chests that the service might grant through an admin interface
            //here we will always add the itemID + only 1 chest.
            playerInventoryModel.AddItem(chest.Clone(), true);

            // The view is null when this zone's scene isn't loaded. The chest is still added to
            // the inventory, just without the animation.
            if (questNodeController.QuestNodeZoneView != null)
            {
                new SpawnChestViewAtQuestNodeCMD(questNodeController, chest).Execute();
            }

            AnalyticEvent analyticEvent = new AnalyticEvent("EarnedChest");
            // itemID equals chestItemID at this point because of the check above.
            analyticEvent.AddInformation("ChestName", itemID);
            analyticsController.SendMessage(analyticEvent);

            AppContext.Container.GetRegisteredInstance<HudUIController>().HudUIChestController.ShowChestEarnedText(chestRarityType);
       }
    }
}
