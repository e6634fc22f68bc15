/*
 * Holds the store screen's widgets and builds list entries by cloning a hidden template into the
 * bundle or gem container. Awake hides the template, the summary, its background and the error
 * dialog. OnDisable destroys the created entries and clears the confirm dialog's meshes, so the
 * next ShowView starts empty.
 */
using DG.Tweening;
using Inventory;
using UI.Store;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Store
{
    public class StoreUIView : MonoBehaviour
    {
        public const string UI_RENDER_LAYER = "StoreUIView";
        public const string MESH_RENDER_LAYER = "StoreUIMeshes";
        public const string VIEW_PREFAB_NAME = "StoreUIView";

        public TMPro.TextMeshProUGUI GemsCountText;
        public ConfirmPurchaseDialogView ConfirmPurchaseDialogView;
        public PurchaseSummaryView PurchaseSummaryView;
        public Button CloseButton;
        public StatusDialog StatusDialog;
        public Transform ErrorDialog;
        public Button CloseErrorButton;
        public Transform BundlePurchasesContainer;
        public Transform GemPurchasesContainer;

        [SerializeField]
        private PurchasableItemView purchasableItemViewReference;
        [SerializeField]
        private Transform purchaseableItemsUI;
        [SerializeField]
        private Canvas meshBlockerCanvas;

        private void Awake()
        {
            purchasableItemViewReference.gameObject.SetActive(false);
            PurchaseSummaryView.gameObject.SetActive(false);
            PurchaseSummaryView.PurchaseSummaryBackground.gameObject.SetActive(false);
            ErrorDialog.gameObject.SetActive(false);
        }

        public void SetPurchaseItemsUIVisibility(bool visible)
        {
            purchaseableItemsUI.gameObject.SetActive(visible);
            // The item list and mesh blocker canvas are always toggled together.
            meshBlockerCanvas.gameObject.SetActive(visible);
        }

        private void OnDisable()
        {
            for (int i = BundlePurchasesContainer.childCount - 1; i >= 0; i--)
            {
                Transform child = BundlePurchasesContainer.GetChild(i);
                // Only the bundle container skips the template, which may sit among its children;
                // every child of the gem container is destroyed.
                if (child.gameObject != purchasableItemViewReference.gameObject)
                {
                    Destroy(child.gameObject);
                }
            }

            for (int i = GemPurchasesContainer.childCount - 1; i >= 0; i--)
            {
                Transform child = GemPurchasesContainer.GetChild(i);
                Destroy(child.gameObject);
            }

            ConfirmPurchaseDialogView.ClearViews();
        }

        public PurchasableItemView AddBundlePurchaseItem()
        {
            PurchasableItemView purchableItemView = createPurchaseItem(BundlePurchasesContainer);
            return purchableItemView;
        }

        public PurchasableItemView AddGemPurchaseItem()
        {
            PurchasableItemView purchableItemView = createPurchaseItem(GemPurchasesContainer);
            return purchableItemView;
        }

        private PurchasableItemView createPurchaseItem(Transform container)
        {
            // The clone starts inactive like the template. Its Awake runs when it is activated
            // below, hiding the selection, value text and timer.
            PurchasableItemView purchableItemView = Instantiate<PurchasableItemView>(purchasableItemViewReference);
            // False keeps the template's local layout inside the container.
            purchableItemView.transform.SetParent(container, false);
            purchableItemView.gameObject.SetActive(true);
            return purchableItemView;
        }
    }
}
