/*
 * Copies catalog data into each model in a given list by matching IDs. Unlike the inventory
 * version, it removes nothing and touches no unlock condition.
 */
using DIFramework;
using System.Collections.Generic;
using UnityEngine;

namespace Inventory.Commands
{
    public class UpdateItemsFromCatalogCMD
    {
        private List<ItemModel> itemModels;
        private CatalogModel catalogModel;

        public UpdateItemsFromCatalogCMD(List<ItemModel> itemModels)
        {
            this.itemModels = itemModels;
            this.catalogModel = AppContext.Instance.DependencyContainer.GetRegisteredInstance<CatalogModel>();
        }

        public void Execute()
        {
            for (int i = 0; i < itemModels.Count; i++)
            {
                ItemModel itemModel = itemModels[i];
                ItemModel catalogItem = catalogModel.GetItemByID(itemModel.ID);
                if (catalogItem == null)
                {
                    // A missing catalog entry is only logged, and the item keeps its current data.
                    Debug.LogWarning("Catalog doesn't contain an item with ID: " + itemModel.ID + ".  Has the item been removed from the catalog?");
                }
                else
                {
                    itemModel.CopyMainDataFrom(catalogItem);
                }
            }
        }
    }
}
