/*
 * Unlocks zone keys. When constructed, it registers the condition of every zone key the player
 * does not own. When a condition completes, it asks the inventory service to grant the key. The
 * service's grant event then records a ZoneUnlocked analytics event and adds a cloned key to the
 * player's inventory.
 */
using Inventory;
using System.Collections.Generic;
using Inventory.ZoneKeys;
using Net.Services.Inventory;
using DIFramework;
using Unlocks.ItemUnlockControllers;
using static World.WorldController;
using GuildQuestAnalytics;

namespace Unlocks.ItemUnlockControllers
{
    public class ZoneKeyUnlockController : ItemUnlockControllerBase
    {
        private CatalogModel catalogModel;
        private InventoryService inventoryService;
        private AnalyticsController analyticsController;

        public ZoneKeyUnlockController(UnlockCheckerBase[] unlockCheckers) : base(unlockCheckers)
        {
            catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
            inventoryService = AppContext.Instance.DependencyContainer.GetRegisteredInstance<InventoryService>();
            analyticsController = AppContext.Container.GetRegisteredInstance<AnalyticsController>();
            // Subscribed before registration, so any grant that follows also reaches the inventory
            // and analytics.
            inventoryService.ItemGranted += onZoneKeyGranted;

            registerUnownedZoneKeys();
        }

        private void registerUnownedZoneKeys()
        {
            List<ItemModel> itemModels = catalogModel.GetAllItemsOfType<ZoneKeyItemModel>();

            for (int i = 0; i < itemModels.Count; i++)
            {
                if (playerInventoryModel.GetItemByID(itemModels[i].ID) == null)
                {
                    registerItemWithUnlocker(itemModels[i]);
                }
            }
        }

        protected override void completeUnlock(UnlockCondition unlockCondition, ItemModel unlockedItem)
        {
            ZoneKeyItemModel zoneKeyItemModel = unlockedItem as ZoneKeyItemModel;

            if (zoneKeyItemModel != null)
            {
                // Only the grant request happens here. The inventory update happens when the
                // service raises ItemGranted.
                inventoryService.GrantItem(zoneKeyItemModel.ID);
            }
        }

        private void onZoneKeyGranted(string itemID, string instanceID)
        {
            ZoneKeyItemModel zoneKeyItemModel = catalogModel.GetItemByID(itemID) as ZoneKeyItemModel;

            // The event fires for every granted item. Anything that is not a zone key in the
            // catalog is ignored.
            if (zoneKeyItemModel == null)
            {
                return;
            }

            AnalyticEvent zoneUnlockedEvent = new AnalyticEvent("ZoneUnlocked");
            zoneUnlockedEvent.AddInformation("ZoneIndex", zoneKeyItemModel.ZoneIndex);
            analyticsController.SendMessage(zoneUnlockedEvent);

            // A clone is stored so the catalog model is not the object kept in the inventory.
            playerInventoryModel.AddItem(zoneKeyItemModel.Clone(), true);
        }
    }
}
