/*
 * Links the current account to the device or Steam identity in two chained asynchronous stages: it
 * logs in with the custom ID, then links the platform ID obtained in Execute to that account.
 * Auto-saving is stopped at the start and restarted on every failure before the link stage. Once
 * login succeeds, the update dispatcher is deactivated and each active zone's turn dispatcher is
 * paused before the link request. Each stage attaches its handlers to the shared
 * AccountLinkService events just before its request and detaches both on either outcome. The
 * failure callback gets false for failures up to login and true for a failed link.
 */
using System;
using DIFramework;
using UnityEngine;
using Net;
using Net.Services;
using Platforms;
using Steamworks;
using UpdateDispatch;
using Net.Services.Account;
using SaveGame;
using TurnBased;

namespace Account.Commands
{
    /// <summary>
    /// Link User To Platform Command
    /// </summary>
	public class LinkAccountToPlatformCMD
	{
        private string customID;
        private AccountLinkService accountLinkService;
        private Action successHandler;
        private Action<bool> linkFailedHandler;
        private SaveGameController saveGameController;
        /// <summary>
        /// Holds the platform ID between onPlatformIDReceived and the link call in
        /// onLoginWithCustomIDSucceeded, because the login stage completes asynchronously in
        /// between.
        /// </summary>
        private string platformID;

        /// <summary>
        /// Initializes a new instance of the <see cref="LinkAccountToPlatformCMD"/> class.
        /// </summary>
        /// <param name="customID">Custom I.</param>
        /// <param name="successHandler">Success handler.</param>
        /// <param name="linkFailedHandler">Link Failed handler.</param>
		public LinkAccountToPlatformCMD(string customID, Action successHandler, Action<bool> linkFailedHandler)
		{
			this.customID = customID;
			this.successHandler = successHandler;
            this.linkFailedHandler = linkFailedHandler;

			// Services are resolved at construction, so they must already be registered in the
			// container; SetupGameContextCMD registers the AccountLinkService.
			accountLinkService = AppContext.Container.GetRegisteredInstance<AccountLinkService>();
            saveGameController = AppContext.Container.GetRegisteredInstance<SaveGameController>();
		}

        /// <summary>
        /// Execute this instance.
        /// </summary>
        public void Execute()
		{
            // Auto-saving is halted before any network step.
            saveGameController.StopAutoSaving();

			// Android and iOS use the device identifier at once; every other platform, including
			// the editor, goes through the Steam path.
			switch (Application.platform)
			{
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    onPlatformIDReceived(SystemInfo.deviceUniqueIdentifier);
                    break;
                default:
                    getIDFromPlatform();
                    break;
            }
		}

        /// <summary>
        /// Gets the ID from the platform.
        /// </summary>
        void getIDFromPlatform()
		{
            // The cast yields null when the registered Platform is not a PlatformSteam, such as
            // PlatformDev, and that case takes the failure branch below.
            PlatformSteam platformSteam = AppContext.Container.GetRegisteredInstance<Platform>() as PlatformSteam;

			if (platformSteam != null)
			{
                // On success the ticket string becomes the platform ID; the error callback
                // restores auto-saving and reports failure with false.
                platformSteam.Steam.GetAuthSessionTicket(onPlatformIDReceived, (EResult error) => 
                {
                    saveGameController.StartAutoSaving();
                    linkFailedHandler(false);
				});
			}
			else
			{
                saveGameController.StartAutoSaving();
                linkFailedHandler(false);
			}
		}

        /// <summary>
        /// Raises the platform I dreceived event.
        /// </summary>
        /// <param name="platformID">Platform I.</param>
        void onPlatformIDReceived(string platformID)
		{
            this.platformID = platformID;

            // Handlers are attached before the request is made, so a response raised during or
            // after LoginWithCustomID reaches them.
            accountLinkService.LoginWithCustomIDSucceeded += onLoginWithCustomIDSucceeded;
            accountLinkService.LoginWithCustomIDFailed += onLoginWithCustomIDFailed;
            accountLinkService.LoginWithCustomID(customID);
		}

        /// <summary>
        /// Raises the login with custom I dfailed event.
        /// </summary>
        void onLoginWithCustomIDFailed()
        {
            Debug.LogWarning("LinkAccountToPlatformCMD : Login with custom id Failed");

            saveGameController.StartAutoSaving();
            // Both handlers come off on either outcome, because the service instance is shared and
            // would otherwise call back into this command on later logins.
            accountLinkService.LoginWithCustomIDSucceeded -= onLoginWithCustomIDSucceeded;
            accountLinkService.LoginWithCustomIDFailed -= onLoginWithCustomIDFailed;
            linkFailedHandler(false);
		}

        /// <summary>
        /// Raises the login with custom ID succeeded event.
        /// </summary>
		void onLoginWithCustomIDSucceeded()
		{
            accountLinkService.LoginWithCustomIDSucceeded -= onLoginWithCustomIDSucceeded;
            accountLinkService.LoginWithCustomIDFailed -= onLoginWithCustomIDFailed;

            // Game updates and zone turn processing are halted from here on, before the link
            // request is sent.
            AppContext.Container.GetRegisteredInstance<UpdateDispatcher>().Active = false;
            AppContext.Container.GetRegisteredInstance<World.WorldController>().ActiveZoneControllers.ForEach(zoneController => zoneController.TurnDispatcher.Pause());
            
            accountLinkService.LinkSucceeded += onLinkSucceeded;
            accountLinkService.LinkFailed += onLinkFailed;
            // Same platform split as Execute, so the kind of ID matches the link call: Android and
            // iOS send device IDs, all others a Steam ticket.
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    accountLinkService.LinkAndroidDeviceID(platformID, true);
                    break;
                case RuntimePlatform.IPhonePlayer:
                    accountLinkService.LinkIosDeviceID(platformID, true);
                    break;
                default:
                    accountLinkService.LinkSteamAccount(platformID, true);
                    break;
            }
		}

        /// <summary>
        /// Raises the link failed event.
        /// </summary>
        void onLinkFailed()
        {
            Debug.LogWarning("LinkAccountToPlatformCMD : Account linking failed");
            accountLinkService.LinkSucceeded -= onLinkSucceeded;
            accountLinkService.LinkFailed -= onLinkFailed;
            // true tells the caller that login had succeeded and the failure happened at the link
            // stage.
            linkFailedHandler(true);
        }

        /// <summary>
        /// Raises the link succeeded event.
        /// </summary>
		void onLinkSucceeded()
		{
			accountLinkService.LinkSucceeded -= onLinkSucceeded;
            accountLinkService.LinkFailed -= onLinkFailed;
            // After a successful link, the account is unlinked from another provider before the
            // caller is notified.
            accountLinkService.UnlinkFromKongregate();
			successHandler();
		}
	}
}
