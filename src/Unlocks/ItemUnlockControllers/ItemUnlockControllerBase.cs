/*
 * Shared base for controllers that grant items when their unlock conditions are met. It indexes
 * its checkers by unlock type and listens to each one. Subclasses register items, and the base
 * hands each completed condition back to completeUnlock with its item. An item is skipped if it is
 * already in the player's inventory.
 */
using Inventory;
using Player;
using System.Collections.Generic;
using Unlocks.Quests;
using DIFramework;

namespace Unlocks.ItemUnlockControllers
{
    public abstract class ItemUnlockControllerBase
    {
        protected abstract void completeUnlock(UnlockCondition unlockCondition, ItemModel unlockedItem);

        protected InventoryModel playerInventoryModel;
        /// <summary>
        /// Maps each registered condition to the item it unlocks. An entry is removed as soon as
        /// its condition completes.
        /// </summary>
        protected Dictionary<UnlockCondition, ItemModel> unlockConditionToItemModels = new Dictionary<UnlockCondition, ItemModel>();
        protected Dictionary<UnlockType, UnlockCheckerBase> unlockTypeToUnlockChecker = new Dictionary<UnlockType, UnlockCheckerBase>();

        public ItemUnlockControllerBase(UnlockCheckerBase[] unlockCheckers)
        {
            playerInventoryModel = AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel;

            for (int i = 0; i < unlockCheckers.Length; i++)
            {
                registerUnlockChecker(unlockCheckers[i]);
            }
        }

        private void registerUnlockChecker(UnlockCheckerBase unlockChecker)
        {
            // Only one checker per unlock type is allowed. A second checker of the same type
            // throws.
            if (unlockTypeToUnlockChecker.ContainsKey(unlockChecker.UnlockType))
            {
                throw new System.Exception("UnlockChecker for type: " + unlockChecker.UnlockType + " already registered.");
            }

            unlockTypeToUnlockChecker.Add(unlockChecker.UnlockType, unlockChecker);
            unlockChecker.UnlocksCompleted += onUnlocksCompleted;
        }

        protected void registerItemWithUnlocker(ItemModel itemModel)
        {
            // Items without a condition are never tracked. Items whose type has no matching
            // checker are logged and skipped.
            if(itemModel.UnlockCondition == null)
            {
                return;
            }

            if (!unlockTypeToUnlockChecker.ContainsKey(itemModel.UnlockCondition.UnlockType))
            {
                UnityEngine.Debug.LogWarning("Unhandled UnlockCondition: " + itemModel.UnlockCondition.UnlockType + " for itemID: " + itemModel.ID + ". Ignoring.");
                return;
            }

            unlockTypeToUnlockChecker[itemModel.UnlockCondition.UnlockType].RegisterUnlockCondition(itemModel.UnlockCondition);
            // The checker throws on a duplicate condition before the map is touched, so the map
            // never gets a second entry for a condition.
            unlockConditionToItemModels.Add(itemModel.UnlockCondition, itemModel);
        }

        private void onUnlocksCompleted(List<UnlockCondition> completedUnlocks)
        {
            for(int i = 0; i < completedUnlocks.Count; i++)
            {
                UnlockCondition unlockCondition = completedUnlocks[i];

                ItemModel itemModel = unlockConditionToItemModels[unlockCondition];
                // The entry is removed before the ownership check, so an item that is already
                // owned is dropped for good rather than retried.
                unlockConditionToItemModels.Remove(unlockCondition);
                if(playerInventoryModel.GetItemByID(itemModel.ID) != null)
                {
                    continue;
                }

                completeUnlock(unlockCondition, itemModel);
            }
        }

    }
}
