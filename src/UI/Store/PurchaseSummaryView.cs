/*
 * Lists purchased items after a purchase. AddItem clones a hidden template row next to the
 * template, moves the given view into the row's container for its item type, and fills in the name
 * and amount. On enable it shows the background and, one frame later, matches the backing image to
 * the meshes layout container. On disable it destroys every row except the template.
 */
using Inventory;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace UI.Store
{
    public class PurchaseSummaryView : MonoBehaviour
    {
        public Button CloseButton;
        public Image PurchaseSummaryItemsContainerImage;
        public Transform PurchaseSummaryBackground;
        public RectTransform MeshesLayoutContainer;

        [SerializeField]
        private PurchasedItemView purchasedItemViewReference;

        private void Awake()
        {
            // The template stays inactive; only its clones are ever shown.
            purchasedItemViewReference.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            PurchaseSummaryBackground.gameObject.SetActive(true);
            StartCoroutine(setImageBGAfterDelay());
        }

        private IEnumerator setImageBGAfterDelay()
        {
            // Copying one frame after enabling picks up anchor and size values set on the layout
            // container during that frame.
            yield return null;
            RectTransform imageRectTrans = PurchaseSummaryItemsContainerImage.transform as RectTransform;
            imageRectTrans.anchorMin = MeshesLayoutContainer.anchorMin;
            imageRectTrans.anchorMax = MeshesLayoutContainer.anchorMax;
            imageRectTrans.sizeDelta = MeshesLayoutContainer.sizeDelta;
        }

        private void OnDisable()
        {
            PurchaseSummaryBackground.gameObject.SetActive(false);
            Transform parentTransform = purchasedItemViewReference.transform.parent;

            // Walks backwards and skips the template, so the reference survives for the next
            // summary.
            for (int i = parentTransform.childCount - 1; i >= 0; i--)
            {
                if (parentTransform.GetChild(i).gameObject != purchasedItemViewReference.gameObject)
                {
                    Destroy(parentTransform.GetChild(i).gameObject);
                }
            }
        }

        public void AddItem(GameObject view, string name, double currencyAmount, ItemType itemType)
        {
            // The template is inactive, so the clone is too and must be activated.
            PurchasedItemView purchasedItemView = Instantiate(purchasedItemViewReference);
            purchasedItemView.gameObject.SetActive(true);
            purchasedItemView.transform.SetParent(purchasedItemViewReference.transform.parent, false);

            Transform parentTransform = null;
            switch (itemType)
            {
                case ItemType.None:
                    parentTransform = purchasedItemView.CurrencyContainer;
                    break;
                case ItemType.CardsContainer:
                    parentTransform = purchasedItemView.ChestContainer;
                    break;
                case ItemType.Card:
                case ItemType.Guildian:
                    parentTransform = purchasedItemView.CardContainer;
                    break;
                default:
                    // Unknown types throw after the row has already been added.
                    throw new Exception("Unhandled ItemType.");
            }

            view.transform.SetParent(parentTransform, false);

            // An empty or null name leaves the template's text as it is.
            if (!string.IsNullOrEmpty(name))
            {
                purchasedItemView.ItemNameText.text = name;
            }

            // Zero or negative amounts hide the amount text; positive ones go through
            // NumberUtils.GetSuffixedStringFromNumber.
            if (currencyAmount > 0)
            {
                purchasedItemView.AmountText.text = NumberUtils.GetSuffixedStringFromNumber(currencyAmount);
            }
            else
            {
                purchasedItemView.AmountText.gameObject.SetActive(false);
            }
        }
    }
}
