/*
 * Queues achievement progress updates and sends them to the platform one at a time, reporting each
 * result. The constructor at once asks the platform for the player's achievements, and
 * PlayerStatsUpdated is raised when the platform calls back. Items are accepted only while their
 * entry in AchievementList is not yet Achieved. Sending starts only when nothing is in flight, and
 * each completion callback clears the in-flight item and sends the next. Before each send, later
 * queued items for the same achievement are dropped and only the newest of them is sent.
 */
using UnityEngine;
using System.Collections.Generic;
using Platforms;
using System;

namespace Assets.AchievementManager
{
    public class AchievementController
    {
        /// <summary>
        /// Raised after each platform update returns, with the item actually sent and whether the
        /// platform reported the achievement as granted.
        /// </summary>
        public Action<AchievementItem, bool> AchievementUpdated;
        public Action PlayerStatsUpdated;
        /// <summary>
        /// Pending updates in arrival order; may hold several items for one achievement until
        /// UpdatePlayerAchievements collapses them.
        /// </summary>
        private List<AchievementItem> achievementUpdateQueue = new List<AchievementItem>();
        public Dictionary<string, Achievement> AchievementList;

        /// <summary>
        /// The current platform.
        /// </summary>
        private Platform currentPlatform;

        /// <summary>
        /// The currently updating achievement.
        /// </summary>
        private AchievementItem currentlyUpdatingAchievement;
        private AchievementController(){}
        /// <summary>
        /// Calls UpdatePlayerStats right away, so platform must be non-null and the fetch starts
        /// before any item can be queued.
        /// </summary>
        public AchievementController(Platform platform, Dictionary<string, Achievement> achievementList)
        {
            currentPlatform = platform;
            AchievementList = achievementList;
            UpdatePlayerStats();
        }

        /// <summary>
        /// Gets the player stats from the current platfrom.
        /// </summary>
        public void UpdatePlayerStats()
        {        
           // Passes OnStatsUpdated as the completion callback, so PlayerStatsUpdated fires only
           // after the platform answers.
           currentPlatform.GetUserAchievements(AchievementList, OnStatsUpdated);
        }

        /// <summary>
        /// Adds the achievement item to queue.
        /// </summary>
        /// <param name="achievementName">Achievement name.</param>
        /// <param name="currentValue">Current value.</param>
        /// <param name="maxValue">Max value.</param>
        public void AddAchievementItemToQueue(string achievementName, uint currentValue, uint maxValue)
        {
            // The dictionary indexer throws KeyNotFoundException for a name missing from
            // AchievementList.
            if (!AchievementList[achievementName].Achieved)
            {
                AddAchievementItemToQueue(new AchievementItem(achievementName, currentValue, maxValue));
            }
            else
            {
                Debug.LogWarning("Trying to send achievement update/complete for " + achievementName + ". It is already completed.");
            }
        }
        
        /// <summary>
        /// Adds the achievement item to queue.
        /// </summary>
        /// <param name="achievementItem">Achievement item.</param>
        public void AddAchievementItemToQueue(AchievementItem achievementItem)
        {
            if (!AchievementList[achievementItem.achievementName].Achieved)
            {
                achievementUpdateQueue.Add(achievementItem);
                
                // Keeps at most one request outstanding; if one is in flight, onUpdateComplete
                // picks this item up after it returns.
                if (currentlyUpdatingAchievement == null)
                {
                    UpdatePlayerAchievements();
                }
            }
            else
            {
                Debug.LogWarning("Trying to send achievement update/complete for " + achievementItem.achievementName + ". It is already completed.");
            }
        }

        /// <summary>
        /// Updates the player achievements.
        /// </summary>
        private void UpdatePlayerAchievements()
        {
            if (achievementUpdateQueue.Count > 0)
            {
                //Get the first achievement in the queue
                currentlyUpdatingAchievement = achievementUpdateQueue[0];
                achievementUpdateQueue.Remove(currentlyUpdatingAchievement);
                
                //Go backwards through the queue and remove all other updates of the same achievement as the current earlier ones will be duplicates
                bool nextAchievement = false;
                // Scanning backwards makes the last matching item the one sent. Example: queue
                // A(1), B(2), A(3), A(5): A(1) is taken, A(5) becomes current, A(5) and A(3) are
                // removed, B(2) stays, and A is sent with value 5.
                for (int i = achievementUpdateQueue.Count - 1; i >= 0; i--)
                {
                    if (achievementUpdateQueue[i].achievementName == currentlyUpdatingAchievement.achievementName)
                    {
                        if (!nextAchievement)
                        {
                            currentlyUpdatingAchievement = achievementUpdateQueue[i];
                            nextAchievement = true;
                        }
                        // Removing while walking from the end leaves the indices still to be
                        // visited unchanged.
                        achievementUpdateQueue.RemoveAt(i);
                    }
                }
                
                //Send the achievement update to the platform
                currentPlatform.UpdateProgressForAchievement(currentlyUpdatingAchievement.achievementName, currentlyUpdatingAchievement.currentValue, currentlyUpdatingAchievement.maximumValue, false, onUpdateComplete);
            }
            else
            {
                // Reached when the queue is empty, including right after the last queued update
                // completes.
                currentPlatform.ForcepUpdateAchievementState();
            }
        }
        
        /// <summary>
        /// The callback from the achievement update to the platform.
        /// </summary>
        /// <param name="achievementGranted">If the achievement was completed.</param>
        private void onUpdateComplete(bool achievementGranted)
        {
            if (AchievementUpdated != null)
            {
                AchievementUpdated(currentlyUpdatingAchievement, achievementGranted);
            }
            
            // Cleared before calling UpdatePlayerAchievements so that, if the queue is empty, it
            // stays null and the next AddAchievementItemToQueue starts sending again.
            currentlyUpdatingAchievement = null;
            UpdatePlayerAchievements();
        }

        /// <summary>
        /// Callback from the current patform when the player stats are updated.
        /// </summary>
        void OnStatsUpdated()
        {
            if (PlayerStatsUpdated != null)
            {
                PlayerStatsUpdated();
            }
            Debug.Log("Stats updated from Steam");
        }
    }
    
    /// <summary>
    /// Used to modify achievements.
    /// </summary>
    public class AchievementItem
    {
        /// <summary>
        /// Hidden so every item is built with a name and both values.
        /// </summary>
        private AchievementItem () {}

        public string achievementName;
        public uint currentValue;
        public uint maximumValue;

        public AchievementItem (string achievementName, uint currentValue, uint maximumValue)
        {
            this.achievementName = achievementName;
            this.currentValue    = currentValue;
            this.maximumValue    = maximumValue;
        }
    }
}
