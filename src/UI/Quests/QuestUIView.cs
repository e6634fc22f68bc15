/*
 * Root of the quest panel, holding the upgrade, purchase and locked sub-panels plus the destroy
 * confirmation overlay and the navigation buttons. On Awake it hands its icon tables to the
 * upgrade and purchase panels, which hide their own copies from the inspector. Each Show method
 * leaves exactly one sub-panel visible and then activates the root.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using World.Zones.Quests;

namespace UI.Quests {
    public class QuestUIView : MonoBehaviour {
        public const string VIEW_PREFAB_NAME = "QuestUIView";

        public QuestUIUpgradeView questUpgradeUIView;
        public QuestUIPurchaseView questPurchaseUIView;
        public QuestUILockedView questUILockedView;
        public QuestUIConfirmDestroyView QuestUIConfirmDestroyView;
        public Button CloseButton;
        public Button PreviousQuestButton;
        public Button NextQuestButton;
        public QuestTypeToSpritePair[] QuestTypeToIcon;
        public QuestParameterToSpritePair[] QuestParametertoSpritePair;

        public void Awake() {
            // Warns only when a type has an entry whose icon is empty. A matching entry that has
            // an icon stops the search for that type, and a type with no entry at all logs
            // nothing.
            foreach (QuestType qType in Enum.GetValues(typeof(QuestType))) {
                for (int p = 0; p < QuestTypeToIcon.Length; p++) {
                    if (QuestTypeToIcon[p].QuestType == qType) {
                        if(QuestTypeToIcon[p].QuestTypeIcon != null) {
                            break;
                        }

                        Debug.LogWarning("QuestType " + qType + " is missing type icon data in QuestUIView");
                    }
                }
            }

            questUpgradeUIView.QuestTypeToIcon = QuestTypeToIcon;
            questPurchaseUIView.QuestTypeToIcon = QuestTypeToIcon;

            questUpgradeUIView.QuestParameterToSpritePair = QuestParametertoSpritePair;
            questPurchaseUIView.QuestParameterToSpritePair = QuestParametertoSpritePair;

            // The confirmation overlay starts hidden.
            QuestUIConfirmDestroyView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Leaves the root and the confirmation overlay as they are.
        /// </summary>
        public void HideUIChildren() {
            questUpgradeUIView.HideUpgradePanel();
            questPurchaseUIView.HidePurchasePanel();
            questUILockedView.HideLockedPanel();
        }

        public void HideView() {
            gameObject.SetActive(false);
        }

        public void ShowPurchaseQuestUIPanel() {
            questUpgradeUIView.HideUpgradePanel();
            questPurchaseUIView.ShowPurchaseQuestUIPanel();
            questUILockedView.HideLockedPanel();

            gameObject.SetActive(true);
        }

        public void ShowUpgradeQuestUIPanel(QuestModel questModel, float zoneTurnFrequency) {
            questUpgradeUIView.ShowUpgradeQuestUIPanel(questModel, zoneTurnFrequency);
            questPurchaseUIView.HidePurchasePanel();
            questUILockedView.HideLockedPanel();

            gameObject.SetActive(true);
        }

        public void ShowLockedQuestUIPanel(QuestNodeModel questNodeModel) {
            questUpgradeUIView.HideUpgradePanel();
            questPurchaseUIView.HidePurchasePanel();
            questUILockedView.ShowLockedQuestUIPanel(questNodeModel);

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Shown on top of whichever panel is open, without hiding it.
        /// </summary>
        public void ShowConfirmDestroyUIPanel() {
            QuestUIConfirmDestroyView.gameObject.SetActive(true);
        }
    }
}
