/*
 * Keeps a growing pool of quest purchase buttons cloned from one template and fills them from a
 * list of quest models. The pool never shrinks; surplus buttons are hidden instead.
 */
using System.Collections.Generic;
using TurnBased;
using UnityEngine;
using World.Zones.Quests;

namespace UI.Quests {

    public class QuestUIPurchaseView : MonoBehaviour {
        [SerializeField]
        private SelectQuestButton selectQuestButtonBase;
        
        [HideInInspector]
        public QuestTypeToSpritePair[] QuestTypeToIcon;

        [HideInInspector]
        public QuestParameterToSpritePair[] QuestParameterToSpritePair;

        [HideInInspector]
        public List<SelectQuestButton> createdSelectQuestButtons = new List<SelectQuestButton>();

        /// <summary>
        /// The template itself is the pool's first button, so it is reused as slot 0.
        /// </summary>
        public void Awake() {
            createdSelectQuestButtons.Add(selectQuestButtonBase);
        }

        public void HidePurchasePanel() {
            gameObject.SetActive(false);
        }

        public void ShowPurchaseQuestUIPanel() {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// With 2 pooled buttons and 4 models, both buttons are refilled and 2 clones are added. A
        /// later call with 1 model shows one button and hides three. Type icons are looked up at
        /// the enum value minus one.
        /// </summary>
        public void SetupPurchaseView(QuestModel[] questModels, TurnDispatcher zoneTurnDispatcher) {
            int i = 0;
            for(; i < createdSelectQuestButtons.Count; i++) {
                if (i >= questModels.Length) {
                    createdSelectQuestButtons[i].gameObject.SetActive(false);
                    // Clearing the model makes the affordability check skip this hidden button.
                    createdSelectQuestButtons[i].ClearQuestModel();
                } else {
                    createdSelectQuestButtons[i].Setup(QuestParameterToSpritePair, questModels[i], QuestTypeToIcon[(int)questModels[i].QuestType - 1].QuestTypeIcon, zoneTurnDispatcher);
                    createdSelectQuestButtons[i].gameObject.SetActive(true);
                }
            }

            for (; i < questModels.Length; i++) {
                SelectQuestButton newSelectQuestButton = Instantiate(selectQuestButtonBase);
                // Placed beside the template, keeping its local layout rather than its world
                // position.
                newSelectQuestButton.transform.SetParent(selectQuestButtonBase.transform.parent, false);
                newSelectQuestButton.gameObject.SetActive(true);
                createdSelectQuestButtons.Add(newSelectQuestButton);
                createdSelectQuestButtons[i].Setup(QuestParameterToSpritePair, questModels[i], QuestTypeToIcon[(int)questModels[i].QuestType - 1].QuestTypeIcon, zoneTurnDispatcher);
            }
        }
    }
}
