/*
 * Holds the confirm-purchase dialog's widgets and three per-type mesh containers. It empties those
 * containers between selections, so only the current item's clone stays.
 */
using Inventory;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Store
{
    public class ConfirmPurchaseDialogView : MonoBehaviour
    {
        public Image ItemImage;
        public TextMeshProUGUI ItemNameText;
        public TextMeshProUGUI ItemDescriptionText;
        public TextMeshProUGUI CurrencyGlyphText;
        public TextMeshProUGUI PriceText;
        public Button BuyNowButton;
        public Button BuyGemsButton;
        public Transform ChestContainer;
        public Transform CardContainer;
        public Transform CurrencyContainer;
        public TimerTextView TimerTextView;

        private void Awake()
        {
            // Hidden until a timed item is shown; ShowPurchaseConfirmDialogCMD turns it on per
            // selection.
            TimerTextView.gameObject.SetActive(false);
        }

        public void ClearViews()
        {
            clearChildren(ChestContainer);
            clearChildren(CardContainer);
            clearChildren(CurrencyContainer);
        }

        private void clearChildren(Transform parent)
        {
            if (parent.childCount == 0)
            {
                return;
            }

            // Destroy is deferred to the end of the frame, so childCount does not change while
            // this loop runs.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
        }
    }
}
