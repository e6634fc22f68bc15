/*
 * Base class that drives sign-in, catalog loading, store fetching and purchases against PlayFab
 * through a PlayFabWrapper. Init must run first. It builds the wrapper, records every login
 * response and wires the first successful login to start session renewal and load the default
 * catalog, then lets the subclass initialize. Subclasses supply the actual Login, real-money
 * purchases and store post-processing. Login and catalog state travel through two replaying
 * subjects, so late subscribers still see the latest value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Platforms.Logger;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using PlayFab.Json;
using UniRx;
using UnityEngine;

namespace Platforms {
    public abstract class Platform {

        /// <summary>
        /// Selects the title-data key, "store-" plus this value, that names the default catalog
        /// version and store.
        /// </summary>
        protected string dataVersion;
        protected Platforms.Logger.Logger logger;
        protected string defaultStoreId;

        public PlatformType PlatformType { get; protected set; }
        public List<CatalogItem> Catalog { get; protected set; }

        public PlayFabWrapper PlayFab { get; protected set; }
        public PlayFab.ClientModels.LoginResult LastLoginResult { get; protected set; }

        public abstract bool IsLoggedInAsGuest { get; }
        public string DefaultCatalogVersion { get; protected set; }

        /// <summary>
        /// With buffer size 1, only the latest state is replayed. For onLogin, true means a
        /// successful login and false means a lost login that starts retries. onCatalog does the
        /// same for catalog loads.
        /// </summary>
        protected ReplaySubject<bool> onLogin = new ReplaySubject<bool>(1);
        protected ReplaySubject<bool> onCatalog = new ReplaySubject<bool>(1);
        protected CompositeDisposable disposables = new CompositeDisposable();

        /// <summary>
        /// Store cache keyed by store id and filled only by GetStore after post-processing.
        /// Purchase by item id looks only here.
        /// </summary>
        protected Dictionary<string, List<CatalogItem>> stores = new Dictionary<string, List<CatalogItem>>();

        /// <summary>
        /// Each read builds a new one-shot stream. Because of the replay, subscribing after a login
        /// fires at once with LastLoginResult, and Take(1) ends the stream, so later renewals do
        /// not fire it again.
        /// </summary>
        public IObservable<LoginResult> OnLogin { get { return onLogin.Where(v => v).Take(1).Select(_ => LastLoginResult); } }
        /// <summary>
        /// Completes on the first false. If the replayed latest value is true, it waits for a later
        /// false.
        /// </summary>
        public IObservable<Unit> OnLogout { get { return onLogin.Where(v => !v).Take(1).AsUnitObservable(); } }
        /// <summary>
        /// A failed load pushes false, which is filtered out, so subscribers wait for a later
        /// successful load.
        /// </summary>
        public IObservable<List<CatalogItem>> OnCatalog { get { return onCatalog.Where(v => v).Take(1).Select(_ => Catalog); } }

        protected abstract Platform InitPlatform();
        protected abstract void RealMoneyPurchase(CatalogItem item, string storeId,
            Action<PlayFab.ClientModels.PurchaseItemResult> onSuccess, Action<PlayFab.PlayFabError> onError);
        protected abstract void DisposePlatform();

        public abstract bool EnabledForPlatform(PlatformType platformType);
        public abstract void Login(Action<PlayFab.ClientModels.LoginResult> onLogin, Action<PlayFab.PlayFabError> onError);
        public abstract void GetStorePostProcess(List<CatalogItem> storeItems, 
            Action<List<CatalogItem>> onComplete, Action<PlayFabError> onError);

        public void Init() {
            // Resources.Load returns null for a missing asset, so a missing settings or
            // data-version text asset makes .text throw here.
            var titleId = Resources.Load<TextAsset>("playfab-settings").text;
            var dataVersion = Resources.Load<TextAsset>("data-version").text;
            Init(titleId, dataVersion);
        }

        public void Init(string titleId, string dataVersion, IPlayFabHttp http = null) {
            PlatformType = PlatformType.NA;
            logger = Platforms.Logger.Logger.GetLogger(this, LogLevel.Warning);
            logger.Info("Initializing platform");
            this.dataVersion = dataVersion;
            // The wrapper gets this logger's level, which is Warning unless the shared logger for
            // this type was already set otherwise.
            PlayFab = new PlayFabWrapper(titleId, logger.CurrentLevel);

            // Every LoginResult on the wrapper's response stream, renewals included, overwrites
            // LastLoginResult. OnLogin reads that field when it emits.
            PlayFab.ResponseEventSteam<PlayFab.ClientModels.LoginResult>().Subscribe(v => LastLoginResult = v).AddTo(disposables);
            // OnLogin ends after one value, so these two handlers run once, on the first
            // successful login, and not on renewals.
            OnLogin.Subscribe(_ => OnInitialLogin()).AddTo(disposables);
            OnLogin.Subscribe(_ => GetDefaultCatalog()).AddTo(disposables);
            
            // The wrapper and its subscriptions exist before the subclass initializes, so a login
            // started by the subclass here is still recorded.
            InitPlatform();
            logger.Info("Platform initialized");
        }

        public void Dispose() {
            logger.Info("Disposing");
            // Teardown order: subclass first, then the wrapper, then the shared subscriptions,
            // which also stops the hourly renewal timer.
            DisposePlatform();
            PlayFab.Dispose();
            disposables.Dispose();
        }

        public void Login() {
            // Used by the renewal timers. The callbacks are null, so a subclass Login must accept
            // null onLogin and onError.
            this.Login(null, null);
        }

        void OnInitialLogin() {
            // Re-runs Login every hour until Dispose.
            Observable.Interval(TimeSpan.FromHours(1))
                .Subscribe(_ => Login())
                .AddTo(disposables);
            
            // Each false on onLogin starts a retry of Login every second until a true arrives. At
            // that moment, the replayed latest value is the false itself, so the loop does not
            // stop immediately. A later false replaces the running loop, so one loop runs at a
            // time, and Dispose ends it.
            System.Reactive.Linq.Observable.Switch(onLogin.Where(v => !v)
                .Select(_ => Observable.Interval(TimeSpan.FromSeconds(1)).TakeUntil(onLogin.Where(v => v))))
                .Subscribe(__ => Login())
                .AddTo(disposables);
            
            PlayFab.GetUserReadOnlyData("CloudScriptVersion", v => {
                if (v.Data.ContainsKey("CloudScriptVersion")) {
                    // The stored text must exactly match a CloudScriptRevisionOption member name,
                    // or Enum.Parse throws inside this callback.
                    PlayFab.CloudScriptRevisionOption = (CloudScriptRevisionOption)(Enum.Parse(typeof(CloudScriptRevisionOption), v.Data["CloudScriptVersion"].Value));
                }
            });
        }

        void GetDefaultCatalog() {
            // Only the first load reads title data. A catalog already set, for example by the
            // public overload, is kept.
            if (Catalog != null) return;

            // With a data version of 3, the key is "store-3". Its JSON value must hold "catalog"
            // and "store" entries, whose ToString gives the catalog version and the store id.
            var titleId = "store-" + dataVersion;
            PlayFab.GetTitleData(titleId, res => {
                var data = JsonWrapper.DeserializeObject<Dictionary<string, object>>(res.Data[titleId]);
                GetDefaultCatalog(
                    data["catalog"].ToString(),
                    data["store"].ToString(),
                    false
                );
            });
        }

        public void GetDefaultCatalog(string catalogVersion, string storeId, bool overrideCurrentCatalog = true) {
            // Both values are stored before the request, so GetStore and Purchase use them even if
            // the catalog request fails.
            DefaultCatalogVersion = catalogVersion;
            this.defaultStoreId = storeId;
            PlayFab.GetCatalogItems(DefaultCatalogVersion, result => {
                // When overrideCurrentCatalog is false and a catalog already exists, the result is
                // discarded and onCatalog is not signalled again.
                if (Catalog == null || overrideCurrentCatalog) {
                    Catalog = result.Catalog;
                    onCatalog.OnNext(true);
                }

            }, error => { 
                // Catalog keeps any earlier value, and OnCatalog subscribers keep waiting.
                onCatalog.OnNext(false);
            });
        }

        public void GetStore(string storeId, Action<List<CatalogItem>> onComplete, Action<PlayFabError> onError) {
            // Only null falls back to the default store. An empty string is looked up as given,
            // whereas Purchase treats an empty id as the default.
            storeId = storeId ?? defaultStoreId;
            List<CatalogItem> store;
            if (stores.TryGetValue(storeId, out store)) {
                // A cached store calls onComplete synchronously, before GetStore returns.
                onComplete(stores[storeId]);
            } else { 
                logger.Info("Getting store [{0}] for catalog [{1}]", storeId, DefaultCatalogVersion);
                PlayFab.GetStoreItems(storeId, DefaultCatalogVersion, result => {
                    logger.Debug("Processing items in store [{0}] for catalog [{1}]", storeId, DefaultCatalogVersion);
                    // Store entries are merged with Catalog, so the catalog must already be loaded
                    // for this to succeed.
                    store = StoreToCatalog(Catalog, result.Store);
                    GetStorePostProcess(store, processedStore => { 
                        // Nothing is cached until the subclass's post-processing calls back, so a
                        // store whose processing fails is requested again on the next call.
                        stores[storeId] = processedStore;
                        onComplete(processedStore);
                    }, onError);
                }, onError);
            }
        }

        public virtual void Purchase(string itemId, string currencyCode, string storeId, Action<PlayFab.ClientModels.PurchaseItemResult> onSuccess, Action<PlayFab.PlayFabError> onError) {
            // A null or empty store id means the default store read from title data.
            if (string.IsNullOrEmpty(storeId)) {
                storeId = defaultStoreId;
            }

            List<CatalogItem> store;
            // Only stores already fetched through GetStore can be bought from by item id.
            if (!stores.TryGetValue(storeId, out store)) {
                onError(new PlayFabError() { Error = PlayFabErrorCode.StoreNotFound });
                return;
            }

            // Matches by ItemId. If a store lists the same id twice, the first entry wins.
            var item = store.FirstOrDefault(i => i.ItemId == itemId);
            if (item == null) { 
                onError(new PlayFabError() { Error = PlayFabErrorCode.ItemNotFound });
                return;
            }

            Purchase(item, currencyCode, storeId, onSuccess, onError);
        }

        public virtual void Purchase(CatalogItem item, string currencyCode, string storeId, Action<PlayFab.ClientModels.PurchaseItemResult> onSuccess, Action<PlayFab.PlayFabError> onError) {
            // A null or empty store id means the default store read from title data.
            if (string.IsNullOrEmpty(storeId)) {
                storeId = defaultStoreId;
            }

            logger.Debug("Attempting to purchase CatalogItem [{0}] with currency [{1}] in store [{2}]", item.ItemId, currencyCode, storeId);

            // The currency code "RM" hands the purchase to the subclass's real-money flow. Any
            // other code goes to PlayFab as a virtual-currency purchase.
            if (currencyCode == "RM") { 
                RealMoneyPurchase(item, storeId, onSuccess, onError);
                return;
            }
            PlayFab.PurchaseItem(item, currencyCode, storeId, onSuccess, onError);
        }

        /// <summary>
        /// Builds a new CatalogItem for each store entry in store order. Item details are copied
        /// from the catalog, while prices are taken from the store entry, so store prices override
        /// catalog prices. Every store item must exist in the catalog; otherwise c is null and the
        /// copy throws NullReferenceException.
        /// </summary>
        protected List<CatalogItem> StoreToCatalog(List<CatalogItem> catalog, List<StoreItem> store) {
            List<CatalogItem> products = new List<CatalogItem>();
            foreach (var storeItem in store) {
                CatalogItem c = catalog.Find(v => v.ItemId == storeItem.ItemId);
                products.Add(new CatalogItem() {
                    ItemId = c.ItemId,
                    ItemClass = c.ItemClass,
                    CatalogVersion = c.CatalogVersion,
                    DisplayName = c.DisplayName,
                    Description = c.Description,
                    Tags = c.Tags,
                    CustomData = c.CustomData,
                    Consumable = c.Consumable,
                    Container = c.Container,
                    Bundle = c.Bundle,
                    CanBecomeCharacter = c.CanBecomeCharacter,
                    IsStackable = c.IsStackable,
                    IsTradable = c.IsTradable,
                    ItemImageUrl = c.ItemImageUrl,
                    IsLimitedEdition = c.IsLimitedEdition,
                    InitialLimitedEditionCount = c.InitialLimitedEditionCount,
                    VirtualCurrencyPrices = storeItem.VirtualCurrencyPrices,
                    RealCurrencyPrices = storeItem.RealCurrencyPrices
                });
            }

            return products;
        }

        /// <summary>
        /// Get all Achievements for user.
        /// </summary>
        public abstract void GetUserAchievements(Dictionary<string, Achievement> achievements, Action onComplete);

        /// <summary>
        /// Subclasses receive progress as a current value out of a maximum, both unsigned.
        /// </summary>
        public abstract void UpdateProgressForAchievement(string achievementName, uint currentProgress, uint maxProgress, bool updateStore, Action<bool> onComplete);

        public abstract void ForcepUpdateAchievementState();

        /// <summary>
        /// Force-updates an achievement state progress to ABSOLUTE ZERO for a given user. Implementation may vary.
        /// </summary>
        public abstract void ResetAllStatsForUser(bool achievements);
    }
}
