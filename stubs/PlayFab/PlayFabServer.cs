// Stand-in for the PlayFab title server (PlayFab service): one title loaded from PlayFab/title.json next to the
// assemblies (catalogs, stores, title data, new-player grants), read again when that file changes, and player
// accounts kept in a JSON file under UnityEngine.Application.persistentDataPath. PlayFabClientAPI calls do their
// work here; tests may inspect it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using PlayFab.ClientModels;

namespace PlayFab
{
    internal static class PlayFabJson
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        public static T Deserialize<T>(string json) { return JsonSerializer.Deserialize<T>(json, Options); }
        public static string Serialize(object obj) { return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), Options); }
        public static T Copy<T>(T obj) { return obj == null ? obj : Deserialize<T>(Serialize(obj)); }
    }

    public class PlayerEventRecord
    {
        public string EventName;
        public Dictionary<string, object> Body;
        public DateTime Timestamp;
    }

    public class PlayFabAccount
    {
        public string PlayFabId;
        public string CustomId;
        public string SteamId;
        public string AndroidDeviceId;
        public string IOSDeviceId;
        public string KongregateId;
        public DateTime Created;
        public List<ItemInstance> Inventory = new List<ItemInstance>();
        public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
        public Dictionary<string, UserDataRecord> UserData = new Dictionary<string, UserDataRecord>();
        public Dictionary<string, UserDataRecord> ReadOnlyData = new Dictionary<string, UserDataRecord>();
        public List<PlayerEventRecord> PlayerEvents = new List<PlayerEventRecord>();
    }

    public class PlayFabTitle
    {
        public string TitleId;
        public string PrimaryCatalogVersion;
        public Dictionary<string, List<CatalogItem>> Catalogs = new Dictionary<string, List<CatalogItem>>();
        // catalog version -> store id -> store items
        public Dictionary<string, Dictionary<string, List<StoreItem>>> Stores = new Dictionary<string, Dictionary<string, List<StoreItem>>>();
        public Dictionary<string, string> TitleData = new Dictionary<string, string>();
        public Dictionary<string, int> VirtualCurrencies = new Dictionary<string, int>();
        public List<string> NewPlayerItems = new List<string>();
    }

    public class PlayFabServerException : Exception
    {
        public readonly PlayFabErrorCode Code;
        public readonly int HttpCode;
        public PlayFabServerException(PlayFabErrorCode code, int httpCode, string message) : base(message) { Code = code; HttpCode = httpCode; }
    }

    /// <summary>State of the stand-in PlayFab title server.</summary>
    public static class PlayFabServer
    {
        public const string AccountsFileName = "playfab-accounts.json";

        class Order { public string OrderId; public string PlayFabId; public string CatalogVersion; public string StoreId; public List<string> ItemIds; }

        static PlayFabTitle title;
        static DateTime titleWriteTime;
        static List<PlayFabAccount> accounts;
        static readonly Dictionary<string, Order> orders = new Dictionary<string, Order>();
        static readonly Random random = new Random();

        static PlayFabServer() { UnityEngine.Engine.Resetting += Reset; }

        /// <summary>Added to the real clock for every server time (GetTime, timestamps).</summary>
        public static TimeSpan ClockOffset;
        public static DateTime Now { get { return DateTime.UtcNow + ClockOffset; } }
        /// <summary>The account signed in by the last successful login of this client, or null.</summary>
        public static PlayFabAccount CurrentAccount { get; private set; }
        public static PlayFabTitle Title { get { if (title == null || File.GetLastWriteTimeUtc(TitleFile) != titleWriteTime) { titleWriteTime = File.GetLastWriteTimeUtc(TitleFile); title = LoadTitle(); } return title; } }
        public static List<PlayFabAccount> Accounts { get { if (accounts == null) accounts = LoadAccounts(); return accounts; } }
        public static string TitleFile { get { return Path.Combine(AppContext.BaseDirectory, "PlayFab", "title.json"); } }
        public static string AccountsFile { get { return Path.Combine(UnityEngine.Application.persistentDataPath, AccountsFileName); } }

        public static List<ItemInstance> Inventory { get { return CurrentAccount == null ? null : CurrentAccount.Inventory; } }
        public static Dictionary<string, int> Currencies { get { return CurrentAccount == null ? null : CurrentAccount.VirtualCurrency; } }
        public static Dictionary<string, UserDataRecord> UserData { get { return CurrentAccount == null ? null : CurrentAccount.UserData; } }
        public static List<PlayerEventRecord> PlayerEvents { get { return CurrentAccount == null ? null : CurrentAccount.PlayerEvents; } }

        /// <summary>Forgets the session and cached state; the title and accounts are read again on next use.</summary>
        public static void Reset()
        {
            title = null; accounts = null; CurrentAccount = null; ClockOffset = TimeSpan.Zero; orders.Clear();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(AccountsFile));
            File.WriteAllText(AccountsFile, PlayFabJson.Serialize(Accounts));
        }

        static PlayFabTitle LoadTitle()
        {
            var root = JsonNode.Parse(File.ReadAllText(TitleFile)).AsObject();
            // CustomData and title data values may be written as JSON objects; the service holds them as strings.
            foreach (var catalog in root["Catalogs"].AsObject())
                foreach (var item in catalog.Value.AsArray())
                {
                    var cd = item["CustomData"];
                    if (cd is JsonObject) item["CustomData"] = cd.ToJsonString();
                }
            foreach (var key in root["TitleData"].AsObject().Select(kv => kv.Key).ToList())
            {
                var v = root["TitleData"][key];
                if (v is JsonObject || v is JsonArray) root["TitleData"][key] = v.ToJsonString();
            }
            var t = PlayFabJson.Deserialize<PlayFabTitle>(root.ToJsonString());
            foreach (var catalog in t.Catalogs)
                foreach (var item in catalog.Value) item.CatalogVersion = catalog.Key;
            return t;
        }

        static List<PlayFabAccount> LoadAccounts()
        {
            return File.Exists(AccountsFile) ? PlayFabJson.Deserialize<List<PlayFabAccount>>(File.ReadAllText(AccountsFile)) : new List<PlayFabAccount>();
        }

        internal static PlayFabServerException Error(PlayFabErrorCode code, string message, int http = 400)
        {
            return new PlayFabServerException(code, http, message);
        }

        static string NewId() { var b = new byte[8]; random.NextBytes(b); return Convert.ToHexString(b); }

        internal static PlayFabAccount RequireLogin()
        {
            if (CurrentAccount == null) throw Error(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method", 401);
            return CurrentAccount;
        }

        // ---- Login and account links ----

        internal static LoginResult Login(Func<PlayFabAccount, bool> match, Action<PlayFabAccount> link, bool create)
        {
            if (PlayFabSettings.TitleId != Title.TitleId) throw Error(PlayFabErrorCode.InvalidTitleId, "Invalid title id: " + PlayFabSettings.TitleId);
            var account = Accounts.FirstOrDefault(match);
            if (account == null)
            {
                if (!create) throw Error(PlayFabErrorCode.AccountNotFound, "User not found");
                account = new PlayFabAccount { PlayFabId = NewId(), Created = Now };
                link(account);
                foreach (var vc in Title.VirtualCurrencies) account.VirtualCurrency[vc.Key] = vc.Value;
                foreach (var id in Title.NewPlayerItems) Grant(account, FindCatalogItem(Title.PrimaryCatalogVersion, id));
                Accounts.Add(account);
            }
            CurrentAccount = account;
            Save();
            return new LoginResult { PlayFabId = account.PlayFabId };
        }

        internal static ulong SteamIdFromTicket(string ticket)
        {
            ulong steamId;
            if (!Steamworks.SteamClientStandIn.AuthenticateUserTicket(ticket, out steamId)) throw Error(PlayFabErrorCode.InvalidSteamTicket, "Steam API AuthenticateUserTicket error response: Invalid ticket");
            return steamId;
        }

        /// <summary>Links an identity to the signed-in account; ForceLink moves it from another account.</summary>
        internal static void Link(string value, Func<PlayFabAccount, string> get, Action<PlayFabAccount, string> set, bool force)
        {
            var account = RequireLogin();
            var current = get(account);
            if (current == value) return;
            if (current != null && !force) throw Error(PlayFabErrorCode.AccountAlreadyLinked, "This account is already linked to another identity");
            var other = Accounts.FirstOrDefault(a => a != account && get(a) == value);
            if (other != null)
            {
                if (!force) throw Error(PlayFabErrorCode.LinkedAccountAlreadyClaimed, "This identity is already linked to another account");
                set(other, null);
            }
            set(account, value);
            Save();
        }

        // ---- Catalog, items and currencies ----

        internal static List<CatalogItem> GetCatalog(string version)
        {
            List<CatalogItem> catalog;
            if (!Title.Catalogs.TryGetValue(version ?? Title.PrimaryCatalogVersion, out catalog)) throw Error(PlayFabErrorCode.CatalogNotFound, "Catalog version not found");
            return catalog;
        }

        internal static CatalogItem FindCatalogItem(string version, string itemId)
        {
            var item = GetCatalog(version).FirstOrDefault(i => i.ItemId == itemId);
            if (item == null) throw Error(PlayFabErrorCode.ItemNotFound, "Item not found: " + itemId);
            return item;
        }

        internal static List<StoreItem> GetStore(string version, string storeId)
        {
            Dictionary<string, List<StoreItem>> stores;
            List<StoreItem> store;
            GetCatalog(version);
            if (storeId == null || !Title.Stores.TryGetValue(version ?? Title.PrimaryCatalogVersion, out stores) || !stores.TryGetValue(storeId, out store))
                throw Error(PlayFabErrorCode.StoreNotFound, "Store not found");
            return store;
        }

        /// <summary>Adds a catalog item to the account as PlayFab does: stackable consumables add uses to the owned
        /// instance, anything else is a new instance; a bundle also grants its items and currencies. Returns the
        /// instances touched (copies).</summary>
        internal static List<ItemInstance> Grant(PlayFabAccount account, CatalogItem item)
        {
            var granted = new List<ItemInstance>();
            int uses = item.Consumable != null && item.Consumable.UsageCount.HasValue ? (int)item.Consumable.UsageCount.Value : 0;
            ItemInstance instance = item.IsStackable && uses > 0 ? account.Inventory.FirstOrDefault(i => i.ItemId == item.ItemId) : null;
            if (instance != null)
            {
                instance.RemainingUses = (instance.RemainingUses ?? 0) + uses;
            }
            else
            {
                instance = new ItemInstance
                {
                    ItemId = item.ItemId, ItemInstanceId = NewId(), ItemClass = item.ItemClass, CatalogVersion = item.CatalogVersion,
                    DisplayName = item.DisplayName, RemainingUses = uses > 0 ? uses : (int?)null,
                    Expiration = item.Consumable != null && item.Consumable.UsagePeriod.HasValue ? Now.AddSeconds(item.Consumable.UsagePeriod.Value) : (DateTime?)null
                };
                account.Inventory.Add(instance);
            }
            var result = PlayFabJson.Copy(instance);
            result.UsesIncrementedBy = uses > 0 ? uses : (int?)null;
            granted.Add(result);
            if (item.Bundle != null)
            {
                if (item.Bundle.BundledItems != null)
                    foreach (var id in item.Bundle.BundledItems) granted.AddRange(Grant(account, FindCatalogItem(item.CatalogVersion, id)));
                if (item.Bundle.BundledVirtualCurrencies != null)
                    foreach (var vc in item.Bundle.BundledVirtualCurrencies) AddCurrency(account, vc.Key, (int)vc.Value);
            }
            return granted;
        }

        internal static void AddCurrency(PlayFabAccount account, string code, int amount)
        {
            int have;
            account.VirtualCurrency.TryGetValue(code, out have);
            account.VirtualCurrency[code] = have + amount;
        }

        internal static UnlockContainerItemResult UnlockContainer(string containerItemId, string version)
        {
            var account = RequireLogin();
            var container = account.Inventory.FirstOrDefault(i => i.ItemId == containerItemId);
            var item = container == null ? null : GetCatalog(version).FirstOrDefault(i => i.ItemId == containerItemId);
            if (item == null || item.Container == null) throw Error(PlayFabErrorCode.ContainerNotOwned, "Container not owned: " + containerItemId);
            UseOnce(account, container);
            var result = new UnlockContainerItemResult { GrantedItems = new List<ItemInstance>(), VirtualCurrency = new Dictionary<string, uint>() };
            if (item.Container.ItemContents != null)
                foreach (var id in item.Container.ItemContents) result.GrantedItems.AddRange(Grant(account, FindCatalogItem(item.CatalogVersion, id)));
            if (item.Container.VirtualCurrencyContents != null)
                foreach (var vc in item.Container.VirtualCurrencyContents) { AddCurrency(account, vc.Key, (int)vc.Value); result.VirtualCurrency[vc.Key] = vc.Value; }
            Save();
            return result;
        }

        static void UseOnce(PlayFabAccount account, ItemInstance instance)
        {
            if (instance.RemainingUses.HasValue && instance.RemainingUses.Value > 1) instance.RemainingUses--;
            else account.Inventory.Remove(instance);
        }

        internal static PurchaseItemResult Purchase(PurchaseItemRequest request)
        {
            var account = RequireLogin();
            var store = GetStore(request.CatalogVersion, request.StoreId);
            var storeItem = store.FirstOrDefault(s => s.ItemId == request.ItemId);
            if (storeItem == null) throw Error(PlayFabErrorCode.ItemNotFound, "Item not found in store: " + request.ItemId);
            var item = FindCatalogItem(request.CatalogVersion, request.ItemId);
            uint price;
            var prices = storeItem.VirtualCurrencyPrices ?? item.VirtualCurrencyPrices;
            if (request.VirtualCurrency == null || prices == null || !prices.TryGetValue(request.VirtualCurrency, out price))
                throw Error(PlayFabErrorCode.WrongVirtualCurrency, "Item is not for sale in " + request.VirtualCurrency);
            if (price != request.Price) throw Error(PlayFabErrorCode.WrongPrice, "Wrong price: " + request.Price + ", the price is " + price);
            int have;
            account.VirtualCurrency.TryGetValue(request.VirtualCurrency, out have);
            if (have < price) throw Error(PlayFabErrorCode.InsufficientFunds, "Insufficient funds: " + request.VirtualCurrency + " " + have + " < " + price);
            AddCurrency(account, request.VirtualCurrency, -(int)price);
            var items = Grant(account, item);
            Save();
            return new PurchaseItemResult { Items = items };
        }

        internal static StartPurchaseResult StartPurchase(StartPurchaseRequest request)
        {
            var account = RequireLogin();
            var store = GetStore(request.CatalogVersion, request.StoreId);
            var order = new Order { OrderId = ((ulong)random.NextInt64(1, long.MaxValue)).ToString(), PlayFabId = account.PlayFabId, CatalogVersion = request.CatalogVersion, StoreId = request.StoreId, ItemIds = new List<string>() };
            foreach (var req in request.Items ?? new List<ItemPurchaseRequest>())
            {
                if (!store.Any(s => s.ItemId == req.ItemId)) throw Error(PlayFabErrorCode.ItemNotFound, "Item not found in store: " + req.ItemId);
                FindCatalogItem(request.CatalogVersion, req.ItemId);
                for (uint q = 0; q < Math.Max(1, req.Quantity); q++) order.ItemIds.Add(req.ItemId);
            }
            orders[order.OrderId] = order;
            return new StartPurchaseResult { OrderId = order.OrderId };
        }

        static Order FindOrder(string orderId)
        {
            var account = RequireLogin();
            Order order;
            if (orderId == null || !orders.TryGetValue(orderId, out order) || order.PlayFabId != account.PlayFabId) throw Error(PlayFabErrorCode.PurchaseDoesNotExist, "Order not found");
            return order;
        }

        internal static PayForPurchaseResult PayForPurchase(PayForPurchaseRequest request)
        {
            var order = FindOrder(request.OrderId);
            var store = GetStore(order.CatalogVersion, order.StoreId);
            foreach (var id in order.ItemIds)
            {
                var prices = store.First(s => s.ItemId == id).VirtualCurrencyPrices;
                if (prices == null || !prices.ContainsKey(request.Currency ?? "")) throw Error(PlayFabErrorCode.WrongVirtualCurrency, "Item is not for sale in " + request.Currency);
            }
            if (request.ProviderName != "Steam") throw Error(PlayFabErrorCode.NotImplemented, "Payment provider not supported: " + request.ProviderName);
            Steamworks.SteamClientStandIn.InitTxn(ulong.Parse(order.OrderId));
            return new PayForPurchaseResult();
        }

        /// <summary>Real-money orders are never paid here (Steam never authorizes them), so a known order is refused.</summary>
        internal static ConfirmPurchaseResult ConfirmPurchase(string orderId)
        {
            FindOrder(orderId);
            throw Error(PlayFabErrorCode.PaymentNotAuthorized, "The order has not been paid");
        }

        // ---- Cloud script ----

        internal static ExecuteCloudScriptResult ExecuteCloudScript(ExecuteCloudScriptRequest request)
        {
            var account = RequireLogin();
            var args = JsonNode.Parse(PlayFabJson.Serialize(request.FunctionParameter ?? new object())) as JsonObject ?? new JsonObject();
            var result = new ExecuteCloudScriptResult();
            var output = new PlayFab.Json.JsonObject();
            switch (request.FunctionName)
            {
                case "grantItems":
                    {
                        var version = (string)args["CatalogVersion"];
                        var ids = (args["ItemIDs"] as JsonArray ?? new JsonArray()).Select(n => (string)n).ToList();
                        var catalog = GetCatalog(version);
                        var missing = ids.FirstOrDefault(id => !catalog.Any(c => c.ItemId == id));
                        if (missing != null) { output["error"] = "Item not found: " + missing; break; }
                        var pairs = new List<string>();
                        foreach (var id in ids) pairs.Add(id + ":" + Grant(account, FindCatalogItem(version, id))[0].ItemInstanceId);
                        output["result"] = string.Join(",", pairs);
                        Save();
                        break;
                    }
                case "equipCardToSlot":
                    {
                        var slotId = (string)args["SlotInstanceID"];
                        var cardId = (string)args["CardID"];
                        var slot = account.Inventory.FirstOrDefault(i => i.ItemInstanceId == slotId && i.ItemClass == "CardSlot");
                        if (slot == null) { output["error"] = "Slot not owned: " + slotId; break; }
                        if (cardId != "-1" && !account.Inventory.Any(i => i.ItemId == cardId && i.ItemClass == "Card")) { output["error"] = "Card not owned: " + cardId; break; }
                        if (slot.CustomData == null) slot.CustomData = new Dictionary<string, string>();
                        slot.CustomData["ActiveCardID"] = cardId;
                        output["result"] = slotId + ":" + cardId;
                        Save();
                        break;
                    }
                default:
                    result.Error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No function named " + request.FunctionName + " was found to execute" };
                    return result;
            }
            result.FunctionResult = output;
            return result;
        }

        // ---- Data ----

        internal static Dictionary<string, UserDataRecord> SelectData(Dictionary<string, UserDataRecord> data, List<string> keys)
        {
            return data.Where(kv => keys == null || keys.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => PlayFabJson.Copy(kv.Value));
        }

        internal static UpdateUserDataResult UpdateUserData(UpdateUserDataRequest request)
        {
            var account = RequireLogin();
            if (request.Data != null)
                foreach (var kv in request.Data)
                {
                    if (kv.Value == null) account.UserData.Remove(kv.Key);
                    else account.UserData[kv.Key] = new UserDataRecord { Value = kv.Value };
                }
            Save();
            return new UpdateUserDataResult();
        }

        internal static WriteEventResponse WritePlayerEvent(WriteClientPlayerEventRequest request)
        {
            var account = RequireLogin();
            if (string.IsNullOrEmpty(request.EventName)) throw Error(PlayFabErrorCode.InvalidParams, "EventName is required");
            account.PlayerEvents.Add(new PlayerEventRecord { EventName = request.EventName, Body = request.Body == null ? null : new Dictionary<string, object>(request.Body), Timestamp = request.Timestamp ?? Now });
            Save();
            return new WriteEventResponse();
        }
    }
}
