/*
 * Applies a completed store purchase to the player and then shows a summary of what was bought.
 * Execute credits bundle contents straight to gems, XP and gold, and adds other items to the
 * inventory. It then subtracts any gem price, saves when gold or XP changed, and spawns one mesh
 * per currency kind and per distinct item ID. Each spawn callback counts itself, and the summary
 * view is activated once that count matches the number of views requested.
 */
using Currency;
using Currency.Commands;
using Inventory;
using Inventory.Bundle;
using Inventory.Commands;
using PlayFab.ClientModels;
using Player;
using SaveGame;
using System.Collections.Generic;
using UnityEngine;
using DIFramework;

namespace UI.Store.Commands
{
    public class CompletePurchaseCMD
    {
        private const string STACKED_COUNT_SYMBOL = " x";

        private CatalogItem purchasedPlayfabCatalogItem;
        private PurchaseItemResult purchaseItemResult;
        private StoreUIView storeUIView;
        private CatalogModel catalogModel;
        private InventoryModel playerInventoryModel;
        private PlayerLevelModel playerLevelModel;
        private SaveGameController saveGameController;

        /// <summary>
        /// Running totals across all bundles in one purchase. They decide which currency views to
        /// spawn and supply the amounts those views show.
        /// </summary>
        private double totalGemsPurchased;
        private double totalXPBoostPurchased;
        private double totalGoldPurchased;
        /// <summary>
        /// numViewsToSpawn is the expected number of spawn callbacks, and numViewsSpawned counts
        /// the callbacks received.
        /// </summary>
        private int numViewsToSpawn;
        private int numViewsSpawned;

        public CompletePurchaseCMD(CatalogItem purchasedPlayfabCatalogItem, PurchaseItemResult purchaseItemResult, StoreUIView storeUIView)
        {
            this.purchasedPlayfabCatalogItem = purchasedPlayfabCatalogItem;
            this.purchaseItemResult = purchaseItemResult;
            this.storeUIView = storeUIView;
            catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
            this.playerInventoryModel = AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel;
            playerLevelModel = AppContext.Container.GetRegisteredInstance<PlayerModel>().PlayerLevelModel;
            saveGameController = AppContext.Container.GetRegisteredInstance<SaveGameController>();
        }

        public void Execute()
        {
            // Groups non-bundle items by catalog ID, so repeated entries produce one summary row
            // with their counts summed.
            Dictionary<string, ItemModel> purchasedItemIDToStackedModel = new Dictionary<string, ItemModel>();
            for (int i = 0; i < purchaseItemResult.Items.Count; ++i)
            {
                ItemModel catalogItem = catalogModel.GetItemByID(purchaseItemResult.Items[i].ItemId);

                if (catalogItem is BundleItemModel)
                {
                    BundleItemModel bundleItemModel = catalogItem as BundleItemModel;
                    this.playerInventoryModel.GemsCurrencyAmount += bundleItemModel.GemAmount;
                    this.totalGemsPurchased += bundleItemModel.GemAmount;

                    this.playerLevelModel.AddExperience(bundleItemModel.XpBoostAmount);
                    this.totalXPBoostPurchased += bundleItemModel.XpBoostAmount;

                    this.playerInventoryModel.GoldCurrencyAmount += bundleItemModel.GoldAmount;
                    this.totalGoldPurchased += bundleItemModel.GoldAmount;
                }
                else
                {
                    ItemModel itemModel = catalogItem.Clone();
                    // An item the player already owns takes its count from UsesIncrementedBy, and
                    // a new one takes RemainingUses; either falls back to 1 when absent.
                    if (playerInventoryModel.GetItemByID(itemModel.ID) != null)
                    {
                        itemModel.StackedCount = purchaseItemResult.Items[i].UsesIncrementedBy ?? 1;
                    }
                    else
                    {
                        itemModel.StackedCount = purchaseItemResult.Items[i].RemainingUses ?? 1;
                    }

                    this.playerInventoryModel.AddItem(itemModel, addStackedCount: true);
					if (purchasedItemIDToStackedModel.ContainsKey(catalogItem.ID))
					{
						// The first clone stored for an ID collects the counts of later entries,
						// so two entries of 3 and 2 give one row reading x5.
						purchasedItemIDToStackedModel[catalogItem.ID].StackedCount += itemModel.StackedCount;
					}
					else
					{
						purchasedItemIDToStackedModel.Add(catalogItem.ID, itemModel);
					}
                }
            }

            // Only a positive gem price is subtracted, cast to int; prices in other currencies are
            // not deducted here.
            if (purchasedPlayfabCatalogItem.VirtualCurrencyPrices.ContainsKey("GM") && purchasedPlayfabCatalogItem.VirtualCurrencyPrices["GM"] > 0)
            {
                playerInventoryModel.GemsCurrencyAmount -= (int)purchasedPlayfabCatalogItem.VirtualCurrencyPrices["GM"];
            }

            if (totalGoldPurchased > 0 || totalXPBoostPurchased > 0)
            {
                this.saveGameController.SaveGame();
            }

            showItemMeshesAndDialog(purchasedItemIDToStackedModel);
        }

