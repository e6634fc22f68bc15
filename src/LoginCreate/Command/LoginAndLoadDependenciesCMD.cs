/*
 * Runs the login scene's startup chain as a series of callbacks. It fades the view in, signs in
 * through the platform and checks the client version. It then loads the catalogue and player data,
 * registers buff queries and item setup, fades out and switches additively to the world scene.
 * Each step starts only from the previous step's callback. A guest session, a failed login or a
 * failed version check stops the chain at that point.
 */
using System;
using DIFramework;
using Inventory.Commands;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using AppSceneManagement;
using Inventory.Guildians.Commands;
using Utils;
using Player.Commands;
using Player;

namespace LoginCreate.Command
{
    public class LoginAndLoadDependenciesCMD
    {
        private const float FADE_OUT_DELAY_SEC = 1.5f;

        private ClientVersion.ClientVersionController clientVersionController;
        private LoginCreateView loginCreateView;
        private Platforms.Platform platform;
        private string playFabID;

        public LoginAndLoadDependenciesCMD()
        {
            clientVersionController = AppContext.Container.GetRegisteredInstance<ClientVersion.ClientVersionController>();
            platform = AppContext.Container.GetRegisteredInstance<Platforms.Platform>();
            loginCreateView = UnityEngine.Object.FindObjectOfType<LoginCreateView>();
        }

        public void Execute()
        {
            new FadeLoginViewCMD(loginCreateView, 0f, 1f, 1, onFadeInComplete).Execute();
        }

        // Platform Login
        private void onFadeInComplete()
        {
            // The dev platform logs in with an ID made from the hash of the machine's MAC address
            // instead of platform credentials.
            if (platform is Platforms.PlatformDev)
            {
                string MAC = NetUtils.GetMacAddress();
                Debug.Log("Login with MAC ADDRESS");
                string customID = BitConverter.ToInt32(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(MAC)), 0).ToString();
                (platform as Platforms.PlatformDev).Login(customID, onLoginCompleted, onLoginFailed);

            }
            else
            {
                // Guests are shown the login-required panel, and nothing further runs from here.
                if(platform.IsLoggedInAsGuest) {
                    loginCreateView.LoginRequiredContainer.gameObject.SetActive(true);
                    return;
                }
                
                platform.Login(onLoginCompleted, onLoginFailed);
            }
        }

        private void onLoginCompleted(LoginResult loginResult)
        {
            // Kept until player data arrives, when it is stored on the player model.
            playFabID = loginResult.PlayFabId;

            clientVersionController.TitleVersionChecked += OnTitleVersionChecked;
            clientVersionController.Startup();
        }

        private void OnTitleVersionChecked(bool versionOK) {
            // Unsubscribing first means a later version check cannot start the catalogue load
            // again.
            clientVersionController.TitleVersionChecked -= OnTitleVersionChecked;

            if (!versionOK) {
                loginCreateView.gameObject.SetActive(false);
                return;
            }

            new LoadCatalogCMD(onCatalogLoaded).Execute();
        }

        private void onLoginFailed(PlayFabError error)
        {
            loginCreateView.LoginErrorText.gameObject.SetActive(true);
        }

        private void onCatalogLoaded()
        {
            new LoadPlayerDataCMD(onPlayerModelLoaded).Execute();
        }

        private void onPlayerModelLoaded(PlayerModel playerModel)
        {
            playerModel.playFabID = playFabID;

            // Registered before the item setup commands run and before the world scene loads.
            AppContext.Instance.DependencyContainer.RegisterInstance<BuffQueryController>(new BuffQueryController(playerModel));

            new SetupGuildianItemStatsUpdaterCMD().Execute();
            new SetupFirstTimeItemRewardControllerCMD().Execute();

            // Fades the overlay back to opaque after a 1.5 s delay, which the cancel button can
            // skip.
            new FadeLoginViewCMD(loginCreateView, 1f, 0f, 0.5f, onFadeOutComplete, FADE_OUT_DELAY_SEC).Execute();
        }

        private void onFadeOutComplete()
        {
            AppContext.Container.GetRegisteredInstance<AppSceneController>().TransitionToSceneAdditive(AppScene.WORLD);
        }
    }
}
