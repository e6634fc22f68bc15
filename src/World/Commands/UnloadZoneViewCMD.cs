/*
 * Hides the visible zone, reversing LoadZoneViewCMD. It clears the view references held by every
 * city, guildhall and quest node controller of that zone, unloads the scene named by the zone ID
 * and clears WorldController.VisibleZoneController. The controllers stay active, so the zone keeps
 * its state while hidden.
 */
using System;
using AppSceneManagement;
using DIFramework;
using UnityEngine;
using UnityEngine.SceneManagement;
using World.Zones;
using World.Zones.Guildhalls;
using World.Zones.Cities;
using World.Zones.Quests;

namespace World.Commands 
{
    public class UnloadZoneViewCMD
    {
        private AppSceneController appSceneController;
        private WorldController worldController;

        public UnloadZoneViewCMD()
        {
            this.worldController = AppContext.Container.GetRegisteredInstance<WorldController>();
        }

        public void Execute()
        {
            ZoneController zoneController = worldController.VisibleZoneController;
            // With no visible zone this only warns and returns. LoadZoneViewCMD, by contrast,
            // throws when a zone is already visible.
            if (zoneController == null)
            {
                Debug.LogWarning("No zone to unload.");
                return;
            }

            for (int i = 0; i < zoneController.CityControllers.Count; ++i)
            {
                CityController currentCityController = zoneController.CityControllers[i];

                // Views are nulled before the scene goes away. Code such as GrantQuestRewardSCMD
                // checks for a null view to decide whether to play visuals.
                currentCityController.CityZoneView = null;

                for (int j = 0; j < currentCityController.NumGuildhallControllers; ++j)
                {
                    currentCityController.GetGuildhallController(j).GuildhallZoneView = null;
                }

                for (int j = 0; j < currentCityController.NumQuestNodeControllers; ++j)
                {
                    QuestNodeController questNodeController = currentCityController.GetQuestNodeController(j);
                    questNodeController.QuestNodeZoneView = null;
                }
            }

            // The scene name is the zone ID, as in LoadZoneViewCMD.
            SceneManager.UnloadScene(zoneController.ID);
            // Clearing this lets LoadZoneViewCMD run again.
            worldController.VisibleZoneController = null;
        }
    }
}
