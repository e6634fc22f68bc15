/*
 * Saves the game on a timer and on request. A coroutine waits 600 seconds and then calls SaveGame,
 * which can also be called directly. SaveGame cancels the pending timer and counts requests in
 * numWaits. The first request starts a debounce coroutine that waits two seconds per pending
 * request until the count drains, then asks PlayFabTimeService for the server time. With that time
 * it builds SaveGameData from the world and player models and hands it to SaveGameService. When
 * the service reports the save, the data becomes the player's last save and the timer restarts. A
 * timestamp error also restarts the timer, without saving.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DIFramework;
using CoRoutine;

using World;
using Player;

using Net.Services.SaveGame;
using Net.Services.Title;

namespace SaveGame
{
    /// <summary>
    /// Responsible for automatically saving the state of the game (to playfab).
    /// </summary>
    public class SaveGameController
    {
        /// <summary>
        /// Raised on every SaveGame call, including requests that merge into a save already
        /// waiting, while onSaveCompleted fires once per completed save.
        /// </summary>
        public event Action                                                     onSaveStarted;
        public event Action                                                     onSaveCompleted;

        private const int                                                       SECONDS_TO_DELAY_BETWEEN_SAVES = 600;
        private const int                                                       ADDITIONAL_SAVE_TIME_DELAY = 2;

        /*********************************************************************/
        #region Variables
        private CoRoutineRunner                                                 coRoutineRunner;
        private WorldModel                                                      worldModel;
        private PlayerModel                                                     playerModel;

        private SaveGameService                                                 saveGameService;
        private PlayFabTimeService                                              playFabTimeService;

        /// <summary>
        /// Handle of the pending delay coroutine, kept so SaveGame and StopAutoSaving can cancel
        /// it. It is null when no timer is pending.
        /// </summary>
        private System.Collections.IEnumerator                                  saveGameEnumerator;

        /// <summary>
        /// Count of save requests the debounce loop has not yet absorbed. While it is 0, no
        /// debounce loop is waiting.
        /// </summary>
        private int                                                             numWaits                = 0;

        private SaveGameData                                                    saveGameData;
        #endregion Variables
        /*********************************************************************/

        /*********************************************************************/
        #region Init
        public SaveGameController()
        {
            coRoutineRunner                                                     = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();
            saveGameService                                                     = AppContext.Container.GetRegisteredInstance<SaveGameService>();
            worldModel                                                          = AppContext.Container.GetRegisteredInstance<WorldModel>();
            playerModel                                                         = AppContext.Container.GetRegisteredInstance<PlayerModel>();
            playFabTimeService                                                  = AppContext.Container.GetRegisteredInstance<PlayFabTimeService>();

            // Subscribed for the controller's lifetime, so any OnGameSaved from the service lands
            // in onGameDataSaved.
            saveGameService.OnGameSaved                                        += onGameDataSaved;

            // Starting here means the first automatic save comes 600 seconds after construction.
            StartAutoSaving();
        }
        #endregion Init
        /*********************************************************************/

        /*********************************************************************/
        #region SaveGame Logic
        public void StartAutoSaving()
        {
            // The same enumerator instance is kept so it can later be passed to StopCoroutine.
            // Calling this while a timer is pending replaces the handle, and only the newest timer
            // can then be stopped.
            saveGameEnumerator = SaveGameDelay();
            coRoutineRunner.StartCoroutine(saveGameEnumerator);
        }

        private System.Collections.IEnumerator SaveGameDelay()
        {
            yield return new WaitForSeconds(SECONDS_TO_DELAY_BETWEEN_SAVES);
            SaveGame();
        }

        public void SaveGame()
        {
            //Starts the save and will return after the server returns the data.. Because it's an async process
            if(onSaveStarted != null)
            {
                onSaveStarted.Invoke();
            }

            if(saveGameEnumerator != null)
            {
                coRoutineRunner.StopCoroutine(saveGameEnumerator);
                saveGameEnumerator = null;
            }

            numWaits++;

            // Only the first request of a burst starts the debounce coroutine, and later ones add
            // two more seconds of waiting. For example, three calls within two seconds push
            // numWaits to 3, and the loop decrements once per 2-second wait, so the save begins
            // about 6 seconds after the first call.
            if(numWaits == 1)
            {
                 coRoutineRunner.StartCoroutine(WaitForAdditionalAndSave());
            }
        }

        private System.Collections.IEnumerator WaitForAdditionalAndSave()
        {
            while(numWaits > 0)
            {
                yield return new WaitForSeconds(ADDITIONAL_SAVE_TIME_DELAY);
                numWaits--;
            }

            // Handlers are attached just before the request and detached in both result handlers,
            // so each debounce acts on one timestamp response.
            playFabTimeService.TimestampReceived += GetServerDateTimeResult;
            playFabTimeService.TimestampError += GetTimestampError;
            playFabTimeService.GetTimestamp();
        }

        private void GetTimestampError(string errorMessage)
        {
            playFabTimeService.TimestampReceived -= GetServerDateTimeResult;
            playFabTimeService.TimestampError -= GetTimestampError;

            Debug.LogError("SaveGameController : GetTimestampError : Playfab Error : " + errorMessage);
            // A failed timestamp skips this save but restarts the 600-second timer.
            StartAutoSaving();
        }

        /// <summary>
        /// Called when the server date/time is returned from the Playfab API. We use this data as our timestamp
        /// and save the game to the server.
        /// </summary>
        public void GetServerDateTimeResult(DateTime serverDateTime)
        {
            playFabTimeService.TimestampReceived -= GetServerDateTimeResult;
            playFabTimeService.TimestampError -= GetTimestampError;

            // The server time, not the device clock, becomes the save's timestamp.
            saveGameData = SaveGameData.FromModels(worldModel, playerModel, serverDateTime);

            Debug.Log("Saving Game -- WaitForAdditionalAndSave");
            saveGameService.SaveGame(saveGameData);
        }

        private void onGameDataSaved()
        {
            // saveGameData is the field set in GetServerDateTimeResult, so this records the most
            // recently built save.
            playerModel.LastSaveGameData = saveGameData;
            if(onSaveCompleted != null)
            {
                onSaveCompleted.Invoke();
            }

            // Restarting after each completed save keeps automatic saves 600 seconds after the
            // last success.
            StartAutoSaving();
        }

        /// <summary>
        /// Only cancels the pending timer. A debounce or timestamp request already under way still
        /// completes, and onGameDataSaved then starts the timer again.
        /// </summary>
        public void StopAutoSaving()
        {
            if(saveGameEnumerator != null)
            {
                coRoutineRunner.StopCoroutine(saveGameEnumerator);
                saveGameEnumerator = null;
            }
        }
        #endregion SaveGame Logic
        /*********************************************************************/
    }
}
