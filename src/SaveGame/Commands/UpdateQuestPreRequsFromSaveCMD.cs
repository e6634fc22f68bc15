/*
 * Visits each quest node controller in each active zone controller and runs
 * UpdateQuestNodePrereqsCMD for it, passing the node's zone controller and model.
 * ApplyQuestSaveDataCMD runs it after restoring nodes, so prerequisite state reflects the loaded
 * save.
 */
using UI.Commands;
using World;
using World.Zones;
using World.Zones.Quests;

namespace SaveGame.Commands
{
    public class UpdateQuestPreRequsFromSaveCMD
    {
        private WorldController                 worldController;

        public UpdateQuestPreRequsFromSaveCMD()
        {
            worldController = DIFramework.AppContext.Container.GetRegisteredInstance<WorldController>();
        }

        public void Execute()
        {
            for(int i=0;i<worldController.ActiveZoneControllers.Count;i++)
            {
                ZoneController zoneController = worldController.ActiveZoneControllers[i];
                for(int j=0;j<zoneController.AllQuestNodeControllersInZone.Count;j++)
                {
                    QuestNodeController questNodeController = zoneController.AllQuestNodeControllersInZone[j];

                    new UpdateQuestNodePrereqsCMD(zoneController, questNodeController.QuestNodeModel).Execute();
                }
            }
        }
    }
}
