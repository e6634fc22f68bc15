/*
 * Completes QuestNodeLevel unlock conditions when a given quest node's quest level reaches a
 * target. It listens to QuestLevelChanged on every node of each active zone, and of each zone
 * activated later. A forced check replays the current level of every node through the same logic.
 */
using System.Collections.Generic;
using UnityEngine;
using Unlocks;
using DIFramework;
using World.Zones.Quests;
using static World.WorldController;
using World.Zones;
using System;

namespace Unlocks.Quests
{
    public class QuestNodeLevelUnlockChecker : UnlockCheckerBase
    {
        private World.WorldController worldController;

        public QuestNodeLevelUnlockChecker() : base(Unlocks.UnlockType.QuestNodeLevel)
        {
            worldController = AppContext.Container.GetRegisteredInstance<World.WorldController>();

            for(int i = 0; i < worldController.ActiveZoneControllers.Count; i++)
            {
                addQuestNodeListenersForZone(worldController.ActiveZoneControllers[i]);
            }

            worldController.ZoneActivated += addQuestNodeListenersForZone;
        }

        private void addQuestNodeListenersForZone(ZoneController zoneController)
        {
            for (int i = 0; i < zoneController.AllQuestNodeControllersInZone.Count; i++)
            {
                zoneController.AllQuestNodeControllersInZone[i].QuestNodeModel.QuestLevelChanged += checkUnlocks;
            }
        }

        /// <summary>
        /// The new level comes from the event rather than the model, so the check uses the value
        /// that was just reported.
        /// </summary>
        private void checkUnlocks(QuestNodeModel questNodeModel, int newNodeQuestLevel)
        {
            List<UnlockCondition> completedUnlocks = null;

            for (int i = 0; i < unlockConditions.Count; i++)
            {
                UnlockCondition unlockCondition = unlockConditions[i];

                if(unlockCondition.IsUnlocked)
                {
                    continue;
                }

                /*
                 * unlockAmount - 1 because the level display is always level 1 at its minimum
                 * However, the designer defines its level as starting at 0
                 * Therefore unlockAmount '1' actually means 'Player is level 2'
                 */
                int targetPlayerLevel = (int)unlockCondition.UnlockAmount - 1;

                if(newNodeQuestLevel < targetPlayerLevel)
                {
                    continue;
                }

                // The subtypes are read as in the quest-completed checker: the zone index first,
                // then the node index within the zone. Both must parse as integers, and at least
                // two must be present.
                int targetParentZoneIndex = int.Parse(unlockCondition.UnlockConditionSubTypes[0].RawVal);
                if (questNodeModel.ParentZoneIndex != targetParentZoneIndex)
                {
                    continue;
                }

                int targetZoneBasedIndex = int.Parse(unlockCondition.UnlockConditionSubTypes[1].RawVal);
                if(questNodeModel.ZoneBasedIndex != targetZoneBasedIndex)
                {
                    continue;
                }

                if(completedUnlocks == null)
                {
                    completedUnlocks = new List<UnlockCondition>();
                }
                completedUnlocks.Add(unlockCondition);
            }

            if(completedUnlocks != null)
            {
                unregisterAndDispatchCompletedUnlocks(completedUnlocks);
            }
        }

        /// <summary>
        /// Visits every node in every active zone. It is used after new conditions are registered
        /// so ones that are already met complete at once.
        /// </summary>
        public override void ForceUnlocksCheck()
        {
            for (int i = 0; i < worldController.ActiveZoneControllers.Count; i++)
            {
                ZoneController zoneController = worldController.ActiveZoneControllers[i];

                for (int j = 0; j < zoneController.AllQuestNodeControllersInZone.Count; j++)
                {
                    QuestNodeModel questNodeModel = zoneController.AllQuestNodeControllersInZone[j].QuestNodeModel;

                    // Nodes with no current quest have no level to compare and are skipped.
                    if (questNodeModel.CurrentQuestModel != null)
                    {
                        checkUnlocks(questNodeModel, questNodeModel.CurrentQuestModel.Level);
                    }
                }
            }
        }
    }
}
