/*
 * Watches for Steam server disconnects and, when the reason is a login on another machine, stops
 * auto-saving, pauses each active zone's turn dispatcher and shows a warning. The callback object
 * is kept in a field so that the handler can unregister itself.
 */
using System;
using DIFramework;
using Steamworks;
using UnityEngine;

namespace Account
{
    /// <summary>
    /// Steam session controller.
    /// </summary>
    public class SteamSessionController : ISingleSessionController
    {
        const string ERROR_MESSAGE = "Logged in on another machine. \nYou have been disconnected.";
        Callback<SteamServersDisconnected_t> userDisconnectedCallback;

        /// <summary>
        /// Initializes a new instance of the <see cref="Account.SteamSessionController"/> class.
        /// </summary>
        public SteamSessionController()
        {}

        /// <summary>
        /// Listens for the player being disconnected from the Steam servers.
        /// </summary>
        public void ListenForPlayerDisconnected()
        {
            // SetupGameContextCMD calls this once at boot, and only for the Steam platform.
            userDisconnectedCallback = Callback<SteamServersDisconnected_t>.Create(result =>
                {
                    if (result.m_eResult == EResult.k_EResultLoggedInElsewhere)
                    {
                        SaveGame.SaveGameController saveGameController = AppContext.Container.GetRegisteredInstance<SaveGame.SaveGameController>();
                        saveGameController.StopAutoSaving();

                        World.WorldController worldController = AppContext.Container.GetRegisteredInstance<World.WorldController>();
                        for (int i = 0; i < worldController.ActiveZoneControllers.Count; ++i)
                        {
                            worldController.ActiveZoneControllers[i].TurnDispatcher.Pause();
                        }

                        new UI.Commands.ShowWarningUIViewCMD(ERROR_MESSAGE, false).Execute();

                        // Unregistering after the first forced disconnect keeps the warning from
                        // appearing again.
                        userDisconnectedCallback.Unregister();
                    }
                    else if (result.m_eResult == EResult.k_EResultAlreadyLoggedInElsewhere)
                    {
                        // An already-logged-in-elsewhere result is only logged and play goes on;
                        // every other result is ignored.
                        Debug.Log("User Already logged in somewhere else");
                    }
                });
        }
    }
}
