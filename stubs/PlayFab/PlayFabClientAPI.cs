// Stand-in for PlayFab.PlayFabClientAPI (PlayFab client SDK): each call is worked on the stand-in title server
// (PlayFabServer) and answered on a later frame through UnityEngine.Engine.Post, like an HTTP round trip.
using System;
using System.Collections.Generic;
using System.Linq;
using PlayFab.ClientModels;
using PlayFab.SharedModels;

namespace PlayFab.Internal
{
    public enum ApiProcessingEventType { Post }

    public class ApiProcessingEventArgs
    {
        public ApiProcessingEventType EventType;
        public PlayFabResultCommon Result;
    }

    public static class PlayFabHttp
    {
        /// <summary>Raised after each successful response.</summary>
        public static event Action<ApiProcessingEventArgs> ApiProcessingEventHandler;

        internal static void Raise(ApiProcessingEventArgs e) { var h = ApiProcessingEventHandler; if (h != null) h(e); }
    }
}

namespace PlayFab
{
    using PlayFab.Internal;

    public static class PlayFabClientAPI
    {
        static void Call<TResult>(Func<TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
            where TResult : PlayFabResultCommon
        {
            UnityEngine.Engine.Post(() =>
            {
                TResult result;
                try
                {
                    result = work();
                }
                catch (PlayFabServerException e)
                {
                    errorCallback(new PlayFabError { Error = e.Code, ErrorMessage = e.Message, HttpCode = e.HttpCode });
                    return;
                }
                PlayFabHttp.Raise(new ApiProcessingEventArgs { EventType = ApiProcessingEventType.Post, Result = result });
                if (resultCallback != null) resultCallback(result);
            });
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call(() =>
            {
                if (string.IsNullOrEmpty(request.CustomId)) throw PlayFabServer.Error(PlayFabErrorCode.InvalidParams, "CustomId is required");
                return PlayFabServer.Login(a => a.CustomId == request.CustomId, a => a.CustomId = request.CustomId, request.CreateAccount == true);
            }, resultCallback, errorCallback);
        }

        public static void LoginWithSteam(LoginWithSteamRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                string steamId = PlayFabServer.SteamIdFromTicket(request.SteamTicket).ToString();
                return PlayFabServer.Login(a => a.SteamId == steamId, a => a.SteamId = steamId, request.CreateAccount == true);
            }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() => { PlayFabServer.RequireLogin(); return new GetTimeResult { Time = PlayFabServer.Now }; }, resultCallback, errorCallback);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                PlayFabServer.RequireLogin();
                return new GetTitleDataResult { Data = PlayFabServer.Title.TitleData.Where(kv => request.Keys == null || request.Keys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value) };
            }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                var account = PlayFabServer.RequireLogin();
                return new GetUserDataResult { Data = PlayFabServer.SelectData(account.UserData, request.Keys) };
            }, resultCallback, errorCallback);
        }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                var account = PlayFabServer.RequireLogin();
                return new GetUserDataResult { Data = PlayFabServer.SelectData(account.ReadOnlyData, request.Keys) };
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call(() => PlayFabServer.UpdateUserData(request), resultCallback, errorCallback);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                var account = PlayFabServer.RequireLogin();
                return new GetUserInventoryResult { Inventory = PlayFabJson.Copy(account.Inventory), VirtualCurrency = new Dictionary<string, int>(account.VirtualCurrency) };
            }, resultCallback, errorCallback);
        }

        public static void ExecuteCloudScript(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
        {
            Call(() => PlayFabServer.ExecuteCloudScript(request), resultCallback, errorCallback);
        }

        public static void UnlockContainerItem(UnlockContainerItemRequest request, Action<UnlockContainerItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() => PlayFabServer.UnlockContainer(request.ContainerItemId, request.CatalogVersion), resultCallback, errorCallback);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                PlayFabServer.RequireLogin();
                return new GetCatalogItemsResult { Catalog = PlayFabJson.Copy(PlayFabServer.GetCatalog(request.CatalogVersion)) };
            }, resultCallback, errorCallback);
        }

        public static void GetStoreItems(GetStoreItemsRequest request, Action<GetStoreItemsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                PlayFabServer.RequireLogin();
                return new GetStoreItemsResult { Store = PlayFabJson.Copy(PlayFabServer.GetStore(request.CatalogVersion, request.StoreId)) };
            }, resultCallback, errorCallback);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() => PlayFabServer.Purchase(request), resultCallback, errorCallback);
        }

        public static void StartPurchase(StartPurchaseRequest request, Action<StartPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() => PlayFabServer.StartPurchase(request), resultCallback, errorCallback);
        }

        public static void PayForPurchase(PayForPurchaseRequest request, Action<PayForPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() => PlayFabServer.PayForPurchase(request), resultCallback, errorCallback);
        }

        public static void ConfirmPurchase(ConfirmPurchaseRequest request, Action<ConfirmPurchaseResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() => PlayFabServer.ConfirmPurchase(request.OrderId), resultCallback, errorCallback);
        }

        public static void LinkSteamAccount(LinkSteamAccountRequest request, Action<LinkSteamAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                PlayFabServer.RequireLogin();
                PlayFabServer.Link(PlayFabServer.SteamIdFromTicket(request.SteamTicket).ToString(), a => a.SteamId, (a, v) => a.SteamId = v, request.ForceLink == true);
                return new LinkSteamAccountResult();
            }, resultCallback, errorCallback);
        }

        public static void LinkAndroidDeviceID(LinkAndroidDeviceIDRequest request, Action<LinkAndroidDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                if (string.IsNullOrEmpty(request.AndroidDeviceId)) throw PlayFabServer.Error(PlayFabErrorCode.InvalidParams, "AndroidDeviceId is required");
                PlayFabServer.Link(request.AndroidDeviceId, a => a.AndroidDeviceId, (a, v) => a.AndroidDeviceId = v, request.ForceLink == true);
                return new LinkAndroidDeviceIDResult();
            }, resultCallback, errorCallback);
        }

        public static void LinkIOSDeviceID(LinkIOSDeviceIDRequest request, Action<LinkIOSDeviceIDResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                if (string.IsNullOrEmpty(request.DeviceId)) throw PlayFabServer.Error(PlayFabErrorCode.InvalidParams, "DeviceId is required");
                PlayFabServer.Link(request.DeviceId, a => a.IOSDeviceId, (a, v) => a.IOSDeviceId = v, request.ForceLink == true);
                return new LinkIOSDeviceIDResult();
            }, resultCallback, errorCallback);
        }

        public static void UnlinkKongregate(UnlinkKongregateAccountRequest request, Action<UnlinkKongregateAccountResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() =>
            {
                var account = PlayFabServer.RequireLogin();
                if (account.KongregateId == null) throw PlayFabServer.Error(PlayFabErrorCode.AccountNotLinked, "No Kongregate account is linked to this account");
                account.KongregateId = null;
                PlayFabServer.Save();
                return new UnlinkKongregateAccountResult();
            }, resultCallback, errorCallback);
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback)
        {
            Call(() => PlayFabServer.WritePlayerEvent(request), resultCallback, errorCallback);
        }
    }
}
