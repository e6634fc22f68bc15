/*
 * One quest entry in the purchase list: it shows a quest's name, icons, cost and stats, and on
 * click reports its quest model through onQuestSelected. Setup must be given the zone's turn
 * dispatcher, because recharge stats are converted from turns to seconds with it. Stats are packed
 * into the first free display slots in a fixed order, and unused slots are hidden.
 */
using System;
using TMPro;
using TurnBased;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using World.Zones.Quests;

namespace UI.Quests {
    [RequireComponent(typeof(Button))]
    public class SelectQuestButton : MonoBehaviour {
        public const string VIEW_PREFAB_NAME = "SelectQuestButton";

        /// <summary>
        /// Invoked with the button's current QuestModel on each click; the controller assigns it
        /// once per button.
        /// </summary>
        public UnityAction<QuestModel> onQuestSelected;
        public Button selectQuestButton;
        public Image costImageBackground;

        [SerializeField]
        private Image questTypeIconImage;

        [SerializeField]
        private TextMeshProUGUI questName;

        [SerializeField]
        private Image questIconImage;

        [SerializeField]
        private TextMeshProUGUI purchaseCost;

        [SerializeField]
        private Image[] questParameterIcons;

        [SerializeField]
        private TextMeshProUGUI[] questParameterValues;

        [HideInInspector]
        public QuestModel QuestModel { get; private set; }

        private TurnDispatcher zoneTurnDispatcher;

        private void Awake() {
            selectQuestButton.onClick.AddListener(onQuestSelectedClicked);
        }

        public void Setup(QuestParameterToSpritePair[] QuestParametertoSpritePair, QuestModel questModel, Sprite questTypeSprite, TurnDispatcher zoneTurnDispatcher) {
            // The dispatcher is stored before stats are loaded because recharge values depend on
            // it.
            QuestModel = questModel;
            this.zoneTurnDispatcher = zoneTurnDispatcher;
            questName.text = QuestModel.Name;
            // The quest icon is loaded by name from Resources under Quests/icons.
            questIconImage.sprite = Resources.Load<Sprite>("Quests/icons/" + QuestModel.IconName);
            questTypeIconImage.sprite = questTypeSprite;

            LoadAllQuestStats(QuestParametertoSpritePair);
        }

        private void LoadAllQuestStats(QuestParameterToSpritePair[] QuestParametertoSpritePair) {
            // The slot index advances only for stats that apply, so stats shift left: if progress
            // has no parameter, effect lands in slot 0.
            int i = 0;

            LoadIndividualStat(QuestParametertoSpritePair, QuestModel.QuestTypeData.GetProgressParameterType, QuestModel.TotalProgress, QuestModel.DamageRangeRatio, ref i);
            LoadIndividualStat(QuestParametertoSpritePair, QuestModel.QuestTypeData.GetEffectParameterType, QuestModel.EffectAmount, QuestModel.DamageRangeRatio, ref i);
            LoadIndividualStat(QuestParametertoSpritePair, QuestModel.QuestTypeData.GetRechargeParameterType, QuestModel.RechargeTurns, QuestModel.DamageRangeRatio, ref i);
            LoadIndividualStat(QuestParametertoSpritePair, QuestModel.QuestTypeData.GetCurrencyParameterType, QuestModel.CurrencyOutput, QuestModel.DamageRangeRatio, ref i);
            LoadIndividualStat(QuestParametertoSpritePair, QuestModel.QuestTypeData.GetExperienceParameterType, QuestModel.ExperienceGained, QuestModel.DamageRangeRatio, ref i);

            // Loot drop is shown with its value when positive, shown as 0 when negative, and not
            // shown at all when exactly 0.
            float lootDropPercentage = QuestModel.LootDropPercentage;
            if (lootDropPercentage > 0) {
                LoadIndividualStat(QuestParametertoSpritePair, QuestModel.QuestTypeData.GetLootDropParameterType, QuestModel.LootDropPercentage, QuestModel.DamageRangeRatio, ref i);
            }
            else if (lootDropPercentage < 0) {
                LoadIndividualStat(QuestParametertoSpritePair, QuestModel.QuestTypeData.GetLootDropParameterType, 0, QuestModel.DamageRangeRatio, ref i);
            }

            // everything else remaining should be disabled since there are always more slots than there are stats
            for (; i < questParameterIcons.Length; i++) {
                // The whole parent of each unused icon is hidden, matching how LoadIndividualStat
                // re-enables it.
                questParameterIcons[i].transform.parent.gameObject.SetActive(false);
            }

            purchaseCost.text = Utils.NumberUtils.GetSuffixedStringFromNumber(QuestModel.InitialCost);
        }

        private void LoadIndividualStat(QuestParameterToSpritePair[] QuestParametertoSpritePair, Func<QuestParameter> GetFieldType, double value, float range, ref int index) {
            QuestParameter questField = GetFieldType();
            if (questField != QuestParameter.None) {
                questParameterIcons[index].transform.parent.gameObject.SetActive(true);
                questParameterIcons[index].sprite = QuestParametertoSpritePair[(int)questField].QuestParametersIcon;
                if (questField == QuestParameter.Recharge) {
                    // Seconds are the turn delay times the turns, truncated: 2.5 seconds per turn
                    // over 3 turns shows 7.
                    questParameterValues[index].text = Utils.NumberUtils.GetSuffixedStringTime((int)(zoneTurnDispatcher.TurnDelaySec * value));
                }
                else if (questField == QuestParameter.Damage) {
                    // Damage shows a range around the value: 100 with a ratio of 0.2 shows 80 to
                    // 120.
                    questParameterValues[index].text = Utils.NumberUtils.GetSuffixedStringFromNumber(value * (1 - range)) + "-" + Utils.NumberUtils.GetSuffixedStringFromNumber(value * (1 + range));
                }
                else {
                    questParameterValues[index].text = Utils.NumberUtils.GetSuffixedStringFromNumber(value);
                }

                index += 1;
            }
        }

        /// <summary>
        /// With no model, the affordability check skips this button.
        /// </summary>
        public void ClearQuestModel() {
            QuestModel = null;
        }

        private void onQuestSelectedClicked() {
            onQuestSelected?.Invoke(QuestModel);
        }
    }
}
