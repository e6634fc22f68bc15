using System.Collections.Generic;
using Inventory.BuffCards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace QuadaZa.Equipped
{
    /**
     * The BuffCardSlotGroupView represents a group of BuffCards the player has equipped currently. 
     * Each Group represents a given BuffCard type, like the amount of drops, the resource boost percentage, etc. 
     * This is the highest level view for the CardSlotEquip portion of the CardEquipment screen.
     */
    public class BuffCardSlotGroupView : MonoBehaviour
    {
        [HideInInspector] public string ID = string.Empty;

        [SerializeField] private TextMeshProUGUI GroupTitleText;
        [SerializeField] private BuffCardSlotView FirstCardSlotViewInstance;
        [SerializeField] private Image LockedImage;
        [SerializeField] private TextMeshProUGUI UnlockDescriptionText;
        [SerializeField] private RectTransform OddSeparatorGroup;
        [SerializeField] private RectTransform EvenSeparatorGroup;

        private Dictionary<string, BuffCardSlotView> cardSlotIDToView = new Dictionary<string, BuffCardSlotView>();

        private bool locked;
        
        /// <summary>
        /// Drives showing/hiding the group entirely.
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
                LockedImage.gameObject.SetActive(locked);
                UnlockDescriptionText.gameObject.SetActive(locked);
                foreach (KeyValuePair<string, BuffCardSlotView> entry in cardSlotIDToView)
                {
                    entry.Value.gameObject.SetActive(!locked);
                }
            }

        }

        private string unlockDescription;
        /// <summary>
        /// Drives description text of the locked group.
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

        //Initialize group as locked until proven otherwise.
        private void Awake()
        {
            Locked = true;
        }

        private void Start()
        {
            UpdateSeparator();
        }

        public void UpdateSeparator()
        {
            bool isEven = transform.GetSiblingIndex() % 2 == 0;
            EvenSeparatorGroup.gameObject.SetActive(isEven);
            OddSeparatorGroup.gameObject.SetActive(!isEven);
        }
        
        /// <summary>
        /// Sets the GroupTitle to the given title.
        /// </summary>
        /// <param name="title"></param>
        public void SetTitle(string title)
        {
            GroupTitleText.text = title;
        }

        /// <summary>
        /// Generates (and returns) a new BuffCardSlotView.  This creates a container for a Player's Cards to go into.  Each situation for a 
        /// card to go into the group has a unique container (slot).
        /// </summary>
        /// <param name="cardSlotItemModel"></param>
        /// <returns></returns>
        public BuffCardSlotView AddCardSlotView(BuffCardSlotItemModel cardSlotItemModel)
        {
            BuffCardSlotView newCardSlotView = null;
			FirstCardSlotViewInstance.gameObject.SetActive(true);
			newCardSlotView = GameObject.Instantiate(FirstCardSlotViewInstance);
			FirstCardSlotViewInstance.gameObject.SetActive(false);
			newCardSlotView.transform.SetParent(FirstCardSlotViewInstance.transform.parent, false);

            cardSlotIDToView.Add(cardSlotItemModel.ID, newCardSlotView);
            newCardSlotView.ID = cardSlotItemModel.ID;
            newCardSlotView.UnlockDescription = cardSlotItemModel.Description;
            newCardSlotView.gameObject.SetActive(!Locked);

            return newCardSlotView;
        }

        /// <summary>
        /// Returns the given CardSlotView associated to the ID passed.
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public BuffCardSlotView GetCardSlotViewByID(string ID)
        {
            if (!cardSlotIDToView.ContainsKey(ID))
            {
                return null;
            }
            return cardSlotIDToView[ID];
        }
        
        //Cleanup of dictionary when Scene unloads.
        private void OnDestroy()
        {
            cardSlotIDToView.Clear();
        }

        /// <summary>
        /// Sets which CardSlotViews are to be markable as "usable"
        /// </summary>
        /// <param name="usableSlotIDs"></param>
        public void SetUsableSlots(List<string> usableSlotIDs)
        {
            foreach (KeyValuePair<string, BuffCardSlotView> entry in cardSlotIDToView)
            {
                entry.Value.SetUsable(usableSlotIDs.IndexOf(entry.Value.ID) >= 0);
            }
        }

		/// <summary>
		/// Initialiazes all the card slots to be available
		/// </summary>
		public void SetAllSlotsUsable()
		{
			foreach (KeyValuePair<string, BuffCardSlotView> entry in cardSlotIDToView)
			{
				entry.Value.SetUsable (true);
			}
		}
    }
}
