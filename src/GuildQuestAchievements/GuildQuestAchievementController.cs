/*
 * Builds the platform achievement controller from the names of the GuildQuestAchievements enum and
 * registers it in the DI container. Dispatchers register here, and their updates go into the
 * controller's queue by achievement name. When player stats arrive, each dispatcher's models get
 * their completed flag from the online state, and then the dispatcher rechecks.
 */
using Platforms;
using System.Collections.Generic;
using UnityEngine;
using Assets.AchievementManager;
using DIFramework;

namespace GuildQuestAchievements
{
    public class GuildQuestAchievementController
    {
        AchievementController achievementController;
        List<GuildQuestAchievementDispatcherBase> dispatchers = new List<GuildQuestAchievementDispatcherBase>();
        public GuildQuestAchievementController()
        {
            Platform platform = DIFramework.AppContext.Container.GetRegisteredInstance<Platform>();
            // Keyed by enum name, so a model's achievement.ToString() must match an online
            // achievement name for the lookup in OnPlayerStatsUpdated to succeed.
            Dictionary<string, Achievement> achievements = new Dictionary<string, Achievement>();
            foreach (GuildQuestAchievements achievement in System.Enum.GetValues(typeof(GuildQuestAchievements)))
            {
                string achievementName = achievement.ToString();
                achievements.Add(achievementName, new Achievement(null,null));
            }
            achievementController = new AchievementController(platform, achievements);
            // Registered so other code can resolve the same controller instance from the
            // container.
            DIFramework.AppContext.Container.RegisterInstance<AchievementController>(achievementController);
            achievementController.PlayerStatsUpdated += OnPlayerStatsUpdated;
        }

        /// <summary>
        /// Completion flags are copied before ForceCheckAchievements so that achievements already
        /// earned online are skipped rather than dispatched again. A name that is missing online is
        /// logged and its flag is left unchanged.
        /// </summary>
        private void OnPlayerStatsUpdated()
        {
            for (int i = 0; i < dispatchers.Count; i++)
            {
                for (int j = 0; j < dispatchers[i].AchievementModels.Count; j++)
                {
                    string achievementName = dispatchers[i].AchievementModels[j].achievement.ToString();
                    if (achievementController.AchievementList.ContainsKey(achievementName)){
                        dispatchers[i].AchievementModels[j].completed = achievementController.AchievementList[achievementName].Achieved;
                    }
                    else
                    {
                        Debug.LogError("Achievement: " + achievementName + " exists in game but not in online achievement system");
                    }
                }
                dispatchers[i].ForceCheckAchievements();
            }
        }

        /// <summary>
        /// Each registered dispatcher is both resynced on stats updates and forwarded to the queue
        /// through OnAchievementUpdate.
        /// </summary>
        public void RegisterAchievementDispatcher(GuildQuestAchievementDispatcherBase dispatcher)
        {
            dispatchers.Add(dispatcher);
            dispatcher.DispatchUpdate += OnAchievementUpdate;
        }

        private void OnAchievementUpdate(GuildQuestAchievementModel achievement)
        {
            // Sends the model's indicateValue and maxValue along with its name.
            achievementController.AddAchievementItemToQueue(achievement.achievement.ToString(), achievement.indicateValue, achievement.maxValue);
        }
    }
}
