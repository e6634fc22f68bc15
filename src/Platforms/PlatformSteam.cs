/*
 * Platform variant for the Steam build. Init fails with an InitializationException when the Steam
 * client API cannot start. Sign-in sends a Steam auth session ticket to PlayFab; real-money
 * purchases are paid through Steam, and only an order that Steam reports as authorized is
 * confirmed. Achievements are Steam user stats.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using Steamworks;

namespace Platforms {
    public class PlatformSteam : Platform {
        public SteamConnection Steam { get; private set; }

        public PlatformSteam() {}
        public override bool IsLoggedInAsGuest { get { return false; } }

        protected override Platform InitPlatform() {
            PlatformType = PlatformType.Steam;
            if (!SteamAPI.Init()) {
                logger.Error("SteamAPI.Init failed");
                throw new InitializationException("SteamAPI.Init failed");
            }
            Steam = new SteamConnection();
            logger.Info("Steam user [{0}]", SteamFriends.GetPersonaName());
            return this;
        }

        protected override void DisposePlatform() {
            if (Steam != null) {
                Steam.Dispose();
            }
        }

        public override bool EnabledForPlatform(PlatformType platformType) {
            return platformType == PlatformType.Steam;
        }

        /// <summary>
        /// Also used by the renewal timers with null callbacks. A failure pushes false into onLogin.
        /// </summary>
        public override void Login(Action<LoginResult> onLogin, Action<PlayFab.PlayFabError> onError) {
            Steam.GetAuthSessionTicket(ticket => {
                PlayFab.LoginWithSteam(ticket, res => {
                    this.onLogin.OnNext(true);
                    if (onLogin != null) onLogin(res);
                }, error => {
                    this.onLogin.OnNext(false);
                    if (onError != null) onError(error);
                });
            }, result => {
                logger.Error("Steam auth session ticket failed [{0}]", result);
                this.onLogin.OnNext(false);
                if (onError != null) onError(new PlayFab.PlayFabError() { Error = global::PlayFab.PlayFabErrorCode.InvalidSteamTicket, ErrorMessage = result.ToString() });
            });
        }

        protected override void RealMoneyPurchase(CatalogItem item, string storeId, Action<PurchaseItemResult> onSuccess, Action<PlayFab.PlayFabError> onError) {
            PlayFab.StartPurchase(item, storeId, order => {
                Callback<MicroTxnAuthorizationResponse_t> authorization = null;
                authorization = Callback<MicroTxnAuthorizationResponse_t>.Create(response => {
                    if (response.m_ulOrderID.ToString() != order.OrderId) return;
                    authorization.Unregister();
                    if (response.m_bAuthorized == 1) {
                        PlayFab.ConfirmPurchase(order.OrderId, res => onSuccess(new PurchaseItemResult() { Items = res.Items }), onError);
                    } else {
                        logger.Warning("Steam purchase of [{0}] not authorized", item.ItemId);
                        onError(new PlayFab.PlayFabError() { Error = global::PlayFab.PlayFabErrorCode.PaymentNotAuthorized, ErrorMessage = "Purchase not authorized" });
                    }
                });
                PlayFab.PayForPurchase(order.OrderId, "Steam", "RM", res => {}, error => {
                    authorization.Unregister();
                    onError(error);
                });
            }, onError);
        }

        public override void GetStorePostProcess(List<CatalogItem> storeItems, Action<List<CatalogItem>> onComplete, Action<PlayFab.PlayFabError> onError) {
            onComplete(storeItems);
        }

        public override void GetUserAchievements(Dictionary<string, Achievement> achievements, Action onComplete) {
            Callback<UserStatsReceived_t> received = null;
            received = Callback<UserStatsReceived_t>.Create(result => {
                received.Unregister();
                if (result.m_eResult != EResult.k_EResultOK) {
                    logger.Warning("Steam stats not received [{0}]", result.m_eResult);
                    return;
                }
                foreach (var pair in achievements) {
                    bool achieved;
                    if (SteamUserStats.GetAchievement(pair.Key, out achieved)) {
                        pair.Value.Achieved = achieved;
                    }
                }
                onComplete();
            });
            if (!SteamUserStats.RequestCurrentStats()) {
                received.Unregister();
                logger.Warning("Steam stats request failed");
            }
        }

        public override void UpdateProgressForAchievement(string achievementName, uint currentProgress, uint maxProgress, bool updateStore, Action<bool> onComplete) {
            bool granted = false;
            if (currentProgress >= maxProgress) {
                granted = SteamUserStats.SetAchievement(achievementName);
            } else {
                SteamUserStats.IndicateAchievementProgress(achievementName, currentProgress, maxProgress);
            }
            if (updateStore) {
                SteamUserStats.StoreStats();
            }
            onComplete(granted);
        }

        public override void ForcepUpdateAchievementState() {
            SteamUserStats.StoreStats();
        }

        public override void ResetAllStatsForUser(bool achievements) {
            SteamUserStats.ResetAllStats(achievements);
            SteamUserStats.StoreStats();
        }
    }
}
