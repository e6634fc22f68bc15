/*
 * Starts the world scene. Awake returns to the "Boot" scene when the container lacks a
 * CoRoutineRunner. Run starts a chain in which each step begins in the previous step's callback:
 * world setup, saved-game load, analytics, offline progress UI and tutorial setup. The chain ends
 * with unlock controllers, achievements, HUD, the starting view and the tutorial start.
 */
using System;
using AppSceneManagement;
using DIFramework;
using UnityEngine;
using World.Commands;
using World.Zones;
using World.Zones.Cities;
using World.Zones.Quests;
using Inventory.Guildians;
using SaveGame.Commands;
using Unlocks.Commands;
using GuildQuestAchievements;
using UI.Commands;
using UnityEngine.SceneManagement;
using Tutorial;
using Tutorial.Commands;
using UI.Hud;
using GuildQuestAnalytics;

namespace World
{
    public class WorldSceneStartup : MonoBehaviour, IAppSceneStartupItem
    {
        public WorldSceneStartup()
        {
        }

        public void Awake()
        {
            DependencyContainer container = AppContext.Instance.DependencyContainer;

            //NOTE: we boot back to boot scene if the container is clear...
            if (!container.HasRegisteredInstance<CoRoutine.CoRoutineRunner>())
            {
                // A missing CoRoutineRunner is taken as a sign that boot registration hasn't
                // happened. LoadScene without a mode replaces the loaded scenes.
                SceneManager.LoadScene("Boot");
            }
        }

        public void Run()
        {
            // This registers the world services that later steps read from the container.
            new SetupWorldCMD().Execute();
            
            new LoadSavedGameCMD(onSavedGameLoaded).Execute();
        }

        private void onSavedGameLoaded()
        {
            //startup analytics...
            AnalyticsController analyticsController = AppContext.Container.GetRegisteredInstance<AnalyticsController>();
            analyticsController.ListenToPlayerEvents();

            //build the offline progress...
            new ShowOfflineProgressUICMD(onOfflineProgressCompleted).Execute();
        }

        private void onOfflineProgressCompleted()
        {
            new SetupTutorialsCMD(onTutorialSetupCompleted).Execute();
        }

        private void onTutorialSetupCompleted()
        {
            new SetupItemUnlockControllersCMD().Execute();
            new SetupGuildQuestAchievementsCMD().Execute();

            new ShowHudUICMD().Execute();
            new DetermineStartingViewCMD().Execute();

            // The tutorial starts last, after the HUD and the starting view have been set up.
            AppContext.Container.GetRegisteredInstance<TutorialController>().Start();
        }
    }
}
