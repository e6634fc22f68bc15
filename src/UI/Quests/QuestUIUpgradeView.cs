/*
 * Fills the upgrade panel for a purchased quest: title, type icon, one row per applicable stat
 * comparing the current level with the next, the next level's cost, and a level counter.
 * ShowUpgradeQuestUIPanel stores the quest that the level counter reads. It must therefore run
 * before SetupUpgradeView is called on its own, as happens after each upgrade.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using World.Zones.Quests;

namespace UI.Quests {

    public class QuestUIUpgradeView : MonoBehaviour {
        private const string BASE_LEVEL_RANGE_TEXT = "Level: ";

        public Button DestroyQuestButton;
        public Button UpgradeQuestButton;

        [HideInInspector]
        public QuestTypeToSpritePair[] QuestTypeToIcon;

        [HideInInspector]
        public QuestParameterToSpritePair[] QuestParameterToSpritePair;

        public GameObject maxLevelReached;

        [SerializeField]
        private TextMeshProUGUI levelRange;

        [SerializeField]
        private Image questTypeIcon;

        [SerializeField]
        private TextMeshProUGUI questTitle;

        [SerializeField]
        private TextMeshProUGUI costValueText;

        [SerializeField]
        private UpgradeQuestRowView[] upgradeQuestRows;

        private QuestModel questModel;

        public void HideUpgradePanel() {
            gameObject.SetActive(false);
        }

        public void ShowUpgradeQuestUIPanel(QuestModel questModel, float zoneTurnFrequency) {
            this.questModel = questModel;
            gameObject.SetActive(true);

            SetupUpgradeView(questModel, zoneTurnFrequency);
            OnLevelChanged();
        }

        public void SetupUpgradeView(QuestModel currentQuestModel, float zoneTurnFrequency) {
            // Boss quests cannot be destroyed from this panel.
            if (currentQuestModel.QuestType == QuestType.Boss) {
                DestroyQuestButton.interactable = false;
            } else {
                DestroyQuestButton.interactable = true;
            }
            questTypeIcon.sprite = QuestTypeToIcon[(int)currentQuestModel.QuestType - 1].QuestTypeIcon;
            questTitle.text = currentQuestModel.Name;

            // A level difference of 1 makes each row preview the next level.
            QuestUIUpgradeDataStruct questUIUpgradeDataStruct = new QuestUIUpgradeDataStruct(currentQuestModel, 1);

            for (int i = 0; i < upgradeQuestRows.Length; i++) {
                // Row i shows slot i of the data struct. Rows past its six slots, or with no
                // parameter, are hidden.
                if (i >= questUIUpgradeDataStruct.fieldIconParameters.Length || questUIUpgradeDataStruct.fieldIconParameters[i] == QuestParameter.None) {
                    upgradeQuestRows[i].gameObject.SetActive(false);
                } else {
                    // Recharge values are turn counts, so those rows are flagged for time display.
                    if (questUIUpgradeDataStruct.fieldIconParameters[i] == QuestParameter.Recharge) {
                        upgradeQuestRows[i].isTimeValue = true;
                    } else {
                        upgradeQuestRows[i].isTimeValue = false;
                    }

                    upgradeQuestRows[i].gameObject.SetActive(true);
                    // Parameter icons are indexed by the enum value directly, unlike type icons,
                    // which use the value minus one. Only damage rows receive the damage range
                    // ratio; the others get 0.
                    upgradeQuestRows[i].SetValues(QuestParameterToSpritePair[(int)questUIUpgradeDataStruct.fieldIconParameters[i]].QuestParametersIcon, 
                        questUIUpgradeDataStruct.currentValues[i], 
                        questUIUpgradeDataStruct.upgradedValues[i],
                        questUIUpgradeDataStruct.fieldIconParameters[i] == QuestParameter.Damage ? currentQuestModel.DamageRangeRatio : 0,
                        questModel.Level == questModel.MaxLevel - 1, 
                        questUIUpgradeDataStruct.fieldIconParameters[i] == QuestParameter.LootDrop,
                        zoneTurnFrequency);
                }
            }

            costValueText.text = Utils.NumberUtils.GetSuffixedStringFromNumber(currentQuestModel.NextLevelCost);

            OnLevelChanged();
        }

        /// <summary>
        /// Level is zero-based, so Level 0 of 5 reads "Level: (1/5)".
        /// </summary>
        private void OnLevelChanged() {
            levelRange.text = BASE_LEVEL_RANGE_TEXT + "(" + (questModel.Level + 1) + "/" + questModel.MaxLevel + ")";
        }
    }
}
