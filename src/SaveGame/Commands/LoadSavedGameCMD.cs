/*
 * Requests the saved game from SaveGameService and, when it arrives, applies player, guildhall and
 * quest save data in that order before invoking the completion callback. The handler is subscribed
 * just before the request and removed on the first callback, so each Execute handles one load
 * result. Exceptions while applying are logged and swallowed. The loaded data is still stored as
 * the player's last save, and the callback still fires.
 */
using UnityEngine;
using DIFramework;
using CoRoutine;

using Net.Services.SaveGame;
using Player;

namespace SaveGame.Commands
{
    public class LoadSavedGameCMD
    {

        /*********************************************************************/
        #region Variables
        private PlayerModel                                                     playerModel;
        private SaveGameService                                                 saveGameService;
        #endregion Variables
        /*********************************************************************/

        /*********************************************************************/
        #region Constructor / Init
        public LoadSavedGameCMD(System.Action onCompleteHandler)
        {
            // The callback must be non-null, because it is invoked with no null check once loading
            // finishes.
            this.onCompleteHandler = onCompleteHandler;

            playerModel             = AppContext.Container.GetRegisteredInstance<PlayerModel>();
            saveGameService         = AppContext.Container.GetRegisteredInstance<SaveGameService>();
        }
        #endregion Constructor / Init
        /*********************************************************************/

        /*********************************************************************/
        #region Execution
        private event System.Action onCompleteHandler;

        public void Execute()
        {
            // Subscribing before the request means the handler is in place even if the service
            // raises its event during LoadSavedGame.
            saveGameService.OnSavedGameLoaded += onSavedGameLoaded;
            saveGameService.LoadSavedGame();
        }

        private void onSavedGameLoaded(SaveGameData saveGameData)
        {
            saveGameService.OnSavedGameLoaded -= onSavedGameLoaded;

            try
            {
                new ApplyPlayerModelSaveDataCMD(saveGameData.PlayerModelSaveData).Execute();
                new ApplyGuildhallSaveDataCMD(saveGameData.ZoneGuildhallsSaveData).Execute();
                new ApplyQuestSaveDataCMD(saveGameData.ZoneQuestsSaveData).Execute();
            }
            catch(System.Exception e)
            {
                Debug.LogWarning("Unable to apply existing SaveGameData.\nError: " + e.Message + "\n" + e.StackTrace);
            }

            playerModel.LastSaveGameData = saveGameData;

            onCompleteHandler.Invoke();
        }
        #endregion Execution
        /*********************************************************************/
    }
}
