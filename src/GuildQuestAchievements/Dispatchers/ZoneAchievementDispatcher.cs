/*
 * Turns quest-node and guildhall events from every active zone into three per-zone achievements:
 * all quests built, all quests at max level, and the whole zone maxed. Zones are wired up in the
 * constructor and whenever WorldModel reports a new one. Each event handler looks up the zone by
 * ID and rescans that zone's full state instead of trusting the single event. Matching achievement
 * models are skipped when already flagged completed and flagged after dispatch. The quests-maxed
 * path chains into the zone-maxed check, and ForceCheckAchievements replays the checks from
 * current state.
 */
using System;
using World;
using World.Zones;
using World.Zones.Quests;
using UnityEngine;

namespace GuildQuestAchievements.Dispatchers
{
    public class ZoneAchievementDispatcher : GuildQuestAchievementDispatcherBase
    {
        /// <summary>
        /// Resolved from the DI container once in the constructor; every handler resolves zones
        /// through it by ID.
        /// </summary>
        private WorldModel worldModel;

        public ZoneAchievementDispatcher()
        {
            worldModel = DIFramework.AppContext.Container.GetRegisteredInstance<WorldModel>();
            // Subscribing first covers zones added later, and the loop below wires up the zones
            // that were already active.
            worldModel.ZoneModelAdded += ListenToZoneUpdates;
            for (int i = 0; i < worldModel.ActiveZoneModels.Count; i++)
            {
                ListenToZoneUpdates(worldModel.ActiveZoneModels[i]);
            }
        }

        public override string DataResourceSubFolder { get { return "Quests/"; } }

        /// <summary>
        /// Hooks the level-maxed and quest-added events of each quest node in the zone, and the
        /// max-upgrade event of every guildhall in every city.
        /// </summary>
        void ListenToZoneUpdates(ZoneModel zoneModel)
        {
            for (int i = 0; i < zoneModel.AllQuestNodeModelsInZone.Count; i++)
            {
                QuestNodeModel questNodeModel = zoneModel.AllQuestNodeModelsInZone[i];
                questNodeModel.QuestLevelMaxed += OnQuestLevelMaxed;
                questNodeModel.QuestAdded += OnQuestBuilt;
            }

            for (int i = 0; i < zoneModel.CityModels.Length; i++)
            {
                for(int j = 0; j < zoneModel.CityModels[i].GuildhallModels.Length; j++)
                {
                    // The lambda captures zoneModel because the guildhall event carries no
                    // arguments; checkQuests keeps its default of true, so quest levels are
                    // rechecked before the guildhall scan.
                    zoneModel.CityModels[i].GuildhallModels[j].GuildhallMaxUpgraded += 
                        () => { OnGuildhallMaxUpgraded(zoneModel.ID); };
                }
            }
        }

        /// <summary>
        /// Fires for one node but judges the whole zone: it returns at the first node whose
        /// CurrentQuestModel is null, otherwise dispatches the first uncompleted AllQuestsBuilt
        /// model for this zone. When hasListeners() is false it only detaches itself from this
        /// node.
        /// </summary>
        private void OnQuestBuilt(QuestNodeModel questNodeModel)
        {
            if (hasListeners())
            {
                string zoneID = questNodeModel.ParentZoneID;
                ZoneModel zoneModel = worldModel.GetZoneModelByID(zoneID);

                for (int i = 0; i < zoneModel.AllQuestNodeModelsInZone.Count; i++)
                {
                    if(zoneModel.AllQuestNodeModelsInZone[i].CurrentQuestModel == null)
                    {
                        return;
                    }
                }

                for (int i = 0; i < AchievementModels.Count; i++)
                {
                    if (!AchievementModels[i].completed && 
                        AchievementModels[i].AchievementActionType == AchievementActionType.AllQuestsBuilt &&
                        AchievementModels[i].ZoneID == zoneID)
                    {
                        // Only the node that raised the event is unsubscribed; the zone's other
                        // nodes keep calling in.
                        questNodeModel.QuestAdded -= OnQuestBuilt;
                        dispatchUpdate(AchievementModels[i]);
                        // Flagged after dispatch so later events and ForceCheckAchievements skip
                        // this model.
                        AchievementModels[i].completed = true;
                        return;
                    }
                }
            }
            else
            {
                questNodeModel.QuestAdded -= OnQuestBuilt;
            }
        }

