/*
 * Shows one quest prerequisite as a sentence and forwards clicks on its button as an event. Setup
 * must run first: it stores the prerequisite's zone-based index, which the click handler later
 * raises through onGoToQuest.
 */
using World.Zones.Quests;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

namespace UI.Quests
{
    public class UnlockQuestView : MonoBehaviour
    {
        private const string PURCHASE_QUEST_TEXT = "You must purchase quest ";
        private const string UPGRADE_QUEST_TEXT_1 = "You must have quest ";
        private const string UPGRADE_QUEST_TEXT_2 = " at level ";

        private const string BUTTON_REQUIRMENT_MET_TEXT = "Requirement Met";
        private const string BUTTON_LOCKED_TEXT = "Take Me There";

        public TextMeshProUGUI unlockText;
        public Button goToQuestButton;
        public TextMeshProUGUI buttonLabel;

        public event Action<int> onGoToQuest;

        /// <summary>
        /// Stays -1 until Setup runs, so a click before that raises -1.
        /// </summary>
        private int zoneBasedIndex = -1;

        public void Awake()
        {
            goToQuestButton.onClick.AddListener(onGoToQuestClicked);
        }

        public void Setup(QuestNodePrereqModel questNodePrereqModel)
        {
            zoneBasedIndex = questNodePrereqModel.QuestNodeZoneBasedIndex;
            // A zero-based minimum level of 0 means only owning the quest is needed. Both numbers
            // are shown one-based, so index 2 with minimum level 1 reads quest 3 at level 2.
            if (questNodePrereqModel.ZeroBasedMinLevel == 0)
            {
                unlockText.text = PURCHASE_QUEST_TEXT + (zoneBasedIndex + 1);
            }
            else
            {

                unlockText.text = UPGRADE_QUEST_TEXT_1 + (zoneBasedIndex + 1) + UPGRADE_QUEST_TEXT_2 + (questNodePrereqModel.ZeroBasedMinLevel + 1);
            }
        }

        private void onGoToQuestClicked()
        {
            if (onGoToQuest != null)
            {
                onGoToQuest(zoneBasedIndex);
            }
        }

    }
}
