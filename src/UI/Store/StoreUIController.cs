/*
 * Runs the store screen. ShowView requests the catalog behind a loading dialog; onStoreReceived
 * builds a bundle (RM) or gem (GM) entry per item and selects the first visible one; clicking an
 * entry refreshes the confirm dialog. Buy Now disables the buttons and calls platform.Purchase. On
 * success it runs CompletePurchaseCMD, hides a bought starter bundle and reselects; failure,
 * cancel and load errors all go through showError. exitStoreAfterError is true only while the
 * catalog loads, so closing that error leaves the store.
 */
using DIFramework;
using Inventory;
using Inventory.Bundle;
using PlayFab;
using PlayFab.ClientModels;
using Platforms;
using Player.Commands;
using System;
using System.Collections.Generic;
using UI.Store;
using UI.Store.Commands;
using UnityEngine;

namespace UI.Store
{
    public class StoreUIController : IUIController
    {
        private const string LOADING_INV_MESSAGE = "Getting Inventory...";
        private const string PERFORMING_PURCH_MESSAGE = "Performing Purchase...";

        private StoreUIView storeUIView;
        private CatalogModel catalogModel;
        private InventoryModel playerInventoryModel;
        private Platform platform;

        private List<CatalogItem> storeItems;
        /// <summary>
        /// Filled in onStoreReceived and cleared in HideView; the entries themselves are destroyed
        /// by StoreUIView.OnDisable.
        /// </summary>
        private Dictionary<CatalogItem, PurchasableItemView> catalogItemToView = new Dictionary<CatalogItem, PurchasableItemView>();
        private PurchasableItemView currentItemView;
        private CatalogItem selectedPurchase;
        /// <summary>
        /// True from ShowView until the catalog arrives, so only load failures close the whole
        /// store.
        /// </summary>
        private bool exitStoreAfterError;

        public event Action<IUIController, bool> RequestFocus;
        public event Action<IUIController> ViewHidden;
        public event Action<IUIController> ViewShown;

        public bool IsViewVisible
        {
            get { return storeUIView.gameObject.activeSelf; }
        }
        public UIViewType UIViewType
        {
            get { return UI.UIViewType.Store; }
        }

        public StoreUIController(StoreUIView storeUIView)
        {
            this.storeUIView = storeUIView;
            this.catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
            this.playerInventoryModel = AppContext.Container.GetRegisteredInstance<Player.PlayerModel>().InventoryModel;
            this.playerInventoryModel.GemsCurrencyAmountUpdated += onGemsAmountUpdated;
            // Called once directly so the gem count shows before any update event fires.
            onGemsAmountUpdated(playerInventoryModel.GemsCurrencyAmount);
            this.platform = AppContext.Container.GetRegisteredInstance<Platform>();

            storeUIView.CloseButton.onClick.AddListener(HideView);
            storeUIView.ConfirmPurchaseDialogView.BuyNowButton.onClick.AddListener(onBuyNowClicked);
            storeUIView.PurchaseSummaryView.CloseButton.onClick.AddListener(onPurchaseSummaryClosed);
        }

        private void onPurchaseSummaryClosed()
        {
            storeUIView.PurchaseSummaryView.gameObject.SetActive(false);
            storeUIView.SetPurchaseItemsUIVisibility(true);
        }

        private void onGemsAmountUpdated(int gemAmount)
        {
            storeUIView.GemsCountText.text = gemAmount.ToString();
        }

        public void HideView()
        {
            storeUIView.gameObject.SetActive(false);
            // Cleared because the entries are destroyed when the view is disabled, and a later
            // ShowView rebuilds them.
            catalogItemToView.Clear();
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            if (ViewHidden != null)
            {
                ViewHidden(this);
            }
        }

        public void ShowView()
        {
            Resources.UnloadUnusedAssets();
            System.GC.Collect();

            storeUIView.SetPurchaseItemsUIVisibility(false);
            storeUIView.StatusDialog.ShowMessage(LOADING_INV_MESSAGE);
            storeUIView.gameObject.SetActive(true);
            // During loading, the cancel button shows the error, which then exits the store;
            // onStoreReceived removes this listener again.
            storeUIView.StatusDialog.CancelButton.onClick.AddListener(showError);
            exitStoreAfterError = true;

            platform.GetStore(null, onStoreReceived, onStoreFailed);

            if (ViewShown != null)
            {
                ViewShown(this);
            }
        }

        private void SetAllButtonsInteractable(bool interactable)
        {
            storeUIView.CloseButton.interactable = interactable;
            storeUIView.ConfirmPurchaseDialogView.BuyNowButton.interactable = interactable;
            storeUIView.ConfirmPurchaseDialogView.BuyGemsButton.interactable = interactable;

            // Includes hidden entries such as a bought starter bundle, so their interactable state
            // is kept in step as well.
            foreach (CatalogItem catalogItem in catalogItemToView.Keys)
            {
                catalogItemToView[catalogItem].Button.interactable = interactable;
            }
        }

