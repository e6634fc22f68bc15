/*
 * Refreshes each item in an inventory with the data of the catalog item that has the same ID. It
 * marks any unlock condition as unlocked and removes items the catalog no longer has. The catalog
 * is fetched from the container when the command is built, so it must be registered first.
 */
using DIFramework;
using System.Collections.Generic;
using UnityEngine;

namespace Inventory.Commands
{
    public class UpdateInvItemDetailsFromCatalogCMD
    {
        private InventoryModel inventoryModel;
        private CatalogModel catalogModel;

        public UpdateInvItemDetailsFromCatalogCMD(InventoryModel inventoryModel)
        {
            this.inventoryModel = inventoryModel;
            this.catalogModel = AppContext.Instance.DependencyContainer.GetRegisteredInstance<CatalogModel>();
        }

        public void Execute()
        {
            // Removals are gathered and done after the loop, because removing inside the indexed
            // loop would shift later items down and skip one.
            List<ItemModel> itemsToRemove = new List<ItemModel>();
            for (int i = 0; i < inventoryModel.AllItems.Count; i++)
            {
                ItemModel invItem = inventoryModel.AllItems[i];
                ItemModel catalogItem = catalogModel.GetItemByID(invItem.ID);
                if (catalogItem == null)
                {
                    Debug.LogWarning("Catalog doesn't contain an item with ID: " + invItem.ID + ".  Has the item been removed from the catalog? Removing from player inventory and ignoring.");
                    itemsToRemove.Add(invItem);
                }
                else
                {
                    invItem.CopyMainDataFrom(catalogItem);
                    if (invItem.UnlockCondition != null)
                    {
                        invItem.UnlockCondition.IsUnlocked = true;
                    }
                }
            }

            for(int i = 0; i < itemsToRemove.Count; i++)
            {
                // Passing true removes the whole stack, and InventoryModel raises ItemRemoved for
                // each item removed.
                inventoryModel.RemoveItem(itemsToRemove[i], true);
            }
        }
    }
}
