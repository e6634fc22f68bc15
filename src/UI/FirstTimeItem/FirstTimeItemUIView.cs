/*
 * Shows a first-time item popup made of one main item view and a pooled set of additional item
 * rows, then plays a chained scale-in animation. Callers parent the main item with SetMainItemView
 * and each extra item with AddAdditionalItemView, then call PlayAnimations. The background bounces
 * in, and its completion scales in the main item container. That completion starts an endless
 * hover rotation on the container's parent and scales in the additional items' parent. Each tween
 * field is set only while its tween runs and is cleared in its completion callback, so OnDisable
 * knows which tweens to finish before returning all rows to the pool.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace UI.FirstTimeItem
{
    public class FirstTimeItemUIView : MonoBehaviour
    {
        public const string VIEW_PREFAB_NAME = "FirstTimeItemUIView";
        public const string UI_RENDER_LAYER = "FirstTimeItemsUIView";
        public const string MESHES_RENDER_LAYER = "FirstTimeItemsUIViewMeshes"; 

        private const float INTER_TWEEN_DELAY_SEC = 0.1f;
        private const float BG_TWEEN_TIME_SEC = 0.4f;

        private const float MAIN_ITEM_TWEEN_SEC = 0.6f;
        private const float MAIN_ITEM_HOVER_TIME = 6f;
        /// <summary>
        /// Target hover rotation in degrees about x and y, used by the looping hover sequence.
        /// </summary>
        private static readonly Vector3 MAIN_ITEM_HOVER_ROTATION = new Vector3(3, -6, 0);

        private const float ADDITIONAL_ITEMS_TWEEN_SEC = 0.4f;

        public Image BackgroundImage;
        public TMPro.TextMeshProUGUI MainItemNameText;
        public Transform FirstTimeItemContainer;
        public AdditionalItemView AdditionalItemViewRef;
        public Button CloseButton;

        /// <summary>
        /// Pool of cloned rows; the first activeAdditionalViews entries are in use and the rest are
        /// hidden and free.
        /// </summary>
        private List<AdditionalItemView> additionalItemViews = new List<AdditionalItemView>();
        private int activeAdditionalViews;
        private Tweener bgTween;
        private Tweener mainItemTween;
        private Sequence mainItemHoverSequence;
        private Tweener additionalItemsTween;

        private void Awake()
        {
            // The template row is never shown itself; only its clones are displayed.
            AdditionalItemViewRef.gameObject.SetActive(false);
        }

        public void SetMainItemView(GameObject mainItemView)
        {
            mainItemView.transform.SetParent(FirstTimeItemContainer, false);
        }

        public void AddAdditionalItemView(GameObject view)
        {
            // The pool grows only when every pooled row is in use. For example, with 2 pooled and
            // 2 active, a third call clones a new row; after OnDisable resets the count, later
            // calls reuse existing rows.
            if(activeAdditionalViews == additionalItemViews.Count)
            {
                // The template is activated briefly so the clone is created active, then hidden
                // again so the template never appears.
                AdditionalItemViewRef.gameObject.SetActive(true);

                AdditionalItemView additionalItemViewInstance = Instantiate<AdditionalItemView>(AdditionalItemViewRef);
                // The clone goes under the template's parent; passing false keeps its local layout
                // values instead of its world position.
                additionalItemViewInstance.transform.SetParent(AdditionalItemViewRef.transform.parent, false);

                AdditionalItemViewRef.gameObject.SetActive(false);

                additionalItemViews.Add(additionalItemViewInstance);
            }

            AdditionalItemView availableView = additionalItemViews[activeAdditionalViews];
            availableView.gameObject.SetActive(true);
            activeAdditionalViews++;

            // Passing false keeps the item's local transform relative to the row container.
            view.transform.SetParent(availableView.AdditionalItemContainer, false);
        }

        public void PlayAnimations()
        {
            // Both containers stay hidden until their own tween begins in the completion chain.
            FirstTimeItemContainer.gameObject.SetActive(false);
            AdditionalItemViewRef.transform.parent.gameObject.SetActive(false);

            // The background grows from zero to full scale over 0.4 seconds after a 0.1 second
            // delay.
            BackgroundImage.transform.localScale = Vector3.zero;
            bgTween = BackgroundImage.transform.DOScale(Vector3.one, BG_TWEEN_TIME_SEC)
                                                .SetEase(Ease.OutBounce)
                                                .SetDelay(INTER_TWEEN_DELAY_SEC)
                                                .OnComplete(onBgTweenCompleted);
        }

        private void onBgTweenCompleted()
        {
            bgTween = null;
            FirstTimeItemContainer.gameObject.SetActive(true);

            // The container's authored scale is read before zeroing so it animates back to its
            // prefab scale rather than to one.
            Vector3 mainItemEndScale = FirstTimeItemContainer.localScale;
            FirstTimeItemContainer.localScale = Vector3.zero;

            mainItemTween = FirstTimeItemContainer.DOScale(mainItemEndScale, MAIN_ITEM_TWEEN_SEC)
                                                .SetDelay(INTER_TWEEN_DELAY_SEC)
                                                .SetEase(Ease.OutBounce)
                                                .OnComplete(onMainItemTweenCompleted);
        }

        private void onMainItemTweenCompleted()
        {
            mainItemTween = null;

            // One hover cycle is 6 seconds out to the tilt plus 12 seconds back to zero, 18
            // seconds in all; SetLoops(-1) repeats it with no end.
            mainItemHoverSequence = DOTween.Sequence()
                    .Append(FirstTimeItemContainer.parent.DORotate(MAIN_ITEM_HOVER_ROTATION, MAIN_ITEM_HOVER_TIME, RotateMode.Fast))
                    .SetEase(Ease.InOutCubic)
                    .Append(FirstTimeItemContainer.parent.DORotate(Vector3.zero, MAIN_ITEM_HOVER_TIME * 2f, RotateMode.Fast))
                    .SetEase(Ease.InOutCubic)
                    .SetLoops(-1);

            AdditionalItemViewRef.transform.parent.gameObject.SetActive(true);

            // Unlike the main item, the additional items' parent always scales to exactly one.
            AdditionalItemViewRef.transform.parent.localScale = Vector3.zero;
            additionalItemsTween = AdditionalItemViewRef.transform.parent.DOScale(Vector3.one, ADDITIONAL_ITEMS_TWEEN_SEC)
                                                .SetEase(Ease.OutCubic)
                                                .SetDelay(INTER_TWEEN_DELAY_SEC)
                                                .OnComplete(onAdditionalItemsTweenCompleted);
        }

        private void onAdditionalItemsTweenCompleted()
        {
            additionalItemsTween = null;
        }

        /// <summary>
        /// Unfinished scale tweens are sent to their end state, and the hover loop, which never
        /// finishes by itself, is killed; the rows are then hidden so the next showing starts from
        /// an empty pool.
        /// </summary>
        private void OnDisable()
        {
            if(bgTween != null)
            {
                bgTween.Complete();
            }

            if(mainItemTween != null)
            {
                mainItemTween.Complete();
            }

            if(mainItemHoverSequence != null)
            {
                mainItemHoverSequence.Kill();
            }

            if(additionalItemsTween != null)
            {
                additionalItemsTween.Complete();
            }

            hideAdditionalItemViews();
        }

        /// <summary>
        /// Rows are only deactivated, not destroyed, so AddAdditionalItemView can reuse them.
        /// </summary>
        private void hideAdditionalItemViews()
        {
            for(int i=0; i < additionalItemViews.Count; i++)
            {
                additionalItemViews[i].gameObject.SetActive(false);
            }

            activeAdditionalViews = 0;
        }
    }
}
