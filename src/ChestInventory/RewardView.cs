/*
 * Shows one reward cell that stays covered until the player points at it. The owner parents a
 * reward object inside through SetRewardGameObject and may set a name and DuplicateGoldString.
 * Hovering raises Selected, and the owner calls RevealReward, which hides the cover and pops the
 * reward in with a scale tween. When a duplicate string is set, RevealReward also shows the
 * duplicate text after a delay and raises DuplicateMessageShown. OnDestroy stops the tweens and
 * drops all subscribers.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ChestInventory
{
    public class RewardView : MonoBehaviour, IPointerEnterHandler
    {
        [SerializeField]
        private Transform HiddenStateTransform;

        [SerializeField]
        private Transform RewardContainerTranform;

        [SerializeField]
        private Transform DuplicateTextContainer;

        [SerializeField]
        private TextMeshProUGUI DuplicateGoldText;

        [SerializeField]
        private TextMeshProUGUI RewardNameText;

        /// <summary>
        /// Raised on every pointer enter, not on click, so listeners must unsubscribe themselves if
        /// they want a single call.
        /// </summary>
        public event Action<RewardView> Selected;

        public event Action<RewardView> DuplicateMessageShown;

        private const float SCALE_TWEEN_TIME = 0.1f;

        private Tweener scaleTween;

        /// <summary>
        /// Read by RevealReward; null means no duplicate text, while an empty string still starts
        /// the delayed display.
        /// </summary>
        [HideInInspector]
        public string DuplicateGoldString;
        private const float DUPLICATE_SCALE_TWEEN_DELAY = 1.2f;
        private const float DUPLICATE_SCALE_TWEEN_TIME_SEC = 0.1f;

        private Tweener duplicateScaleTween;

        /// <summary>
        /// Guards the delayed coroutine so it does not touch this view after OnDestroy.
        /// </summary>
        private bool destroyed = false;

        private string rewardName;

        private void Awake()
        {
            // Both stay hidden until RevealReward, and the name shows only if one was set.
            DuplicateTextContainer.gameObject.SetActive(false);
            RewardNameText.gameObject.SetActive(false);
        }

        public void SetName(string name)
        {
            rewardName = name;
            RewardNameText.text = name;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (Selected != null)
            {
                Selected(this);
            }
        }

        public void SetRewardGameObject(GameObject rewardGameObject)
        {
            if(rewardGameObject != null)
            {
                // Parented with worldPositionStays false so the reward takes the container's local
                // layout, and the container is hidden so the reward cannot be seen before the
                // reveal.
                rewardGameObject.transform.SetParent(this.RewardContainerTranform, false);
                this.RewardContainerTranform.gameObject.SetActive(false);
            }
        }

        public void RevealReward()
        {
            this.HiddenStateTransform.gameObject.SetActive(false);
            this.RewardContainerTranform.gameObject.SetActive(true);
            if (!string.IsNullOrEmpty(rewardName))
            {
                RewardNameText.gameObject.SetActive(true);
            }

            // The container's current scale is the tween target: it snaps to zero and grows back
            // over 0.1 s with an OutBack overshoot.
            Vector3 originalScale = this.RewardContainerTranform.localScale;
            this.RewardContainerTranform.localScale = Vector3.zero;
            scaleTween = this.RewardContainerTranform.DOScale(originalScale, SCALE_TWEEN_TIME).SetEase(Ease.OutBack);

            if (this.DuplicateGoldString != null)
            {
                DuplicateGoldText.text = DuplicateGoldString;
                StartCoroutine(doDuplicateScaleTweenAfterDelay());
            }
        }

        private IEnumerator doDuplicateScaleTweenAfterDelay()
        {
            // The 1.2 s wait lets the 0.1 s reveal tween finish before the duplicate text pops in.
            yield return new WaitForSeconds(DUPLICATE_SCALE_TWEEN_DELAY);
            if (!destroyed)
            {
                this.DuplicateTextContainer.gameObject.SetActive(true);
                this.DuplicateTextContainer.transform.localScale = Vector3.zero;
                duplicateScaleTween = this.DuplicateTextContainer.transform.DOScale(Vector3.one, DUPLICATE_SCALE_TWEEN_TIME_SEC).SetEase(Ease.OutBack);

                if (DuplicateMessageShown != null)
                {
                    DuplicateMessageShown(this);
                }
            }
        }

        private void OnDestroy()
        {
            this.destroyed = true;
            if(scaleTween != null)
            {
                scaleTween.Kill();
            }
            if(duplicateScaleTween != null)
            {
                duplicateScaleTween.Kill();
            }

            // Clearing the events drops references to subscribers such as the reward command.
            Selected = null;
            DuplicateMessageShown = null;
        }
    }
}
