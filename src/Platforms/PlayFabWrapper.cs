/*
 * Thin layer over the PlayFab client API used by Platform. It sets the title id, forwards each call
 * with the request built from its arguments, logs errors that have no handler, and republishes every
 * successful PlayFab response so callers can follow results of one type, such as each LoginResult.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using Platforms.Logger;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.SharedModels;

namespace Platforms {
    public class PlayFabWrapper {
        protected Platforms.Logger.Logger logger;
        protected Subject<PlayFabResultCommon> responses = new Subject<PlayFabResultCommon>();

        public string TitleId { get; private set; }
        public CloudScriptRevisionOption CloudScriptRevisionOption { get; set; }

        public PlayFabWrapper(string titleId, LogLevel logLevel) {
            TitleId = titleId;
            PlayFabSettings.TitleId = titleId;
            CloudScriptRevisionOption = CloudScriptRevisionOption.Live;
            logger = Platforms.Logger.Logger.GetLogger(this, logLevel);
            PlayFabHttp.ApiProcessingEventHandler += OnApiProcessingEvent;
        }

        void OnApiProcessingEvent(ApiProcessingEventArgs e) {
            if (e.EventType == ApiProcessingEventType.Post && e.Result != null) {
                responses.OnNext(e.Result);
            }
        }

        /// <summary>
        /// Every successful response of type T from now on, whoever made the request.
        /// </summary>
        public IObservable<T> ResponseEventSteam<T>() where T : PlayFabResultCommon {
            return System.Reactive.Linq.Observable.OfType<T>(responses);
        }

        Action<PlayFabError> OnError(string call, Action<PlayFabError> onError) {
            return error => {
                logger.Error("{0} failed: {1} {2}", call, error.Error, error.ErrorMessage);
                if (onError != null) onError(error);
            };
        }

        public void LoginWithCustomId(string customId, Action<LoginResult> onSuccess, Action<PlayFabError> onError) {
            logger.Debug("Login with custom id [{0}]", customId);
            var request = new LoginWithCustomIDRequest { CustomId = customId, CreateAccount = true, TitleId = TitleId };
            PlayFabClientAPI.LoginWithCustomID(request, onSuccess, OnError("LoginWithCustomID", onError));
        }

        public void LoginWithSteam(string steamTicket, Action<LoginResult> onSuccess, Action<PlayFabError> onError) {
            logger.Debug("Login with Steam ticket");
            var request = new LoginWithSteamRequest { SteamTicket = steamTicket, CreateAccount = true, TitleId = TitleId };
            PlayFabClientAPI.LoginWithSteam(request, onSuccess, OnError("LoginWithSteam", onError));
        }

        public void GetUserReadOnlyData(string key, Action<GetUserDataResult> onSuccess) {
            var request = new GetUserDataRequest { Keys = new List<string> { key } };
            PlayFabClientAPI.GetUserReadOnlyData(request, onSuccess, OnError("GetUserReadOnlyData", null));
        }

        public void GetTitleData(string key, Action<GetTitleDataResult> onSuccess) {
            var request = new GetTitleDataRequest { Keys = new List<string> { key } };
            PlayFabClientAPI.GetTitleData(request, onSuccess, OnError("GetTitleData", null));
        }

        public void GetCatalogItems(string catalogVersion, Action<GetCatalogItemsResult> onSuccess, Action<PlayFabError> onError) {
            var request = new GetCatalogItemsRequest { CatalogVersion = catalogVersion };
            PlayFabClientAPI.GetCatalogItems(request, onSuccess, OnError("GetCatalogItems", onError));
        }

        public void GetStoreItems(string storeId, string catalogVersion, Action<GetStoreItemsResult> onSuccess, Action<PlayFabError> onError) {
            var request = new GetStoreItemsRequest { StoreId = storeId, CatalogVersion = catalogVersion };
            PlayFabClientAPI.GetStoreItems(request, onSuccess, OnError("GetStoreItems", onError));
        }

        public void PurchaseItem(CatalogItem item, string currencyCode, string storeId, Action<PurchaseItemResult> onSuccess, Action<PlayFabError> onError) {
            uint price = 0;
            if (item.VirtualCurrencyPrices != null) {
                item.VirtualCurrencyPrices.TryGetValue(currencyCode, out price);
            }
            var request = new PurchaseItemRequest {
                ItemId = item.ItemId,
                VirtualCurrency = currencyCode,
                Price = (int)price,
                StoreId = storeId,
                CatalogVersion = item.CatalogVersion
            };
            PlayFabClientAPI.PurchaseItem(request, onSuccess, OnError("PurchaseItem", onError));
        }

        public void StartPurchase(CatalogItem item, string storeId, Action<StartPurchaseResult> onSuccess, Action<PlayFabError> onError) {
            var request = new StartPurchaseRequest {
                CatalogVersion = item.CatalogVersion,
                StoreId = storeId,
                Items = new List<ItemPurchaseRequest> { new ItemPurchaseRequest { ItemId = item.ItemId, Quantity = 1 } }
            };
            PlayFabClientAPI.StartPurchase(request, onSuccess, OnError("StartPurchase", onError));
        }

        public void PayForPurchase(string orderId, string providerName, string currency, Action<PayForPurchaseResult> onSuccess, Action<PlayFabError> onError) {
            var request = new PayForPurchaseRequest { OrderId = orderId, ProviderName = providerName, Currency = currency };
            PlayFabClientAPI.PayForPurchase(request, onSuccess, OnError("PayForPurchase", onError));
        }

        public void ConfirmPurchase(string orderId, Action<ConfirmPurchaseResult> onSuccess, Action<PlayFabError> onError) {
            var request = new ConfirmPurchaseRequest { OrderId = orderId };
            PlayFabClientAPI.ConfirmPurchase(request, onSuccess, OnError("ConfirmPurchase", onError));
        }

        public void Dispose() {
            PlayFabHttp.ApiProcessingEventHandler -= OnApiProcessingEvent;
            responses.OnCompleted();
            responses.Dispose();
        }
    }
}