        private void showItemMeshesAndDialog(Dictionary<string, ItemModel> purchasedItemIDToStackedModel)
        {
            // The total is computed before any spawn runs, so a callback that fires at once cannot
            // match an incomplete count too early. A bundle with gems and gold plus two distinct
            // items gives 4.
            numViewsToSpawn += totalGemsPurchased > 0 ? 1 : 0;
            numViewsToSpawn += totalXPBoostPurchased > 0 ? 1 : 0;
            numViewsToSpawn += totalGoldPurchased > 0 ? 1 : 0;
            numViewsToSpawn += purchasedItemIDToStackedModel.Count;

            if (totalGemsPurchased > 0)
            {
                new SpawnCurrencyViewCMD("GM", "StoreUIMeshes", onCurrencyMeshSpawned).Execute();
            }

            if (totalXPBoostPurchased > 0)
            {
                new SpawnCurrencyViewCMD("XP", "StoreUIMeshes", onCurrencyMeshSpawned).Execute();
            }

            if (totalGoldPurchased > 0)
            {
                new SpawnCurrencyViewCMD("GC", "StoreUIMeshes", onCurrencyMeshSpawned).Execute();
            }

            foreach (KeyValuePair<string, ItemModel> kvp in purchasedItemIDToStackedModel)
            {
                new SpawnItemViewFromTypeCMD(kvp.Value, "StoreUIMeshes", onItemMeshSpawned).Execute();
            }
        }

        private void onItemMeshSpawned(GameObject itemView, ItemModel itemModel)
        {
            // The header appends the stacked count to the name, so a count of 3 adds x3.
            string headerText = itemModel.Name + STACKED_COUNT_SYMBOL + itemModel.StackedCount;
            storeUIView.PurchaseSummaryView.AddItem(itemView, headerText, 0, itemModel.ItemType);
            numViewsSpawned++;
            checkAndShowSummaryView();
        }

        private void onCurrencyMeshSpawned(CurrencyView currencyView, string currencyCode)
        {
            string title = null;
            // Any code other than GM or XP is labelled Gold.
            double amount = 0f;
            if (currencyCode == "GM")
            {
                title = "Gems";
                amount = totalGemsPurchased;
            }
            else if (currencyCode == "XP")
            {
                title = "XP Boost";
                amount = totalXPBoostPurchased;
            }
            else
            {
                title = "Gold";
                amount = totalGoldPurchased;
            }

            // Currency rows pass their total amount and ItemType.None, while item rows pass 0 and
            // carry the count in the header instead.
            storeUIView.PurchaseSummaryView.AddItem(currencyView.gameObject, title, amount, Inventory.ItemType.None);
            numViewsSpawned++;
            checkAndShowSummaryView();
        }

        private void checkAndShowSummaryView()
        {
            // Every callback calls this, and only the last one to arrive activates the summary.
            if (numViewsSpawned != numViewsToSpawn)
            {
                return;
            }

            storeUIView.PurchaseSummaryView.gameObject.SetActive(true);
        }
    }
}
