/*
 * Fills the world map's zone summary panel from a ZoneModel, showing the title and counts of
 * cities, guildhalls, quests and bosses. Every value is recomputed on each call.
 */
using DIFramework;
using Player;
using TMPro;
using UI.Commands;
using UnityEngine;
using UnityEngine.UI;
using World.Commands;
using World.Zones;
using World.Zones.Quests;

namespace UI.World
{
    public class WorldMapUIInfoPanelView : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI zoneTitle;
        [SerializeField]
        private TextMeshProUGUI cityCount;
        [SerializeField]
        private TextMeshProUGUI guildhallCount;
        [SerializeField]
        private TextMeshProUGUI questCount;
        [SerializeField]
        private TextMeshProUGUI bossCount;
        

        #region Setup

        public void SetupView(ZoneModel zoneModel)
        {
            zoneTitle.text = zoneModel.zoneTitle;
            cityCount.text = zoneModel.CityModels.Length.ToString() + " Cities";

            int numGuildhalls = 0;
            // Guildhalls are counted across every city in the zone. For example, cities with 2 and
            // 3 guildhalls show "5 Guildhalls".
            for (int i = 0; i < zoneModel.CityModels.Length; i++)
            {
                numGuildhalls += zoneModel.CityModels[i].GuildhallModels.Length;
            }

            guildhallCount.text = numGuildhalls + " Guildhalls";

            questCount.text = zoneModel.AllQuestNodeModelsInZone.Count + " Quests";

            int numBosses = 0;
            for (int i = 0; i < zoneModel.AllQuestNodeModelsInZone.Count; i++)
            {
                // A node counts as a boss when its first available quest is a Boss quest. The
                // length check skips nodes with no quests. For example, three nodes whose first
                // quests are Boss, non-boss and Boss show "2 Bosses".
                if (zoneModel.AllQuestNodeModelsInZone[i].AvailableQuestModels.Length > 0 && zoneModel.AllQuestNodeModelsInZone[i].AvailableQuestModels[0].QuestType == QuestType.Boss)
                {
                    numBosses++;
                }
            }

            bossCount.text = numBosses + " Bosses";
        }

        #endregion

    }

}
