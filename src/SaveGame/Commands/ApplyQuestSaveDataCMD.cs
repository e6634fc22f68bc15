/*
 * Restores quest-node state for each active zone from the decoded per-zone save arrays, matching
 * save entries to the zone's quest nodes by position. For each node it sets the unlocked flag. It
 * then either clears the current quest or picks one of the node's available quests by the saved
 * index and restores that quest's level plus either its recharge turns or its progress. Zones with
 * no entry are skipped with a warning, and entries beyond the zone's node count are dropped.
 * Prerequisites are recomputed through UpdateQuestPreRequsFromSaveCMD once every zone has been
 * applied.
 */
using System.Collections.Generic;
using UnityEngine;

using World;
using World.Zones;
using World.Zones.Quests;

namespace SaveGame.Commands
{
    public class ApplyQuestSaveDataCMD
    {
        private ZoneQuestsSaveData          zoneQuestSaveData;
        private WorldModel                  worldModel;

        public ApplyQuestSaveDataCMD(ZoneQuestsSaveData zoneQuestSaveData)
        {
            this.zoneQuestSaveData = zoneQuestSaveData;
            worldModel = DIFramework.AppContext.Container.GetRegisteredInstance<WorldModel>();
        }

        public void Execute()
        {
            Dictionary<string, QuestNodeSaveData[]> saveDataForEachZone = zoneQuestSaveData.GetQuestNodeSavesByZone();

            for(int i=0;i<worldModel.ActiveZoneModels.Count;i++)
            {
                ZoneModel zoneModel = worldModel.ActiveZoneModels[i];

                // Save data is keyed by zone ID strings such as "zone3". A zone absent from the
                // save keeps its current quest state.
                if(!saveDataForEachZone.ContainsKey(zoneModel.ID))
                {
                    Debug.LogWarning("No QuestNode save data found for zone: " + zoneModel.ID + ". Ignoring.");
                    continue;
                }

                QuestNodeSaveData[] questNodeSaveDatas = saveDataForEachZone[zoneModel.ID];

                int numberToApply = 0;
                // Entries are matched to nodes by index, so node order must match the order used
                // when saving. For example, 5 entries for a 4-node zone apply entries 0–3 only.
                // Fewer entries than nodes leaves the trailing nodes untouched.
                if(questNodeSaveDatas.Length > zoneModel.AllQuestNodeModelsInZone.Count)
                {
                    Debug.LogWarning("Zone save data contains more node entries than # of nodes in Zone.  Additional will be ignored.");
                    numberToApply = zoneModel.AllQuestNodeModelsInZone.Count;
                }
                else
                {
                    numberToApply = questNodeSaveDatas.Length;
                }
                
                for(int j=0;j<numberToApply;j++)
                {
                    QuestNodeModel questNodeModel = zoneModel.AllQuestNodeModelsInZone[j];
                    QuestNodeSaveData questNodeSaveData = questNodeSaveDatas[j];

                    questNodeModel.Unlocked = questNodeSaveData.Unlocked;

                    if(questNodeSaveData.IsQuestEmpty)
                    {
                        questNodeModel.CurrentQuestModel = null;
                    }
                    else if(questNodeModel.AvailableQuestModels.Length <= questNodeSaveData.AvailableQuestsIndex)
                    {
                        // An index at or beyond the node's available-quest count empties the node
                        // instead of indexing out of range.
                        Debug.Log("Available quest index specified in QuestNode save data is out of range <zone: " + zoneModel.ID + ", node#: " + j + ">.  Setting to empty.");
                        questNodeModel.CurrentQuestModel = null;
                        continue;
                    }
                    else
                    {
                        QuestModel questModel = questNodeModel.AvailableQuestModels[questNodeSaveData.AvailableQuestsIndex];

                        questModel.SetLevel(questNodeSaveData.Level);

                        if(questNodeSaveData.IsRecharging)
                        {
                            // Recharge is saved as a 0–1 fraction and converted back to whole
                            // turns by truncation. With RechargeTurns 10 and progress 0.37, the
                            // quest resumes with 3 turns elapsed.
                            int rechargeTurnsElapsed = (int) (questModel.RechargeTurns * questNodeSaveData.NormalizedProgress);
                            questModel.SetRechargeTurnsElapsed(rechargeTurnsElapsed);
                            questModel.IsRecharging = true;
                        }
                        else
                        {
                            questModel.IsRecharging = false;
                            questModel.SetNormalizedProgress(questNodeSaveData.NormalizedProgress);
                        }

                        questNodeModel.CurrentQuestModel = questModel;
                    }
                }
            }

            // This runs after all zones are applied, so prerequisite checks see every node's
            // restored state.
            new UpdateQuestPreRequsFromSaveCMD().Execute();
        }
    }
}
