/*
 * An editor asset that builds a serializable ZoneModel from the zone scene currently open.
 * SetupModelsFromCurrentScene finds the scene's ZoneView, names both it and the model after the
 * active scene, and walks the view tree. Each city view becomes one CityModel, holding guildhall
 * models copied from guildhall views and quest node models copied from quest node views,
 * prerequisites included. The result replaces ZoneModel outright. It throws when the scene has no
 * ZoneView or a city object has no name.
 */
using System;
using World.Zones.Cities;
using World.Zones.Guildhalls;
using World.Zones.Quests;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace World.Zones
{
    public class ZoneEditorData : ScriptableObject
    {
        public const string ZONE_NAME_PREFIX = "zone";

        public ZoneModel ZoneModel;

        public const string ZONE_EDITOR_DATA_PATH = "_/Scenes/zones/";
        public const string ZONE_EDITOR_DATA_FILE_SUFFIX = "_ZoneEditorData";
        public const string ZONE_EDITOR_DATA_FILE_EXTENSION = ".asset";
        
        public void SetupModelsFromCurrentScene()
        {
            var zoneView = FindObjectOfType<ZoneView>();

            if (zoneView == null) {throw new Exception("Zone Scene  must contain GameObject with ZoneView Component.");}

            var sceneName = SceneManager.GetActiveScene().name;
            // The scene name becomes the ID of both view and model. For ZoneController to accept
            // it, the scene must be named "zone" followed by a number up to 255.
            zoneView.ID = sceneName;
            var zoneModel = setupZoneModel(zoneView);

            zoneModel.ID = sceneName;
            zoneModel.zoneTitle = zoneView.zoneTitle;
            ZoneModel = zoneModel;
        }

        private ZoneModel setupZoneModel(ZoneView zoneView)
        {
            var zoneModel = new ZoneModel();
            var cityModels = new CityModel[zoneView.CityZoneViews.Length];

            for (var i = 0; i < zoneView.CityZoneViews.Length; i++)
            {
                // Cities follow the order of CityZoneViews, and the loop index becomes each city's
                // ZoneBasedIndex.
                cityModels[i] = createCityModelFromView(zoneView.CityZoneViews[i], i);
            }

            zoneModel.CityModels = cityModels;
            return zoneModel;
        }

        private CityModel createCityModelFromView(CityZoneView cityZoneView, int cityIndex)
        {
            var cityModel = new CityModel();
            cityModel.ZoneBasedIndex = cityIndex;

            if (string.IsNullOrEmpty(cityZoneView.gameObject.name))
            {
                throw new Exception("City GameObject in scene doesn't have a name.");
            }

            // The city's ID is its GameObject name, the same name ZoneView.GetCityZoneViewByID
            // matches against.
            cityModel.ID = cityZoneView.gameObject.name;

            var guildhallModels = new GuildhallModel[cityZoneView.GuildhallZoneViews.Length];

            for (var i = 0; i < cityZoneView.GuildhallZoneViews.Length; i++)
            {
                guildhallModels[i] = createGuildhallModel(cityZoneView.GuildhallZoneViews[i]);
            }

            cityModel.GuildhallModels = guildhallModels;

            var questNodeModels = new QuestNodeModel[cityZoneView.QuestNodeZoneViews.Length];

            for (var i = 0; i < cityZoneView.QuestNodeZoneViews.Length; i++)
            {
                questNodeModels[i] = new QuestNodeModel();
                questNodeModels[i].Difficulty = cityZoneView.QuestNodeZoneViews[i].Difficulty;
                questNodeModels[i].AvailableQuestModels = cityZoneView.QuestNodeZoneViews[i].AvailableQuests;
                // Unlike a city, a quest node takes its ZoneBasedIndex from the view, not from its
                // position in the array.
                questNodeModels[i].ZoneBasedIndex = cityZoneView.QuestNodeZoneViews[i].ZoneBasedIndex;

                var questNode = cityZoneView.QuestNodeZoneViews[i];
                questNodeModels[i].QuestNodePrereqModels = new QuestNodePrereqModel[questNode.QuestNodePrerequisites.Length];
                
                for (var j = 0; j < questNode.QuestNodePrerequisites.Length; j++)
                {
                	// A prerequisite records the required node's ZoneBasedIndex and a
                	// ZeroBasedMinLevel, linking nodes by index rather than by view reference.
                	var prereqModel = new QuestNodePrereqModel()
                    {
                        QuestNodeZoneBasedIndex = questNode.QuestNodePrerequisites[j].QuestNodeZoneView.ZoneBasedIndex,
                        ZeroBasedMinLevel = questNode.QuestNodePrerequisites[j].ZeroBasedMinLevel
                    };
                    
                    questNodeModels[i].QuestNodePrereqModels[j] = prereqModel;
                }
            }

            cityModel.QuestNodeModels = questNodeModels;

            return cityModel;
        }

        private GuildhallModel createGuildhallModel(GuildhallZoneView guildhallZoneView)
        {
            // Copies the guildhall view's tuning values one by one; StartingCapacity is stored as
            // InitialCapacity.
            return new GuildhallModel()
            {
                InitialCapacity = guildhallZoneView.StartingCapacity,
                MaxCapacity = guildhallZoneView.MaxCapacity,
                CapacityInitialCost = guildhallZoneView.CapacityInitialCost,
                CapacityIncreaseCostPerLevel = guildhallZoneView.CapacityIncreaseCostPerLevel,
                MinSpawnTurns = guildhallZoneView.MinSpawnTurns,
                InitialSpawnTurns = guildhallZoneView.InitialSpawnTurns,
                SpawnTimeInitialCost = guildhallZoneView.SpawnTimeInitialCost,
                SpawnTimeIncreaseCostPerLevel = guildhallZoneView.SpawnTimeIncreaseCostPerLevel
            };
        }
    }
}
