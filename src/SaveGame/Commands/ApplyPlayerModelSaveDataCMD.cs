/*
 * Copies a decoded player save record onto the live player model taken from the DI container:
 * gold, level, experience and the tutorial progress mask. The model is resolved once, in the
 * constructor, so Execute writes to whichever instance was registered at that moment.
 */
namespace SaveGame.Commands
{
    public class ApplyPlayerModelSaveDataCMD
    {
        /*********************************************************************/
        #region Variables
        private PlayerModelSaveData                                              playerModelSaveData;
        private Player.PlayerModel                                               playerModel;
        #endregion Variables
        /*********************************************************************/

        /*********************************************************************/
        #region Constructor
        public ApplyPlayerModelSaveDataCMD(PlayerModelSaveData playerModelSaveData)
        {
            this.playerModelSaveData = playerModelSaveData;

            playerModel = DIFramework.AppContext.Container.GetRegisteredInstance<Player.PlayerModel>();
        }
        #endregion Constructor
        /*********************************************************************/

        /*********************************************************************/
        #region Public API
        public void Execute()
        {
            playerModel.InventoryModel.GoldCurrencyAmount               = playerModelSaveData.GoldCurrencyAmount;

            // Level is set before experience is added. Experience goes through AddExperience
            // rather than a plain assignment, so whatever that method does with the amount runs
            // against the restored level.
            playerModel.PlayerLevelModel.SetLevel(playerModelSaveData.Level);
            playerModel.PlayerLevelModel.AddExperience(playerModelSaveData.Experience);

            playerModel.TutorialProgressData.ProgressMask = playerModelSaveData.TutorialProgressMask;
        }
        #endregion Public API
        /*********************************************************************/
    }
}
