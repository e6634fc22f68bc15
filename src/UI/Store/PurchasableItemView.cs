/*
 * A store list entry that shows the name, price and currency glyph, plus either a sprite or a mesh
 * placed by item type. It reports clicks through Clicked. The button listener is added on enable
 * and removed on disable, so re-enabling never doubles it. The controller assigns
 * PlayfabCatalogItem after setup.
 */
using PlayFab.ClientModels;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Store
{
    public class PurchasableItemView : MonoBehaviour
    {
        /// <summary>
        /// Set only by SetMeshView; sprite entries keep the enum default.
        /// </summary>
        public Inventory.ItemType ItemType { get; private set; }
        public Image BackgroundImage;
        public Image ItemImage;
        public Transform ChestContainer;
        public Transform CardContainer;
        public Transform CurrencyContainer;
        public Image SelectedImage;
        /// <summary>
        /// Non-null only after SetMeshView; ShowPurchaseConfirmDialogCMD uses this to choose
        /// between cloning a mesh and loading a sprite.
        /// </summary>
        public GameObject MeshViewGameObject { get; private set; }
        public event Action<PurchasableItemView> Clicked;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI CurrencyGlyphText;
        public TextMeshProUGUI PriceText;
        public TextMeshProUGUI ValueDescriptionText;
        public CatalogItem PlayfabCatalogItem;
        public string CurrencyCode;
        public Button Button;
        public TimerTextView TimerTextView;

        /// <summary>
        /// Optional parts start hidden and are turned on only when their data is set.
        /// </summary>
        private void Awake()
        {
            SelectedImage.gameObject.SetActive(false);
            ValueDescriptionText.gameObject.SetActive(false);
            TimerTextView.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            Button.onClick.AddListener(onButtonClicked);
        }

        private void OnDestroy()
        {
            // Dropping subscribers and the mesh reference keeps the destroyed entry from holding
            // onto them.
            Clicked = null;
            MeshViewGameObject = null;
        }

        public void SetValueDescription(string valueDescription)
        {
            ValueDescriptionText.gameObject.SetActive(true);
            ValueDescriptionText.text = valueDescription;
        }

        private void OnDisable()
        {
            // RemoveAllListeners removes every listener added from script, so OnEnable's single
            // AddListener is the only one after re-enabling.
            Button.onClick.RemoveAllListeners();
        }

        public void SetMeshView(GameObject meshViewGO, string name, float cost, bool useIntegerCost, string currencyGlyph, string currencyCode, Inventory.ItemType itemType)
        {
            // The image is hidden so only the mesh represents the item.
            ItemImage.gameObject.SetActive(false);

            Transform parentTransform = null;
            switch (itemType)
            {
                case Inventory.ItemType.CardsContainer:
                    parentTransform = ChestContainer;
                    break;
                case Inventory.ItemType.Card:
                case Inventory.ItemType.Guildian:
                    parentTransform = CardContainer;
                    break;
                case Inventory.ItemType.None:
                    parentTransform = CurrencyContainer;
                    break;
                default:
                    throw new System.Exception("Unhandled itemType: " + itemType);
            }

            // False keeps the mesh's local layout inside the chosen container.
            meshViewGO.transform.SetParent(parentTransform, false);
            ItemType = itemType;
            MeshViewGameObject = meshViewGO;
            setData(name, cost, useIntegerCost, currencyGlyph, currencyCode);
        }

        public void SetSpriteView(Sprite sprite, string name, float cost, bool useIntegerCost, string currencyGlyph, string currencyCode)
        {
            ItemImage.overrideSprite = sprite;
            setData(name, cost, useIntegerCost, currencyGlyph, currencyCode);
        }

        private void setData(string name, float cost, bool useIntegerCost, string currencyGlyph, string currencyCode)
        {
            NameText.text = name;
            // The integer path truncates, so 4.99 shows as "4". Otherwise "n2" gives two decimals
            // with culture group separators, so 1234.5 shows as "1,234.50" in en-US.
            PriceText.text = useIntegerCost ? ((int)cost).ToString() : cost.ToString("n2");
            CurrencyGlyphText.text = currencyGlyph;
            CurrencyCode = currencyCode;
        }

        private void onButtonClicked()
        {
            // With no subscribers, a click does nothing.
            if (Clicked != null)
            {
                Clicked(this);
            }
        }
    }
}
