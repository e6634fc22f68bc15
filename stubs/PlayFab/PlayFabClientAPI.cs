// Stand-in for PlayFab.PlayFabClientAPI (PlayFab client SDK): each call is worked on the stand-in title server
// (PlayFabServer) and answered on a later frame through UnityEngine.Engine.Post, like an HTTP round trip.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.SharedModels;

namespace PlayFab.Internal
{
    public enum ApiProcessingEventType { Pre, Post }

    public class ApiProcessingEventArgs
    {
        public string ApiEndpoint;
        public ApiProcessingEventType EventType;
        public PlayFabRequestCommon Request;
        public PlayFabResultCommon Result;
    }

    public static class PlayFabHttp
    {
        /// <summary>Raised before each request and after each successful response.</summary>
        public static event Action<ApiProcessingEventArgs> ApiProcessingEventHandler;

        internal static void Raise(ApiProcessingEventArgs e) { var h = ApiProcessingEventHandler; if (h != null) h(e); }
    }
}

namespace PlayFab
{
    using PlayFab.Internal;

    public static class PlayFabClientAPI
    {
        public static bool IsClientLoggedIn() { return PlayFabServer.CurrentAccount != null; }

        static void Call<TResult>(string endpoint, PlayFabRequestCommon request, Func<TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback, object customData)
            where TResult : PlayFabResultCommon
        {
            PlayFabHttp.Raise(new ApiProcessingEventArgs { ApiEndpoint = endpoint, EventType = ApiProcessingEventType.Pre, Request = request });
            UnityEngine.Engine.Post(() =>
            {
                TResult result = null;
                PlayFabError error = null;
                try
                {
                    result = work();
                }
                catch (PlayFabServerException e)
                {
                    error = new PlayFabError { Error = e.Code, ErrorMessage = e.Message, HttpCode = e.HttpCode, HttpStatus = e.HttpCode == 401 ? "Unauthorized" : "BadRequest", CustomData = customData };
                }
                if (error != null)
                {
                    if (errorCallback != null) errorCallback(error);
                    else UnityEngine.Debug.LogError(endpoint + ": " + error);
                    return;
                }
                result.Request = request;
                result.CustomData = customData;
                PlayFabHttp.Raise(new ApiProcessingEventArgs { ApiEndpoint = endpoint, EventType = ApiProcessingEventType.Post, Request = request, Result = result });
                if (resultCallback != null) resultCallback(result);
            });
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/LoginWithCustomID", request, () =>
            {
                if (string.IsNullOrEmpty(request.CustomId)) throw PlayFabServer.Error(PlayFabErrorCode.InvalidParams, "CustomId is required");
                return PlayFabServer.Login(a => a.CustomId == request.CustomId, a => a.CustomId = request.CustomId, request.CreateAccount == true);
            }, resultCallback, errorCallback, customData);
        }

