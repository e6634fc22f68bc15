/*
 * Completes Level unlock conditions when the player's level reaches the target. It re-evaluates on
 * every LevelUpdated event and on a forced check, which passes in the current level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DIFramework;
using Player;

namespace Unlocks.Player
{
    public class PlayerLevelUnlockChecker : UnlockCheckerBase
    {
        private PlayerModel playerModel;

        public PlayerLevelUnlockChecker() : base(Unlocks.UnlockType.Level)
        {
            playerModel = AppContext.Container.GetRegisteredInstance<PlayerModel>();
            playerModel.PlayerLevelModel.LevelUpdated += checkUnlocks;
        }

        public override void ForceUnlocksCheck()
        {
            checkUnlocks(playerModel.PlayerLevelModel.Level);
        }

        /// <summary>
        /// All conditions met at this level are gathered first and then dispatched as one batch. No
        /// list is allocated when none match.
        /// </summary>
        private void checkUnlocks(double newLevel)
        {
            List<UnlockCondition> completedUnlocks = null;

            for (int i = 0; i < unlockConditions.Count; i++)
            {
                UnlockCondition unlockCondition = unlockConditions[i];
                if (unlockCondition.IsUnlocked)
                {
                    continue;
                }

                /*
                * unlockAmount - 1 because the level display is always level 1 at its minimum
                * However, the designer defines its level as starting at 0
                * Therefore unlockAmount '1' actually means 'Player is level 2'
                */
                int targetPlayerLevel = (int)unlockCondition.UnlockAmount - 1;

                if (newLevel >= targetPlayerLevel)
                {
                    if (completedUnlocks == null)
                    {
                        completedUnlocks = new List<UnlockCondition>();
                    }
                    completedUnlocks.Add(unlockCondition);
                }
            }

            if (completedUnlocks != null)
            {
                unregisterAndDispatchCompletedUnlocks(completedUnlocks);
            }
        }
    }
}
