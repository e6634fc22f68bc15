/*
 * Unlocks buff card slot groups and the slots inside them. When constructed, it registers the
 * unlock condition of every group the player does not own, plus every unowned slot inside groups
 * the player does own. It then forces every checker to evaluate at once. When a group unlocks, it
 * is granted and its own slots are registered in turn. The inventory service's grant event then
 * adds a copy of any granted slot or group to the player's inventory.
 */
using Inventory;
using Inventory.BuffCards;
using System.Collections.Generic;
using Unlocks.ItemUnlockControllers;
using UnityEngine;
using Net.Services.Inventory;
using DIFramework;
using Player;
using static World.WorldController;

namespace Unlocks.ItemUnlockControllers
{
    public class BuffCardSlotsUnlockController : ItemUnlockControllerBase
    {
        private CatalogModel catalogModel;
        private InventoryModel playerInventorymodel;
        private InventoryService inventoryService;

        public BuffCardSlotsUnlockController(UnlockCheckerBase[] unlockCheckers) : base(unlockCheckers)
        {
            catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
            playerInventorymodel = AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel;
            inventoryService = AppContext.Instance.DependencyContainer.GetRegisteredInstance<InventoryService>();
            // Subscribed before registration, so grants caused by the initial forced check below
            // are also recorded in the inventory.
            inventoryService.ItemGranted += onSlotOrSlotGroupGranted;

            registerUnownedSlotsAndGroups();
        }

        private void registerUnownedSlotsAndGroups()
        {
            List<ItemModel> itemModels = catalogModel.GetAllItemsOfType<BuffCardSlotGroupItemModel>();

            // A null catalog list simply gives no iterations.
            for (int i = 0; itemModels != null && i < itemModels.Count; i++)
            {
                // An owned group is not registered. Only its missing slots are, so the unlock for
                // a slot comes after the unlock for its group.
                if (playerInventorymodel.GetItemByID(itemModels[i].ID) == null)
                {
                    registerItemWithUnlocker(itemModels[i]);
                }
                else
                {
                    registerUnownedSlotsInOwnedGroup(itemModels[i] as BuffCardSlotGroupItemModel);
                }
            }


            // Conditions that are already met when the game starts unlock here rather than waiting
            // for the next level change.
            forceUnlockChecksOnAll();
        }

        private void registerUnownedSlotsInOwnedGroup(BuffCardSlotGroupItemModel ownedSlotGroupItemModel)
        {
            for(int i = 0; i < ownedSlotGroupItemModel.CardSlotIDs.Length; i++)
            {
                if(playerInventorymodel.GetItemByID(ownedSlotGroupItemModel.CardSlotIDs[i]) == null)
                {
                    // The slot is looked up in the catalog so its unlock condition can be
                    // registered.
                    registerItemWithUnlocker(catalogModel.GetItemByID(ownedSlotGroupItemModel.CardSlotIDs[i]));
                }
            }
        }

        protected override void completeUnlock(UnlockCondition unlockCondition, ItemModel unlockedItem)
        {
            BuffCardSlotGroupItemModel buffCardSlotGroupItemModel = unlockedItem as BuffCardSlotGroupItemModel;

            if(buffCardSlotGroupItemModel != null)
            {
                inventoryService.GrantItem(buffCardSlotGroupItemModel.ID);
                // After the grant, the group counts as owned, so its missing slots now become
                // eligible for registration.
                registerUnownedSlotsInOwnedGroup(buffCardSlotGroupItemModel);
            }
            else
            {
                BuffCardSlotItemModel buffCardSlotItemModel = unlockedItem as BuffCardSlotItemModel;
                if(buffCardSlotItemModel != null)
                {
                    inventoryService.GrantItem(buffCardSlotItemModel.ID);
                }
            }

            // Newly registered slots whose conditions are already satisfied unlock at once. This
            // can recurse through the checkers, but it ends because each completed condition is
            // unregistered before it is dispatched.
            forceUnlockChecksOnAll();
        }

        private void forceUnlockChecksOnAll()
        {
            foreach(KeyValuePair<UnlockType, UnlockCheckerBase> keyValuePair in unlockTypeToUnlockChecker)
            {
                keyValuePair.Value.ForceUnlocksCheck();
            }
        }

        /// <summary>
        /// Receives every item granted by the service. Items that are neither slots nor groups fall
        /// through both casts and are ignored.
        /// </summary>
        private void onSlotOrSlotGroupGranted(string itemID, string instanceID)
        {
            ItemModel itemModel = catalogModel.GetItemByID(itemID);

            // Prevents a second inventory entry for an item the player already holds.
            if (playerInventorymodel.GetItemByID(itemID) != null)
            {
                return;
            }

            BuffCardSlotGroupItemModel buffCardSlotGroupItemModel = itemModel as BuffCardSlotGroupItemModel;

            if (buffCardSlotGroupItemModel != null)
            {
                // A new model copies the catalog entry's main data and takes the instance ID from
                // the grant, so the catalog object is not added directly.
                BuffCardSlotGroupItemModel newBuffCardtGroupItemModel = new BuffCardSlotGroupItemModel();
                newBuffCardtGroupItemModel.CopyMainDataFrom(buffCardSlotGroupItemModel);
                newBuffCardtGroupItemModel.InstanceID = instanceID;

                playerInventorymodel.AddItem(newBuffCardtGroupItemModel, true);
            }
            else
            {
                BuffCardSlotItemModel buffCardSlotItemModel = itemModel as BuffCardSlotItemModel;
                if (buffCardSlotItemModel != null)
                {
                    BuffCardSlotItemModel newBuffCardSlotItemModel = new BuffCardSlotItemModel();
                    newBuffCardSlotItemModel.CopyMainDataFrom(buffCardSlotItemModel);
                    newBuffCardSlotItemModel.InstanceID = instanceID;

                    playerInventorymodel.AddItem(newBuffCardSlotItemModel, true);
                }
            }

        }
    }
}
