/*
 * Hosts the scrollable list of slot-group views for the equipped-cards screen. Group views are
 * cloned from one inactive template in the scene and indexed by group ID, so the controller can
 * add them, look them up and later destroy them with Clear. Usable-slot highlighting is passed on
 * to every group, and each group resolves the slot IDs itself.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using Inventory.BuffCards;

namespace QuadaZa.Equipped
{
    public class EquippedBuffCardsView : MonoBehaviour
    {
        /// <summary>
        /// Kept inactive so it never shows as a real group; clones are placed as its siblings under
        /// the same parent.
        /// </summary>
        [SerializeField]
        private BuffCardSlotGroupView FirstCardGroupViewInstance;       // The first card-slot group in the Equipped Cards Menu to serve as model for cloning from

        [SerializeField]
        private TextMeshProUGUI Title;                // Title for the currently filtered/sorted card slot groups

        [SerializeField]
        private ScrollRect ScrollRect;

        /// <summary>
        /// Index of the clones made since the last Clear; the template is never added, so Clear
        /// never destroys it.
        /// </summary>
        private Dictionary<string, BuffCardSlotGroupView> cardSlotGroupIDToView = new Dictionary<string, BuffCardSlotGroupView>();

        private string titleText;

        public string TitleText
        {
            set
            {
                titleText = value;
                Title.text = titleText;
            }
            get
            {
                return titleText;
            }
        }

        void Awake()
        {
            FirstCardGroupViewInstance.gameObject.SetActive(false);            
        }

        public void StopScroll()
        {
            // Stopping movement before disabling drops any leftover velocity, so the list does not
            // drift on when ResumeScroll enables it again.
            ScrollRect.StopMovement();
            ScrollRect.enabled = false;
        }

        public void ResumeScroll()
        {
            ScrollRect.enabled = true;
        }

        public BuffCardSlotGroupView AddCardSlotGroupView(BuffCardSlotGroupItemModel cardSlotGroupItemModel)
        {
            BuffCardSlotGroupView cardSlotGroupView = null;

            // The template is active only during Instantiate, so the clone's components run their
            // Awake as it is created; the template is hidden again at once.
            FirstCardGroupViewInstance.gameObject.SetActive(true);
            cardSlotGroupView = Instantiate(FirstCardGroupViewInstance);
            FirstCardGroupViewInstance.gameObject.SetActive(false);

            // Passing false keeps the template's local layout values under the shared parent.
            cardSlotGroupView.transform.SetParent(FirstCardGroupViewInstance.transform.parent, false);
            cardSlotGroupView.gameObject.SetActive(true);

            // Add throws on a group ID already added since the last Clear.
            cardSlotGroupIDToView.Add(cardSlotGroupItemModel.ID, cardSlotGroupView);

            cardSlotGroupView.ID = cardSlotGroupItemModel.ID;
            cardSlotGroupView.SetTitle(cardSlotGroupItemModel.Name);
            cardSlotGroupView.UnlockDescription = cardSlotGroupItemModel.Description;

            return cardSlotGroupView;
        }

        public BuffCardSlotGroupView GetCardSlotGroupViewByID(string ID)
        {
            // Returns null for an unknown ID instead of throwing; callers must check.
            if (!cardSlotGroupIDToView.ContainsKey(ID))
            {
                return null;
            }

            return cardSlotGroupIDToView[ID];
        }

        public void Clear()
        {
            // Remove previous instances of cardGroupViews.
            foreach(KeyValuePair<string, BuffCardSlotGroupView> entry in cardSlotGroupIDToView)
            {
                GameObject.Destroy(entry.Value.gameObject);
            }

            cardSlotGroupIDToView.Clear();

            FirstCardGroupViewInstance.gameObject.SetActive(false);
        }

        public void SetUsableSlots(List<string> usableSlotIDs)
        {
            // Each group receives the full ID list and picks out its own slots.
            foreach (KeyValuePair<string, BuffCardSlotGroupView> entry in cardSlotGroupIDToView)
            {
                entry.Value.SetUsableSlots(usableSlotIDs);
            }
        }

        public void SetAllSlotsUsable()
        {
            foreach (KeyValuePair<string, BuffCardSlotGroupView> entry in cardSlotGroupIDToView)
            {
                entry.Value.SetAllSlotsUsable();
            }
        }
    }
}
