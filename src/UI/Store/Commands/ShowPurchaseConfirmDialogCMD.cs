/*
 * Fills the confirm-purchase dialog from the selected store entry. It first clears old meshes,
 * then either clones the entry's mesh into the container for its item type or loads a close-up
 * sprite. It then copies the name, description, glyph and price, shows the buy-gems button when a
 * gem price exceeds the player's gems, and mirrors the entry's countdown. The player's inventory
 * model is fetched in the constructor, so a PlayerModel must already be registered when the
 * command is built.
 */
using UnityEngine;
using PlayFab.ClientModels;
using Inventory;
using UI.Store;
using Player;
using DIFramework;

namespace UI.Store.Commands
{
    public class ShowPurchaseConfirmDialogCMD
    {
        private PurchasableItemView purchasableItemView;
        private ConfirmPurchaseDialogView confirmPurchDialogView;

        private Inventory.InventoryModel playerInventoryModel;

        public ShowPurchaseConfirmDialogCMD(PurchasableItemView purchasableItemView, ConfirmPurchaseDialogView confirmPurchDialogView)
        {
            this.purchasableItemView = purchasableItemView;
            this.confirmPurchDialogView = confirmPurchDialogView;
            this.playerInventoryModel = AppContext.Container.GetRegisteredInstance<Player.PlayerModel>().InventoryModel;
        }

        public void Execute()
        {
            // Clearing first keeps mesh clones from earlier selections from stacking up in the
            // dialog's containers.
            confirmPurchDialogView.ClearViews();

            // Only entries set up through PurchasableItemView.SetMeshView have a mesh; sprite
            // entries leave it null and take the image path.
            if (purchasableItemView.MeshViewGameObject != null)
            {
                cloneMesh();
            }
            else
            {
                setImage();
            }

            confirmPurchDialogView.ItemNameText.text = purchasableItemView.NameText.text;
            confirmPurchDialogView.ItemDescriptionText.text = purchasableItemView.PlayfabCatalogItem.Description;
            confirmPurchDialogView.CurrencyGlyphText.text = purchasableItemView.CurrencyGlyphText.text;
            confirmPurchDialogView.PriceText.text = purchasableItemView.PriceText.text;

            // The && short-circuits, so the GM price is read only for GM items. For example, a
            // price of 500 with 300 gems shows the button, while 500 with 500 gems hides it.
            if (purchasableItemView.CurrencyCode == "GM" && purchasableItemView.PlayfabCatalogItem.VirtualCurrencyPrices["GM"] > playerInventoryModel.GemsCurrencyAmount)
            {
                confirmPurchDialogView.BuyGemsButton.gameObject.SetActive(true);
            }
            else
            {
                confirmPurchDialogView.BuyGemsButton.gameObject.SetActive(false);
            }

            // The remaining seconds are copied once; from then on the dialog's timer counts down
            // on its own.
            if (purchasableItemView.TimerTextView.gameObject.activeSelf)
            {
                confirmPurchDialogView.TimerTextView.gameObject.SetActive(true);
                confirmPurchDialogView.TimerTextView.SetTimeRemaining(purchasableItemView.TimerTextView.GetTimeRemaining());
            }
            else
            {
                confirmPurchDialogView.TimerTextView.gameObject.SetActive(false);
            }

            // Frees assets no longer referenced, such as a close-up sprite that the previous
            // selection used.
            Resources.UnloadUnusedAssets();
        }

        private void cloneMesh()
        {
            confirmPurchDialogView.ItemImage.gameObject.SetActive(false);
            // The entry's mesh is cloned rather than moved, so the store list keeps its own copy.
            GameObject meshView = GameObject.Instantiate(purchasableItemView.MeshViewGameObject);

            ItemType itemType = purchasableItemView.ItemType;
            Transform parentTransform = null;
            // Same type-to-container mapping as PurchasableItemView.SetMeshView: ItemType.None
            // goes to the currency container. Any other type throws after the clone exists.
            switch (itemType)
            {
                case ItemType.CardsContainer:
                    parentTransform = confirmPurchDialogView.ChestContainer;
                    break;
                case ItemType.Guildian:
                case ItemType.Card:
                    parentTransform = confirmPurchDialogView.CardContainer;
                    break;
                case ItemType.None:
                    parentTransform = confirmPurchDialogView.CurrencyContainer;
                    break;
                default:
                    throw new System.Exception("Unhandled ItemType: " + itemType);
            }

            // Passing false keeps the clone's local position and scale relative to its new parent.
            meshView.transform.SetParent(parentTransform, false);
        }

        private void setImage()
        {
            if (purchasableItemView.ItemImage.overrideSprite != null)
            {
                // The close-up sprite is looked up in Resources by the list sprite's name under
                // the close-up folder, so both folders must use matching sprite names.
                string spriteResourcePath = StoreConstants.CLOSEUP_SPRITE_RESOURCE_PATH + purchasableItemView.ItemImage.overrideSprite.name;
                Sprite sprite = Resources.Load<Sprite>(spriteResourcePath);

                confirmPurchDialogView.ItemImage.overrideSprite = sprite;
            }
            else
            {
                // Reset so a sprite from an earlier selection does not linger.
                confirmPurchDialogView.ItemImage.overrideSprite = null;
                Debug.LogWarning("Selected PurchasableItem doesn't have a Sprite specified: " + purchasableItemView.NameText.name);
            }

            confirmPurchDialogView.ItemImage.gameObject.SetActive(true);
        }
    }
}
