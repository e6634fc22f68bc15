/*
 * Fills one store entry from a catalog item in a chosen currency. Non-bundle items get a spawned
 * mesh, and their price is set in the spawn callback. Bundles get a preview sprite from Resources,
 * a price and an optional value description; starter bundles also get a countdown, or the entry is
 * hidden once their time runs out. The catalog item's price table must contain currencyCode, since
 * both paths read it by key.
 */
using PlayFab.ClientModels;
using Inventory;
using DIFramework;
using Inventory.Bundle;
using Inventory.Commands;
using UnityEngine;
using Player;

namespace UI.Store.Commands
{
    public class SetupPurchasableItemViewCMD
    {
        private CatalogItem storeItem;
        private PurchasableItemView purchaseableItemView;
        private string currencyCode;
        private string currencyGlyph;
        private CatalogModel catalogModel;
        private PlayerModel playerModel;
        private int currencyAmount;

        public SetupPurchasableItemViewCMD(CatalogItem storeItem, PurchasableItemView purchaseableItemView, string currencyCode, string currencyGlyph)
        {
            this.storeItem = storeItem;
            this.purchaseableItemView = purchaseableItemView;
            this.currencyCode = currencyCode;
            this.currencyGlyph = currencyGlyph;
            catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
            playerModel = AppContext.Container.GetRegisteredInstance<PlayerModel>();
        }

        public void Execute()
        {
            ItemModel catalogItem = catalogModel.GetItemByID(storeItem.ItemId);
            BundleItemModel bundleItemModel = catalogItem as BundleItemModel;
            if (bundleItemModel == null)
            {
                spawnItemView(catalogItem);
            }
            else
            {
                // For RM the stored price is divided by 100 and not left-justified, so 499 shows
                // as 4.99.
                float virtualCurrencyPrice = (float)storeItem.VirtualCurrencyPrices[currencyCode];
                bool leftJustifyPrice = true;
                if (currencyCode == "RM")
                {
                    virtualCurrencyPrice /= 100f;
                    leftJustifyPrice = false;
                }

                Sprite sprite = null;
                // A missing ImageID logs a warning and passes a null sprite to the view instead of
                // stopping.
                if (string.IsNullOrEmpty(bundleItemModel.ImageID))
                {
                    Debug.LogWarning("Purchasable item bundle is missing ImageID.");
                }
                else
                {
                    sprite = Resources.Load<Sprite>("Store/PurchasePreview/" + bundleItemModel.ImageID);
                }

                purchaseableItemView.SetSpriteView(sprite, bundleItemModel.Name, virtualCurrencyPrice,leftJustifyPrice, this.currencyGlyph, currencyCode);
                if (!string.IsNullOrEmpty(bundleItemModel.ValueDescription))
                {
                    purchaseableItemView.SetValueDescription(bundleItemModel.ValueDescription);
                }

                if (bundleItemModel.IsStarterBundle)
                {
                    // A starter bundle with no time left hides the whole entry instead of showing
                    // a zero timer.
                    if (playerModel.StarterBundleTimeRemaining > 0)
                    {
                        purchaseableItemView.TimerTextView.gameObject.SetActive(true);
                        purchaseableItemView.TimerTextView.SetTimeRemaining(playerModel.StarterBundleTimeRemaining);
                    }
                    else
                    {
                        purchaseableItemView.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// The mesh arrives through onItemMeshSpawned, so the item view's price and name are set
        /// only once spawning calls back.
        /// </summary>
        private void spawnItemView(ItemModel itemModel)
        {
            new SpawnItemViewFromTypeCMD(itemModel, "StoreUIMeshes", onItemMeshSpawned).Execute();
        }

        private void onItemMeshSpawned(GameObject itemMeshGO, ItemModel itemModel)
        {
			// Mesh entries always pass the raw price left-justified, without the RM division used
			// for bundles.
			purchaseableItemView.SetMeshView(itemMeshGO, itemModel.Name, (float)storeItem.VirtualCurrencyPrices[currencyCode], true, this.currencyGlyph, currencyCode, itemModel.ItemType);
        }
    }
}
