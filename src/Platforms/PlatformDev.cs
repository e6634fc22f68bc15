/*
 * Platform variant for use without a store. Its own initialization adds nothing, store items pass
 * through unchanged, real-money purchases fail at once and achievement calls only log a warning.
 * Sign-in goes through the custom-id overload, which marks the base class as logged in so that its
 * first-login setup runs.
 */
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

namespace Platforms {
    public class PlatformDev : Platform {
        public PlatformDev() {}
        public override bool IsLoggedInAsGuest { get { return false; } }

        protected override Platform InitPlatform() {
            return this;
        }
        protected override void RealMoneyPurchase(CatalogItem item, string storeId, Action<PlayFab.ClientModels.PurchaseItemResult> onSuccess, Action<PlayFab.PlayFabError> onError) { 
            // Reports NotImplemented synchronously. Purchases in any currency other than "RM"
            // still reach PlayFab through the base class.
            onError.Invoke(new PlayFab.PlayFabError() { Error = global::PlayFab.PlayFabErrorCode.NotImplemented });
        }

        protected override void DisposePlatform() {}

        public override bool EnabledForPlatform(PlatformType platformType) {
            return false;
        }
        /// <summary>
        /// Empty, so the base class's renewal and retry timers, which call Login() without a custom
        /// id, send nothing for this variant.
        /// </summary>
        public override void Login(Action<LoginResult> onLogin, Action<PlayFab.PlayFabError> onError) {}
        public void Login(string customId, Action<LoginResult> onLogin, Action<PlayFab.PlayFabError> onError) {
            // Pushing true into onLogin fires the base class's OnLogin handlers, which set up
            // session renewal and load the default catalog, before the caller's own callback runs.
            PlayFab.LoginWithCustomId(customId, (res) => {this.onLogin.OnNext(true); onLogin(res); }, onError);
        }

        public override void GetStorePostProcess(List<CatalogItem> storeItems, System.Action<System.Collections.Generic.List<CatalogItem>> onComplete, System.Action<PlayFab.PlayFabError> onError)
        {
            // Returned unchanged, so GetStore caches exactly the list that StoreToCatalog built.
            onComplete(storeItems);
        }

        public override void UpdateProgressForAchievement(string achievementName, uint currentProgress, uint maxProgress, bool updateStore, Action<bool> onComplete) {
            UnityEngine.Debug.LogWarning("UpdateProgressForAchievement in PlatformDev not implemented");
        }
        public override void ForcepUpdateAchievementState() {
            UnityEngine.Debug.LogWarning("ForcepUpdateAchievementState in PlatformDev not implemented");
        }

        public override void GetUserAchievements(Dictionary<string, Achievement> achievements, Action onComplete) {
            UnityEngine.Debug.LogWarning("GetUserAchievements in PlatformDev not implemented");
        }
        public override void ResetAllStatsForUser(bool achievements) {
            UnityEngine.Debug.LogWarning("ResetAllStatsForUser in PlatformDev not implemented");
        }
    }

}
