/*
 * Makes one zone visible. Execute loads the scene named by the zone ID additively. When the load
 * callback fires, it finds the ZoneView in the loaded scenes and attaches its child views to the
 * zone, city, guildhall and quest node controllers that are already active. Only one zone may be
 * visible at a time, so UnloadZoneViewCMD must run before another zone is loaded. The command
 * finishes by recording the visible zone and starting the zone music.
 */
using System;
using AppSceneManagement;
using DIFramework;
using World.Zones;
using World.Zones.Cities;
using World.Zones.Quests;
using UnityEngine;
using Sounds;

namespace World.Commands 
{
    public class LoadZoneViewCMD
    {
        private string zoneID;
        private AppSceneController appSceneController;
        private WorldController worldController;

        public LoadZoneViewCMD(string zoneID)
        {
            this.zoneID = zoneID;

            this.appSceneController = AppContext.Container.GetRegisteredInstance<AppSceneController>();
            this.worldController = AppContext.Container.GetRegisteredInstance<WorldController>();
        }

        public void Execute()
        {
            if (worldController.VisibleZoneController != null)
            {
                // A second load throws instead of stacking scenes. Unload the visible zone first.
                throw new Exception("A zone is already visible (" + worldController.VisibleZoneController.ID + ").  Must unload first.");
            }

            appSceneController.AdditiveSceneLoaded += onZoneSceneLoaded;
            // The zone ID doubles as the scene name.
            appSceneController.LoadSceneAdditiveAsync(zoneID);
        }

        private void onZoneSceneLoaded(AdditiveAppSceneRoot additiveAppSceneRoot)
        {
            // Unsubscribing first stops later additive loads from re-running this wiring.
            appSceneController.AdditiveSceneLoaded -= onZoneSceneLoaded;

            // This finds the first loaded ZoneView, so the zone scene is expected to supply one.
            ZoneView zoneView = GameObject.FindObjectOfType<ZoneView>();

            if (zoneView == null)
            {
                throw new Exception("Zone Scene " + zoneID + " must contain GameObject with ZoneView Component.");    
            }

            // The zone must already be active in WorldController, because GetZoneControllerByID
            // returns null otherwise.
            ZoneController zoneController = worldController.GetZoneControllerByID(zoneID);
            zoneController.zoneView = zoneView;

            for (int i = 0; i < zoneController.CityControllers.Count; ++i)
            {
                CityController currentCityController = zoneController.CityControllers[i];

                for (int j = 0; j < currentCityController.NumGuildhallControllers; ++j)
                {
                    // Guildhall views are found through the city's ID, but the city view on the
                    // next line is matched by index i. CityZoneViews must therefore follow the
                    // order of CityControllers.
                    currentCityController.GetGuildhallController(j).GuildhallZoneView = zoneView.GetCityZoneViewByID(currentCityController.ID).GuildhallZoneViews[j];
                }

                currentCityController.CityZoneView = zoneView.CityZoneViews[i];

                //set the correct model into our views...
                for (int j = 0; j < currentCityController.NumQuestNodeControllers; ++j)
                {
                    QuestNodeController questNodeController = currentCityController.GetQuestNodeController(j);
                    // Quest node views are paired with controllers by index j.
                    questNodeController.QuestNodeZoneView = currentCityController.CityZoneView.QuestNodeZoneViews[j];
                    questNodeController.QuestNodeZoneView.Reset();
                }
            }

            // This is set last, so the guard in Execute only sees a zone after it is fully wired.
            worldController.VisibleZoneController = zoneController;

            SoundController.PlayZoneMusic();
        }
    }
}
