/*
 * Completes QuestCompleted unlock conditions when a quest finishes on one specific node. It
 * subscribes to QuestCompleted on every quest node in the zones already active. It subscribes to
 * zones activated later through ZoneActivated. The WorldController must be registered before
 * construction.
 */
using System.Collections.Generic;
using World.Zones.Quests;
using World.Zones.Guildians;
using World.Zones;
using DIFramework;
using World;
using static World.WorldController;
using System;

namespace Unlocks.Quests
{
    public class QuestNodeCompleteUnlockChecker : UnlockCheckerBase
    {
        private WorldController worldController;

        public QuestNodeCompleteUnlockChecker() : base(Unlocks.UnlockType.QuestCompleted)
        {
            worldController = AppContext.Container.GetRegisteredInstance<WorldController>();

            for (int i = 0; i < worldController.ActiveZoneControllers.Count; i++)
            {
                addQuestNodeListenersForZone(worldController.ActiveZoneControllers[i]);
            }

            worldController.ZoneActivated += addQuestNodeListenersForZone;
        }

        private void addQuestNodeListenersForZone(ZoneController zoneController)
        {
            for (int i = 0; i < zoneController.AllQuestNodeControllersInZone.Count; i++)
            {
                zoneController.AllQuestNodeControllersInZone[i].QuestCompleted += checkUnlocks;
            }
        }

        /// <summary>
        /// Completions flagged as destroyed are ignored. For all others, each pending condition is
        /// matched against the node's current quest level and its zone and node indices.
        /// </summary>
        private void checkUnlocks(QuestNodeController questNodeController, GuildianZoneController[] guildians, int numGuildiansRegistered, bool isDestroyed)
        {
            if (isDestroyed)
            {
                return;
            }

            List<UnlockCondition> completedUnlocks = null;

            for (int i = 0; i < unlockConditions.Count; i++)
            {
                UnlockCondition unlockCondition = unlockConditions[i];
                if (unlockCondition.IsUnlocked)
                {
                    continue;
                }

                QuestNodeModel questNodeModel = questNodeController.QuestNodeModel;

                /*
                * unlockAmount - 1 because the level display is always level 1 at its minimum
                * However, the designer defines its level as starting at 0
                * Therefore unlockAmount '1' actually means 'Player is level 2'
                */
                int targetPlayerLevel = (int)unlockCondition.UnlockAmount - 1;

                if (questNodeModel.CurrentQuestModel.Level < targetPlayerLevel)
                {
                    continue;
                }

                // The first subtype is the zone index and the second is the node index within that
                // zone. Both must be integer text, and a condition of this type needs at least two
                // subtypes. For example, "1,4" matches only node 4 of zone 1.
                int targetParentZoneIndex = int.Parse(unlockCondition.UnlockConditionSubTypes[0].RawVal);
                if (questNodeModel.ParentZoneIndex != targetParentZoneIndex)
                {
                    continue;
                }

                int targetZoneBasedIndex = int.Parse(unlockCondition.UnlockConditionSubTypes[1].RawVal);
                if (questNodeModel.ZoneBasedIndex != targetZoneBasedIndex)
                {
                    continue;
                }

                if (completedUnlocks == null)
                {
                    completedUnlocks = new List<UnlockCondition>();
                }
                completedUnlocks.Add(unlockCondition);
            }

            if (completedUnlocks != null)
            {
                unregisterAndDispatchCompletedUnlocks(completedUnlocks);
            }
        }

        /// <summary>
        /// Forcing a check does nothing for this type. These conditions are judged only when a
        /// quest completes.
        /// </summary>
        public override void ForceUnlocksCheck()
        {

        }
    }
}
