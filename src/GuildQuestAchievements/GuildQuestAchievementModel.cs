/*
 * Editor-created asset that describes one achievement and the zone it applies to, plus a runtime
 * completed flag.
 */
using System;
using UnityEngine;

namespace GuildQuestAchievements
{
    [Serializable]
    [CreateAssetMenu(fileName = "AchievementName_GuildQuestAchievementModel", menuName = "GuildQuest/GuildQuestAchievementModel", order = 1)]
    public class GuildQuestAchievementModel : ScriptableObject
    {
        public AchievementActionType AchievementActionType;
        public int Requrement;
        public GuildQuestAchievements achievement;
        public uint indicateValue;
        public uint maxValue;
        /// <summary>
        /// Hidden from the inspector because dispatchers and the controller set it at runtime.
        /// </summary>
        [HideInInspector]
        public bool completed = false;
        /// <summary>
        /// Compared with a zone's ID by the dispatchers; an empty value matches no zone ID unless a
        /// zone's ID is empty.
        /// </summary>
        public string ZoneID = string.Empty;
    }
}
