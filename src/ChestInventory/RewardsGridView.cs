/*
 * Holds the reward cells on the chest inventory screen. Awake takes the first RewardView child as
 * a template and hides it. AddRewardView clones the template into the grid layout, fills it in and
 * records it. Clear destroys every recorded clone and leaves the template for reuse.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ChestInventory
{
    public class RewardsGridView : MonoBehaviour
    {
        public GridLayoutGroup RewardsGridLayout;
        public Button DismissButton;
        public TextMeshProUGUI ContinueText;

        private RewardView rewardViewReference;

        private List<RewardView> rewardViews = new List<RewardView>();

        private void Awake()
        {
            this.rewardViewReference = GetComponentInChildren<RewardView>();
            // Hidden so the template never shows as a cell; clones are activated one by one.
            this.rewardViewReference.gameObject.SetActive(false);

            this.ContinueText.gameObject.SetActive(false);
        }

        public RewardView AddRewardView(
            GameObject rewardGameObject, 
            string rewardName = null, 
            string duplicateGoldText = null)
        {
            RewardView newRewardView = Instantiate(rewardViewReference);
            // Assigned before activation, so the value is in place before the clone's Awake runs
            // and before any reveal.
            newRewardView.DuplicateGoldString = duplicateGoldText;
            newRewardView.gameObject.SetActive(true);
            // worldPositionStays false lets the GridLayoutGroup position the cell.
            newRewardView.transform.SetParent(RewardsGridLayout.transform, false);

            newRewardView.SetRewardGameObject(rewardGameObject);
            if (rewardName != null)
            {
                newRewardView.SetName(rewardName);
            }
            
            rewardViews.Add(newRewardView);
            return newRewardView;
        }

        public void Clear()
        {
            for (int i = 0; i < rewardViews.Count; i++)
            {
                Destroy(rewardViews[i].gameObject);
            }
            rewardViews.Clear();
        }
    }
}
