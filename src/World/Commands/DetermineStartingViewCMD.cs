using DIFramework;
using Tutorial;
using UI.Commands;
using UnityEngine;
using UnityEngine.SceneManagement;
using Player;

namespace World.Commands
{
    public class DetermineStartingViewCMD
    {
        const string INITIAL_ZONE_ID = "zone0";

        private TutorialProgressData tutorialProgressData;

        public DetermineStartingViewCMD()
        {
            tutorialProgressData = AppContext.Container.GetRegisteredInstance<PlayerModel>().TutorialProgressData;
        }

        public void Execute()
        {
            //If we've made it past the opening World Map animation, then we're ready to show that, instead of the dock view
            if (tutorialProgressData.IsStepComplete(TutorialStep.OPEN_WORLD_MAP_9))
            {
                new ShowWorldMapUICMD().Execute();
                return;
            }

            new LoadZoneViewCMD(INITIAL_ZONE_ID).Execute();
        }
    }
}