        private void onStoreReceived(List<CatalogItem> storeItems)
        {
            exitStoreAfterError = false;
            storeUIView.StatusDialog.CancelButton.onClick.RemoveListener(showError);
            this.storeItems = storeItems;
            storeUIView.SetPurchaseItemsUIVisibility(true);
            storeUIView.StatusDialog.Close();

            for (int i = 0; i < storeItems.Count; i++)
            {
                PurchasableItemView purchableItemView = null;

                // RM is checked first, so an item with positive RM and GM prices becomes a bundle
                // entry. For example, RM 0 with GM 200 becomes a gem entry. An item with neither
                // price positive throws and leaves the entries added so far.
                if (storeItems[i].VirtualCurrencyPrices.ContainsKey("RM") && storeItems[i].VirtualCurrencyPrices["RM"] > 0)
                {
                    purchableItemView = storeUIView.AddBundlePurchaseItem();
                    new SetupPurchasableItemViewCMD(storeItems[i], purchableItemView, "RM", "<sprite name=BundleCurrency>").Execute();
                }
                else if (storeItems[i].VirtualCurrencyPrices.ContainsKey("GM") && storeItems[i].VirtualCurrencyPrices["GM"] > 0)
                {
                    purchableItemView = storeUIView.AddGemPurchaseItem();
                    new SetupPurchasableItemViewCMD(storeItems[i], purchableItemView, "GM", "<sprite name=GemsCurrency>").Execute();
                }
                else
                {
                    throw new System.Exception("Store item doesn't have a valid currency value.");
                }

                purchableItemView.Clicked += onPurchaseItemClicked;
                // ShowPurchaseConfirmDialogCMD later reads the description and GM price from this
                // assignment.
                purchableItemView.PlayfabCatalogItem = storeItems[i];
                // Dictionary.Add throws if the same CatalogItem instance appears twice.
                catalogItemToView.Add(storeItems[i], purchableItemView);
            }

            selectFirstAvailablePurchase();
        }

        private void selectFirstAvailablePurchase()
        {
            // Walks storeItems instead of the dictionary so "first" follows catalog order. Hidden
            // entries are skipped; if every entry is hidden, the selection stays as it was.
            for (int i = 0; i < storeItems.Count; i++)
            {
                if (catalogItemToView[storeItems[i]].gameObject.activeSelf)
                {
                    onPurchaseItemClicked(catalogItemToView[storeItems[i]]);
                    return;
                }
            }
        }

        private void onStoreFailed(PlayFabError obj = null)
        {
            showError();
        }

        private void onPurchaseItemClicked(PurchasableItemView purchasableItemView)
        {
            if (currentItemView != null)
            {
                currentItemView.SelectedImage.gameObject.SetActive(false);
            }

            currentItemView = purchasableItemView;
            currentItemView.SelectedImage.gameObject.SetActive(true);
            new ShowPurchaseConfirmDialogCMD(purchasableItemView, storeUIView.ConfirmPurchaseDialogView).Execute();
        }

        private void onBuyNowClicked()
        {
            SetAllButtonsInteractable(false);

            storeUIView.SetPurchaseItemsUIVisibility(false);
            // Stored so the success callback knows which catalog item was bought.
            selectedPurchase = currentItemView.PlayfabCatalogItem;
            storeUIView.StatusDialog.ShowMessage(PERFORMING_PURCH_MESSAGE);
            // During a purchase, cancel routes to showError; success removes this listener, and
            // showError removes all of them.
            storeUIView.StatusDialog.CancelButton.onClick.AddListener(onPurchaseCancelled);
            platform.Purchase(selectedPurchase, currentItemView.CurrencyCode, null, onPurchassSuccess, onPurchaseError);
        }

        private void onPurchassSuccess(PurchaseItemResult purchaseItemResult)
        {
            storeUIView.StatusDialog.Close();
            storeUIView.StatusDialog.CancelButton.onClick.RemoveListener(onPurchaseCancelled);
            new CompletePurchaseCMD(selectedPurchase, purchaseItemResult, storeUIView).Execute();
            SetAllButtonsInteractable(true);

            // The as cast yields null for items that are not bundles, which skips the starter
            // check.
            BundleItemModel bundleItem = catalogModel.GetItemByID(selectedPurchase.ItemId) as BundleItemModel;
            if (bundleItem != null && bundleItem.IsStarterBundle)
            {
                // Can only buy one starter bundle - get rid of it
                currentItemView.gameObject.SetActive(false);
                new UpdateStarterBundleExpiryCMD(onStarterExpiryUpdated, true).Execute();
            }

            selectFirstAvailablePurchase();
        }

        private void onStarterExpiryUpdated()
        {
            Debug.Log("Starter bundle expiry updated.");
        }

        private void onPurchaseCancelled()
        {
            showError();
        }

        private void onPurchaseError(PlayFabError playFabError)
        {
            showError();
        }

        private void showError()
        {
            storeUIView.StatusDialog.Close();
            // RemoveAllListeners clears both the loading and the purchase cancel handlers,
            // whichever is attached.
            storeUIView.StatusDialog.CancelButton.onClick.RemoveAllListeners();
            SetAllButtonsInteractable(true);
            storeUIView.ErrorDialog.gameObject.SetActive(true);
            // A listener is added on each error; onErrorClosed removes them all, so only one is
            // live per shown error.
            storeUIView.CloseErrorButton.onClick.AddListener(onErrorClosed);
        }

        private void onErrorClosed()
        {
            storeUIView.ErrorDialog.gameObject.SetActive(false);
            storeUIView.CloseErrorButton.onClick.RemoveAllListeners();
            storeUIView.SetPurchaseItemsUIVisibility(true);

            if (exitStoreAfterError)
            {
                HideView();
            }
        }
    }
}