        public static void LoginWithSteam(LoginWithSteamRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/LoginWithSteam", request, () =>
            {
                string steamId = PlayFabServer.SteamIdFromTicket(request.SteamTicket).ToString();
                return PlayFabServer.Login(a => a.SteamId == steamId, a => a.SteamId = steamId, request.CreateAccount == true);
            }, resultCallback, errorCallback, customData);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/GetTime", request, () => { PlayFabServer.RequireLogin(); return new GetTimeResult { Time = PlayFabServer.Now }; }, resultCallback, errorCallback, customData);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/GetTitleData", request, () =>
            {
                PlayFabServer.RequireLogin();
                return new GetTitleDataResult { Data = PlayFabServer.Title.TitleData.Where(kv => request.Keys == null || request.Keys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value) };
            }, resultCallback, errorCallback, customData);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/GetUserData", request, () =>
            {
                var account = PlayFabServer.RequireLogin();
                return new GetUserDataResult { Data = PlayFabServer.SelectData(account.UserData, request.Keys), DataVersion = account.DataVersion };
            }, resultCallback, errorCallback, customData);
        }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/GetUserReadOnlyData", request, () =>
            {
                var account = PlayFabServer.RequireLogin();
                return new GetUserDataResult { Data = PlayFabServer.SelectData(account.ReadOnlyData, request.Keys), DataVersion = account.DataVersion };
            }, resultCallback, errorCallback, customData);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/UpdateUserData", request, () => PlayFabServer.UpdateUserData(request), resultCallback, errorCallback, customData);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/GetUserInventory", request, () =>
            {
                var account = PlayFabServer.RequireLogin();
                return new GetUserInventoryResult { Inventory = PlayFabJson.Copy(account.Inventory), VirtualCurrency = new Dictionary<string, int>(account.VirtualCurrency) };
            }, resultCallback, errorCallback, customData);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/ExecuteCloudScript", request, () => PlayFabServer.ExecuteCloudScript(request), resultCallback, errorCallback, customData);
        }

        public static void UnlockContainerItem(UnlockContainerItemRequest request, Action<UnlockContainerItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/UnlockContainerItem", request, () => PlayFabServer.UnlockContainer(request.ContainerItemId, request.CatalogVersion), resultCallback, errorCallback, customData);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/GetCatalogItems", request, () =>
            {
                PlayFabServer.RequireLogin();
                return new GetCatalogItemsResult { Catalog = PlayFabJson.Copy(PlayFabServer.GetCatalog(request.CatalogVersion)) };
            }, resultCallback, errorCallback, customData);
        }

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/GetStoreItems", request, () =>
            {
                PlayFabServer.RequireLogin();
                var store = PlayFabServer.GetStore(request.CatalogVersion, request.StoreId);
                return new GetStoreItemsResult { Store = PlayFabJson.Copy(store), StoreId = request.StoreId, CatalogVersion = request.CatalogVersion ?? PlayFabServer.Title.PrimaryCatalogVersion };
            }, resultCallback, errorCallback, customData);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/PurchaseItem", request, () => PlayFabServer.Purchase(request), resultCallback, errorCallback, customData);
        }

        public static void StartPurchase(StartPurchaseRequest request, Action<StartPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/StartPurchase", request, () => PlayFabServer.StartPurchase(request), resultCallback, errorCallback, customData);
        }

        public static void PayForPurchase(PayForPurchaseRequest request, Action<PayForPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/PayForPurchase", request, () => PlayFabServer.PayForPurchase(request), resultCallback, errorCallback, customData);
        }

        public static void ConfirmPurchase(ConfirmPurchaseRequest request, Action<ConfirmPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/ConfirmPurchase", request, () => PlayFabServer.ConfirmPurchase(request.OrderId), resultCallback, errorCallback, customData);
        }

        public static void LinkSteamAccount(LinkSteamAccountRequest request, Action<LinkSteamAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/LinkSteamAccount", request, () =>
            {
                PlayFabServer.RequireLogin();
                PlayFabServer.Link(PlayFabServer.SteamIdFromTicket(request.SteamTicket).ToString(), a => a.SteamId, (a, v) => a.SteamId = v, request.ForceLink == true);
                return new LinkSteamAccountResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/LinkAndroidDeviceID", request, () =>
            {
                if (string.IsNullOrEmpty(request.AndroidDeviceId)) throw PlayFabServer.Error(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required");
                PlayFabServer.Link(request.AndroidDeviceId, a => a.AndroidDeviceId, (a, v) => a.AndroidDeviceId = v, request.ForceLink == true);
                return new LinkAndroidDeviceIDResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void LinkIOSDeviceID(LinkIOSDeviceIDRequest request, Action<LinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/LinkIOSDeviceID", request, () =>
            {
                if (string.IsNullOrEmpty(request.DeviceId)) throw PlayFabServer.Error(PlayFabErrorCode.InvalidParams, "DeviceId is required");
                PlayFabServer.Link(request.DeviceId, a => a.IOSDeviceId, (a, v) => a.IOSDeviceId = v, request.ForceLink == true);
                return new LinkIOSDeviceIDResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void UnlinkKongregate(UnlinkKongregateAccountRequest request, Action<UnlinkKongregateAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/UnlinkKongregate", request, () =>
            {
                var account = PlayFabServer.RequireLogin();
                if (account.KongregateId == null) throw PlayFabServer.Error(PlayFabErrorCode.AccountNotLinked, "No Kongregate account is linked to this account");
                account.KongregateId = null;
                PlayFabServer.Save();
                return new UnlinkKongregateAccountResult();
            }, resultCallback, errorCallback, customData);
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call("/Client/WritePlayerEvent", request, () => PlayFabServer.WritePlayerEvent(request), resultCallback, errorCallback, customData);
        }
    }
}
