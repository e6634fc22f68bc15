/*
 * Builds the runtime controllers for one zone from its model. It creates a ZoneController, then
 * for every city a CityController holding guildhall and quest node controllers that share the
 * zone's TurnDispatcher. Each quest node is also registered on the zone model and zone controller.
 * It then resets every quest's level to zero and hands the model and controller to the completion
 * callback synchronously.
 */
using World.Zones.Quests;
using World.Zones.Cities;
using World.Zones;
using World.Zones.Guildhalls;
using System;
using UnityEngine;
using World.Zones.Guildians;

namespace World.Commands
{
    public class BuildZoneCMD
    {
        private ZoneModel zoneModel;
        private Action<ZoneModel, ZoneController> onCompleteHandler;

        public BuildZoneCMD(ZoneModel zoneModel, Action<ZoneModel, ZoneController> onCompleteHandler)
        {
            this.zoneModel = zoneModel;
            this.onCompleteHandler = onCompleteHandler;
        }

        public void Execute()
        {
            ZoneController zoneController = new ZoneController(zoneModel);

            for (int i = 0; i < zoneModel.CityModels.Length; i++)
            {
                CityModel cityModel = zoneModel.CityModels[i];
                CityController cityController = new CityController(zoneModel.CityModels[i]);

                for (int j = 0; j < cityModel.GuildhallModels.Length; j++)
                {
                    // Each guildhall model is set up before its controller is created from it.
                    cityModel.GuildhallModels[j].InitialSetup();
                    GuildhallController guildhallController = new GuildhallController(cityModel.GuildhallModels[j], zoneController.TurnDispatcher);

                    cityController.AddGuildhallController(guildhallController);
                }

                for (int j = 0; j < cityModel.QuestNodeModels.Length; j++)
                {
                    QuestNodeController questNodeController = new QuestNodeController(cityModel.QuestNodeModels[j], zoneController.TurnDispatcher);
                    cityController.AddQuestNodeController(questNodeController);

                    // Each node is tagged with the zone's ID, then added to the zone's flat node
                    // list used by the info panel and the unlock checkers.
                    cityModel.QuestNodeModels[j].ParentZoneID = zoneModel.ID;
                    zoneModel.AddQuestNodeModel(cityModel.QuestNodeModels[j]);
                    zoneController.AddQuestNodeController(questNodeController);
                }


                // Runs after each city's nodes are added, so the zone's node order is rebuilt as
                // the list grows.
                zoneController.OrderQuestNodeControllers();


                zoneController.CityControllers.Add(cityController);

            }
            
            // Runs after all cities, so it covers every node collected from all of them.
            for(int i = 0; i < zoneModel.AllQuestNodeModelsInZone.Count; i++)
            {
                for(int j = 0; j < zoneModel.AllQuestNodeModelsInZone[i].AvailableQuestModels.Length; j++)
                {
                    zoneModel.AllQuestNodeModelsInZone[i].AvailableQuestModels[j].SetLevel(0);
                }
            }


            // Runs only after the whole zone is built and its levels reset.
            onCompleteHandler(zoneModel, zoneController);
        }
    }
}
