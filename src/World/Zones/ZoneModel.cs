/*
 * A serializable description of a zone: its ID, title and city models. It also keeps a
 * runtime-only list of quest node models, filled through AddQuestNodeModel and read back sorted by
 * zone-based index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TurnBased;
using World.Zones.Cities;
using World.Zones.Quests;

namespace World.Zones
{
    [Serializable]
    public class ZoneModel
    {
        public const string ZONE_ID_PREFIX = "zone";

        public string ID;
        public string zoneTitle;

        /// <summary>
        /// Marked NonSerialized, so this list is not saved with the model and has to be refilled
        /// through AddQuestNodeModel.
        /// </summary>
        [NonSerialized]
        private List<QuestNodeModel> allQuestNodeModelsInZone = new List<QuestNodeModel>();
        /// <summary>
        /// Builds a new sorted list on every read, so changes to the returned list never reach the
        /// stored one.
        /// </summary>
        public List<QuestNodeModel> AllQuestNodeModelsInZone { get { return allQuestNodeModelsInZone.OrderBy(x => x.ZoneBasedIndex).ToList(); } }

        public CityModel[] CityModels;

        public void AddQuestNodeModel(QuestNodeModel questNodeModel)
        {
            if (allQuestNodeModelsInZone.IndexOf(questNodeModel) == -1)
            {
                allQuestNodeModelsInZone.Add(questNodeModel);
            }
        }
    }
}
