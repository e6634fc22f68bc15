/*
 * Shows one prerequisite row for each unmet prerequisite of a locked quest node.
 */
using UnityEngine;
using World.Zones.Quests;

namespace UI.Quests {
    public class QuestUILockedView : MonoBehaviour {
        public UnlockQuestView[] unlockQuestViews;

        public void HideLockedPanel() {
            gameObject.SetActive(false);
        }

        public void ShowLockedQuestUIPanel(QuestNodeModel questNodeModel) {
            gameObject.SetActive(true);
            // Each row keeps its prerequisite's index. Rows past the prerequisite count, and rows
            // whose requirement is met, are hidden: with 3 rows and 2 prerequisites where the
            // first is met, only row 1 shows.
            for (int i = 0; i < unlockQuestViews.Length; i++) {
                if (i >= questNodeModel.QuestNodePrereqModels.Length || questNodeModel.QuestNodePrereqModels[i].requirmentMet) {
                    unlockQuestViews[i].gameObject.SetActive(false);
                } else {
                    unlockQuestViews[i].Setup(questNodeModel.QuestNodePrereqModels[i]);
                    unlockQuestViews[i].gameObject.SetActive(true);
                }

            }
        }
    }
}
