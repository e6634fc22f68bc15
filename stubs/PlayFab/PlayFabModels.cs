// Stand-in for the PlayFab client SDK's data types (PlayFab, PlayFab.ClientModels, PlayFab.Json, PlayFab.Internal,
// PlayFab.SharedModels): requests, results, errors and settings as the game's code reads and writes them.
using System;
using System.Collections.Generic;

namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon { }
    public class PlayFabResultCommon { }
}

namespace PlayFab.Internal
{
    // The SDK's HTTP transport interface; the stand-in server needs no transport.
    public interface IPlayFabHttp { }
}

namespace PlayFab.Json
{
    // A parsed JSON object, as the SDK hands back cloud script results.
    public class JsonObject : Dictionary<string, object> { }

    public static class JsonWrapper
    {
        public static T DeserializeObject<T>(string json) { return PlayFab.PlayFabJson.Deserialize<T>(json); }
    }
}

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public enum PlayFabErrorCode
    {
        InvalidParams, NotAuthenticated, AccountNotFound, InvalidSteamTicket, AccountAlreadyLinked,
        LinkedAccountAlreadyClaimed, AccountNotLinked, InsufficientFunds, ItemNotFound, StoreNotFound, CatalogNotFound,
        WrongVirtualCurrency, WrongPrice, ContainerNotOwned, NotImplemented, PurchaseDoesNotExist, PaymentNotAuthorized, InvalidTitleId
    }

    public class PlayFabError
    {
        public int HttpCode;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
    }
}

namespace PlayFab.ClientModels
{
    using PlayFab.SharedModels;

    public enum CloudScriptRevisionOption { Live, Latest, Specific }

    public class CatalogItemBundleInfo
    {
        public List<string> BundledItems;
        public Dictionary<string, uint> BundledVirtualCurrencies;
    }

    public class CatalogItemContainerInfo
    {
        public List<string> ItemContents;
        public Dictionary<string, uint> VirtualCurrencyContents;
    }

    public class CatalogItemConsumableInfo
    {
        public uint? UsageCount;
        public uint? UsagePeriod;
    }

    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string CatalogVersion;
        public string DisplayName;
        public string Description;
        public List<string> Tags;
        public string CustomData;
        public CatalogItemConsumableInfo Consumable;
        public CatalogItemContainerInfo Container;
        public CatalogItemBundleInfo Bundle;
        public bool CanBecomeCharacter;
        public bool IsStackable;
        public bool IsTradable;
        public string ItemImageUrl;
        public bool IsLimitedEdition;
        public int InitialLimitedEditionCount;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public Dictionary<string, uint> RealCurrencyPrices;
    }

    public class StoreItem
    {
        public string ItemId;
        public Dictionary<string, uint> VirtualCurrencyPrices;
        public Dictionary<string, uint> RealCurrencyPrices;
    }

    public class ItemInstance
    {
        public string ItemId;
        public string ItemInstanceId;
        public string ItemClass;
        public string CatalogVersion;
        public string DisplayName;
        public DateTime? Expiration;
        public int? RemainingUses;
        public int? UsesIncrementedBy;
        public Dictionary<string, string> CustomData;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class ScriptExecutionError
    {
        public string Error;
        public string Message;
    }

    public class LoginResult : PlayFabResultCommon
    {
        public string PlayFabId;
    }

    public class LoginWithCustomIDRequest : PlayFabRequestCommon { public string CustomId; public bool? CreateAccount; public string TitleId; }
    public class LoginWithSteamRequest : PlayFabRequestCommon { public string SteamTicket; public bool? CreateAccount; public string TitleId; }

    public class GetTimeRequest : PlayFabRequestCommon { }
    public class GetTimeResult : PlayFabResultCommon { public DateTime Time; }

    public class GetTitleDataRequest : PlayFabRequestCommon { public List<string> Keys; }
    public class GetTitleDataResult : PlayFabResultCommon { public Dictionary<string, string> Data; }

    public class GetUserDataRequest : PlayFabRequestCommon { public List<string> Keys; }
    public class GetUserDataResult : PlayFabResultCommon { public Dictionary<string, UserDataRecord> Data; }

    public class UpdateUserDataRequest : PlayFabRequestCommon { public Dictionary<string, string> Data; }
    public class UpdateUserDataResult : PlayFabResultCommon { }

    public class GetUserInventoryRequest : PlayFabRequestCommon { }
    public class GetUserInventoryResult : PlayFabResultCommon
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }

    public class ExecuteCloudScriptRequest : PlayFabRequestCommon
    {
        public string FunctionName;
        public object FunctionParameter;
        public bool? GeneratePlayStreamEvent;
        public CloudScriptRevisionOption? RevisionSelection;
    }
    public class ExecuteCloudScriptResult : PlayFabResultCommon
    {
        public object FunctionResult;
        public ScriptExecutionError Error;
    }

    public class UnlockContainerItemRequest : PlayFabRequestCommon { public string ContainerItemId; public string CatalogVersion; }
    public class UnlockContainerItemResult : PlayFabResultCommon
    {
        public List<ItemInstance> GrantedItems;
        public Dictionary<string, uint> VirtualCurrency;
    }

    public class GetCatalogItemsRequest : PlayFabRequestCommon { public string CatalogVersion; }
    public class GetCatalogItemsResult : PlayFabResultCommon { public List<CatalogItem> Catalog; }

    public class GetStoreItemsRequest : PlayFabRequestCommon { public string StoreId; public string CatalogVersion; }
    public class GetStoreItemsResult : PlayFabResultCommon { public List<StoreItem> Store; }

    public class PurchaseItemRequest : PlayFabRequestCommon
    {
        public string ItemId; public string VirtualCurrency; public int Price; public string StoreId; public string CatalogVersion;
    }
    public class PurchaseItemResult : PlayFabResultCommon { public List<ItemInstance> Items; }

    public class ItemPurchaseRequest { public string ItemId; public uint Quantity; }
    public class StartPurchaseRequest : PlayFabRequestCommon { public string CatalogVersion; public string StoreId; public List<ItemPurchaseRequest> Items; }
    public class StartPurchaseResult : PlayFabResultCommon { public string OrderId; }
    public class PayForPurchaseRequest : PlayFabRequestCommon { public string OrderId; public string ProviderName; public string Currency; }
    public class PayForPurchaseResult : PlayFabResultCommon { }
    public class ConfirmPurchaseRequest : PlayFabRequestCommon { public string OrderId; }
    public class ConfirmPurchaseResult : PlayFabResultCommon { public List<ItemInstance> Items; }

    public class LinkSteamAccountRequest : PlayFabRequestCommon { public string SteamTicket; public bool? ForceLink; }
    public class LinkSteamAccountResult : PlayFabResultCommon { }
    public class UnlinkKongregateAccountRequest : PlayFabRequestCommon { }
    public class UnlinkKongregateAccountResult : PlayFabResultCommon { }
    public class LinkAndroidDeviceIDRequest : PlayFabRequestCommon { public string AndroidDeviceId; public bool? ForceLink; }
    public class LinkAndroidDeviceIDResult : PlayFabResultCommon { }
    public class LinkIOSDeviceIDRequest : PlayFabRequestCommon { public string DeviceId; public bool? ForceLink; }
    public class LinkIOSDeviceIDResult : PlayFabResultCommon { }

    public class WriteClientPlayerEventRequest : PlayFabRequestCommon { public string EventName; public Dictionary<string, object> Body; public DateTime? Timestamp; }
    public class WriteEventResponse : PlayFabResultCommon { }
}
