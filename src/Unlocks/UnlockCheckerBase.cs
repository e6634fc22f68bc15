/*
 * Holds the pending unlock conditions of one unlock type. Subclasses decide when conditions are
 * met and pass them to unregisterAndDispatchCompletedUnlocks. That method marks them unlocked,
 * removes them and raises UnlocksCompleted with the batch.
 */
using System;
using System.Collections.Generic;
using Unlocks;

namespace Unlocks
{
    public abstract class UnlockCheckerBase
    {
        public abstract void ForceUnlocksCheck();

        public event Action<List<UnlockCondition>> UnlocksCompleted;
        public UnlockType UnlockType { get; private set; }

        protected List<UnlockCondition> unlockConditions = new List<UnlockCondition>();

        protected UnlockCheckerBase(UnlockType unlockType)
        {
            this.UnlockType = unlockType;
        }

        public void RegisterUnlockCondition(UnlockCondition unlockCondition)
        {
            // Conditions of another type are rejected with an exception. The same condition
            // instance registered twice also throws.
            if (unlockCondition.UnlockType != UnlockType)
            {
                throw new Exception("Invalid UnlockCondition specified.  Must be of type: " + this.UnlockType);
            }

            if(unlockConditions.IndexOf(unlockCondition) != -1)
            {
                throw new Exception("Unlock already registered.");
            }

            unlockConditions.Add(unlockCondition);
        }

        private void unregisterUnlockCondition(UnlockCondition unlockCondition)
        {
            if (unlockCondition.UnlockType != UnlockType)
            {
                throw new Exception("Invalid UnlockCondition specified.  Must be of type: " + this.UnlockType);
            }

            unlockConditions.Remove(unlockCondition);
        }

        /// <summary>
        /// Each condition is marked and removed before the event fires. Any re-check started by a
        /// listener therefore cannot complete the same condition again.
        /// </summary>
        protected void unregisterAndDispatchCompletedUnlocks(List<UnlockCondition> completedunlocks)
        {
            for(int i = 0; i < completedunlocks.Count; i++)
            {
                completedunlocks[i].IsUnlocked = true;
                unregisterUnlockCondition(completedunlocks[i]);
            }

            if (UnlocksCompleted != null)
            {
                UnlocksCompleted.Invoke(completedunlocks);
            }
        }
    }
}