        /// <summary>
        /// Dispatches the first uncompleted AllQuestsMaxed model for the zone once every quest in
        /// it is at top level, then moves on to the zone-maxed check. With no listeners it detaches
        /// from this node instead.
        /// </summary>
        private void OnQuestLevelMaxed(QuestNodeModel questNodeModel)
        {
            if (hasListeners())
            {
                string zoneID = questNodeModel.ParentZoneID;

                if (AllQuestsInZoneMaxLevel(zoneID))
                {
                    for (int i = 0; i < AchievementModels.Count; i++)
                    {
                        if (!AchievementModels[i].completed && AchievementModels[i].AchievementActionType == AchievementActionType.AllQuestsMaxed
                                && AchievementModels[i].ZoneID == zoneID)
                        {
                            questNodeModel.QuestLevelMaxed -= OnQuestLevelMaxed;
                            dispatchUpdate(AchievementModels[i]);
                            // The quest levels were just verified, so checkQuests is false to skip
                            // rescanning them before the guildhall check.
                            OnGuildhallMaxUpgraded(zoneID, false);
                            AchievementModels[i].completed = true;
                            return;
                        }
                        else if (AchievementModels[i].completed  && 
                            AchievementModels[i].AchievementActionType == AchievementActionType.AllQuestsMaxed  &&
                             AchievementModels[i].ZoneID == zoneID)
                        {
                            // An already completed quests-maxed achievement still triggers the
                            // zone-maxed check, so guildhall progress that finishes later can
                            // complete the zone.
                            OnGuildhallMaxUpgraded(zoneID, false);
                        }
                    }
                }
            }
            else
            {
                questNodeModel.QuestLevelMaxed -= OnQuestLevelMaxed;
            }
        }

        /// <summary>
        /// Completes the zone-maxed achievement only when every guildhall in every city is max
        /// upgraded and, unless checkQuests is false, every quest is at top level too.
        /// </summary>
        private void OnGuildhallMaxUpgraded(string zoneID, bool checkQuests = true)
        {
            ZoneModel zoneModel = worldModel.GetZoneModelByID(zoneID);
            if (hasListeners())
            {
                if (!checkQuests || AllQuestsInZoneMaxLevel(zoneID))
                {
                    for (int i = 0; i < zoneModel.CityModels.Length; i++)
                    {
                        for (int j = 0; j < zoneModel.CityModels[i].GuildhallModels.Length; j++)
                        {
                            // A single guildhall below max ends the check without dispatching
                            // anything.
                            if (!zoneModel.CityModels[i].GuildhallModels[j].IsMaxUpgraded())
                            {
                                return;
                            }
                        }
                    }

                    for (int i = 0; i < AchievementModels.Count; i++)
                    {
                        if (!AchievementModels[i].completed && AchievementModels[i].AchievementActionType == AchievementActionType.ZoneMaxed
                                && AchievementModels[i].ZoneID == zoneID)
                        {
                            dispatchUpdate(AchievementModels[i]);
                            AchievementModels[i].completed = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A quest counts as maxed when Level equals MaxLevel - 1; with MaxLevel 5, only Level 4
        /// passes. A node with no quest yet fails the check, and a zone with no quest nodes passes.
        /// </summary>
        private bool AllQuestsInZoneMaxLevel(string zoneID)
        {
            ZoneModel zoneModel = worldModel.GetZoneModelByID(zoneID);
            for(int i =  0; i < zoneModel.AllQuestNodeModelsInZone.Count; i++)
            {
                QuestNodeModel questNodeModel = zoneModel.AllQuestNodeModelsInZone[i];
                if (questNodeModel.CurrentQuestModel == null || questNodeModel.CurrentQuestModel.Level != questNodeModel.CurrentQuestModel.MaxLevel-1)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Replays the checks for each active zone from current state, used after completion flags
        /// have been refreshed.
        /// </summary>
        public override void ForceCheckAchievements()
        {
            for(int i = 0; i < worldModel.ActiveZoneModels.Count; i++)
            {
                ZoneModel zoneModel = worldModel.ActiveZoneModels[i];
                QuestModel qModel = zoneModel.AllQuestNodeModelsInZone[0].CurrentQuestModel;
                if(qModel != null)
                {
                    // OnQuestBuilt scans every node in the zone, so the first node only serves as
                    // the entry point.
                    OnQuestBuilt(zoneModel.AllQuestNodeModelsInZone[0]);

                    // The level and guildhall checks need every quest at top level, so they run
                    // only when the first node's quest already is.
                    if(qModel.Level == qModel.MaxLevel-1)
                    {
                        OnQuestLevelMaxed(zoneModel.AllQuestNodeModelsInZone[0]);
                        OnGuildhallMaxUpgraded(zoneModel.ID);
                    }
                }
            }
        }
    }
}
