using DG.Tweening;
using Inventory.BuffCards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using QuadaZa.Collection;
using Player;

namespace QuadaZa.Equipped
{
    /**
     * The CardSlotView is a 2D representation of a CardContainer on the CardEquipmentCanvas.  This represents an area on 
     * the EquippedCanvas that a given Player's BuffCard can be equipped to. 
     * 
     * Each Slot represents a given powerBuff the player can equip with a Card and then show it's given powerBuff from that
     * card.  Each group is represented by a CardSlotGroup which contains all of it's slots. 
     **/
    public class BuffCardSlotView : MonoBehaviour
    {
	    
	    public event Action<BuffCardSlotView> SlotViewSelected;
	    public event Action<BuffCardSlotView> SlotViewDeselected;
	    public event Action<BuffCardSlotView> SlotViewSnapped;
	    public event Action<BuffCardSlotView> SlotViewUnsnapped;
	    public event Action<BuffCardSlotView> SlotViewEjected;
        
        [SerializeField] private Image UnlockedImage;
		[SerializeField] private Image LockedImage;
		[SerializeField] private TextMeshProUGUI UnlockDescriptionText;
		[SerializeField] private Transform CardViewContainer;
		[SerializeField] private BuffCardSlotEquipArea CardSlotEquipArea;
		[SerializeField] private Button EjectCardButton;

		[HideInInspector] public bool IsEquippingEnabled = true;

		[HideInInspector] public string ID;
		
        private bool locked;
        /// <summary>
        /// Controls whether the given "slot" is viewable. Meaning if the player currently has the 
        /// associated buff available in their meta's level of growth, so can you see there "slot" that represents
        /// the given buff.
        /// </summary>
        public bool Locked
        {
            get
            {
                return locked;
            }
            set
            {
                locked = value;
                UnlockedImage.gameObject.SetActive(!locked);
                LockedImage.gameObject.SetActive(locked);
                UnlockDescriptionText.gameObject.SetActive(locked);
            }
        }

        private string unlockDescription;
        
        /// <summary>
        /// Describes in detail how a player would be able to unlock a given "slot", this is shown when Locked = true.
        /// </summary>
        public string UnlockDescription
        {
            get
            {
                return unlockDescription;
            }
            set
            {
                unlockDescription = value;
                UnlockDescriptionText.text = unlockDescription;
            }
        }

        private ItemCardView activeCardView;
        /// <summary>
        /// The current Card that is fully equipped in the EquipArea. When a player has definitively equipped a given BuffCard, 
        /// and the card is shown in the backdrop, shown here.  Order is ActiveCardView is set, then PreviewCardView, then ActiveCardView is shown again.
        /// </summary>
        public ItemCardView ActiveCardView
        {
            get
            {
                return activeCardView;
            }
            set
			{
				if (!IsEquippingEnabled)
				{
					return;
				}
                activeCardView = value;
                if (activeCardView != null)
                {
                    activeCardView.transform.position = CardViewContainer.position;
	                activeCardView.transform.localScale = CardCastleConstants.GetCardScaleForAspectRatio();
                    EjectCardButton.gameObject.SetActive(true);
                }
                else
                {
                    EjectCardButton.gameObject.SetActive(false);
                }
            }
        }

        private ItemCardView previewCardView;
        /// <summary>
        /// The current Card that is shown when Player is hovering (or checking out) BuffCards from the InventoryBag, represents a card 
        /// the player may or may not equip.  Default sequence of event is ActiveCardView is set, then PreviewCardView, then ActiveCardView is shown again.
        /// </summary>
        public ItemCardView PreviewCardView
        {
            get
            {
                return previewCardView;
            }
            set
			{
				if (!IsEquippingEnabled)
				{
					return;
				}
                previewCardView = value;
                if (previewCardView != null)
                {
                    if (activeCardView != null)
                    {
                        activeCardView.gameObject.SetActive(false);
                    }

                    previewCardView.transform.position = CardViewContainer.position;
	                previewCardView.transform.localScale = CardCastleConstants.GetCardScaleForAspectRatio();
                }
                else if (activeCardView != null)
                {
                    activeCardView.gameObject.SetActive(true);
                }
            }
        }

        //Initialize group as locked until proven otherwise.
        private void Awake()
        {
            Locked = true;
            CardSlotEquipArea.Selected += onSelected;
            CardSlotEquipArea.Deselected += onDeselected;
            CardSlotEquipArea.Snapped += onSnapped;
            CardSlotEquipArea.Unsnapped += onUnsnapped;
			CardSlotEquipArea.Ejected += onEjected;
            EjectCardButton.onClick.AddListener(onEjected);
            EjectCardButton.gameObject.SetActive(false);
        }

        private void onSelected()
        {
			if (IsEquippingEnabled)
			{
				if (SlotViewSelected != null)
				{
					SlotViewSelected.Invoke(this);
				}
			}
        }

        private void onDeselected()
        {
			if (IsEquippingEnabled)
			{
				if (SlotViewDeselected != null)
				{
					SlotViewDeselected.Invoke(this);
				}
			}
		}

        private void onSnapped()
        {
			if (IsEquippingEnabled)
			{
				if (SlotViewSnapped != null)
				{
					SlotViewSnapped.Invoke(this);
				}
			}
		}

        private void onUnsnapped()
        {
			if (IsEquippingEnabled)
			{
				if (SlotViewUnsnapped != null)
				{
					SlotViewUnsnapped.Invoke(this);
				}
			}
		}

		private void onEjected ()
		{
			if (SlotViewEjected != null && ActiveCardView != null)
			{
				SlotViewEjected.Invoke(this);
			}    
		}

        private void OnDestroy()
        {
            if (activeCardView != null)
            {
                GameObject.Destroy(activeCardView.gameObject);
            }
        }
        
        private void Update()
        {
            if (activeCardView != null)
            {
                activeCardView.transform.position = transform.position;
            }
        }

        public void SetUsable(bool usabled)
        {
            UnlockedImage.color = usabled ? Color.white : new Color(.5f, .5f, .5f, .5f);
        }
    }
}
