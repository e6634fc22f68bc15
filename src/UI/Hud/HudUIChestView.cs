/*
 * Plays one floating "+ count" label per call. The method clones a template text, tints it by
 * rarity and moves it 100 units up over one second. When the move finishes, it destroys the clone
 * and invokes the stored callback. Only one clone and one callback are kept, so callers wait for
 * the callback before calling again, as HudUIChestController does.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hud
{
    public class HudUIChestView : MonoBehaviour
    {
        [SerializeField]
        private Color[] textPopupColours;

        private const float TWEEN_ANIMATION_TIME = 1;
        private const int TWEEN_ANIMATION_Y_MOVE = 100;

        [SerializeField]
        private TMPro.TextMeshProUGUI baseChestEarnedText;
        private Action callbackOnCompletion;
        private Tweener moveTextTween;
        private GameObject tweeningText;

        public void ShowChestTextDisplay(Rarity.RarityType highestRarity, int count, Action callbackOnCompletion)
        {
            this.callbackOnCompletion = callbackOnCompletion;

            var text = Instantiate(baseChestEarnedText, baseChestEarnedText.transform.parent);
            text.text = "+ " + count;
            // The colour array is indexed by the rarity's integer value, so it needs an entry for
            // each rarity value passed in, in enum order.
            text.color = textPopupColours[(int)highestRarity];
            text.gameObject.SetActive(true);
            // The move uses the world position, so the target is 100 world units above where the
            // clone starts.
            var endValue = text.transform.position;
            endValue.y += TWEEN_ANIMATION_Y_MOVE;
            tweeningText = text.gameObject;
            moveTextTween = text.transform.DOMove(endValue, TWEEN_ANIMATION_TIME).SetEase(Ease.InOutCubic).OnComplete(ShowChestTextDisplayCompleted);
        }

        public void ShowChestTextDisplayCompleted()
        {
            Destroy(tweeningText);

            if(callbackOnCompletion != null)
            {
                callbackOnCompletion();
            }
        }
    }
}
