/*
 * Holds the scrolling list of card entries, cloned from one hidden template entry, and can freeze
 * scrolling and spawning during a drag. After a freeze, Update watches for the pointer release and
 * then unfreezes both. The scroll position can be saved and restored around reordering.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using Inventory.BuffCards;
using Utils;

namespace QuadaZa.Collection
{
    public class BuffCardCollectionView : MonoBehaviour
    {
        public GameObject DragHint;

        [SerializeField]
        private BuffCardListEntryView FirstCardListEntryViewInstance;
        [SerializeField]
        private ScrollRect ScrollRect;

        [HideInInspector]
        public List<BuffCardListEntryView> BuffCardListEntryViews = new List<BuffCardListEntryView>();

        private bool scrollingAndSpawningStopped;
        private float verticalNormalizedPosition;

        private void Awake()
        {
            // The template stays hidden; only its clones appear in the list.
            FirstCardListEntryViewInstance.gameObject.SetActive(false);
        }

        public void RetainNormalizedPosition()
        {
            verticalNormalizedPosition = ScrollRect.verticalNormalizedPosition;
        }

        public void ReturnToNormalizedPosition()
        {
            ScrollRect.verticalNormalizedPosition = verticalNormalizedPosition;
        }

        public BuffCardListEntryView GetCardListEntryViewByID(string ID)
        {
            for(int i = 0; i < BuffCardListEntryViews.Count; i++)
            {
                if(BuffCardListEntryViews[i].CardID == ID)
                {
                    return BuffCardListEntryViews[i];
                }
            }

            return null;
        }

        public BuffCardListEntryView AddCard(BuffCardItemModel cardItemModel)
        {
            BuffCardListEntryView matchingListEntryView = null;

            // The template is briefly activated so the clone is created active, then hidden again.
            // The clone is parented next to the template with its local layout kept.
            FirstCardListEntryViewInstance.gameObject.SetActive(true);
            matchingListEntryView = Instantiate(FirstCardListEntryViewInstance);
            FirstCardListEntryViewInstance.gameObject.SetActive(false);

            matchingListEntryView.transform.SetParent(FirstCardListEntryViewInstance.transform.parent, false);
            matchingListEntryView.gameObject.SetActive(true);
            matchingListEntryView.CardName = cardItemModel.Name;
            matchingListEntryView.CardID = cardItemModel.ID;
            BuffCardListEntryViews.Add(matchingListEntryView);

            return matchingListEntryView;
        }

        /// <summary>
        /// Destroys every clone and empties the list, while keeping the template.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < BuffCardListEntryViews.Count; i++)
            {
                Destroy(BuffCardListEntryViews[i].gameObject);
            }
            FirstCardListEntryViewInstance.gameObject.SetActive(false);
            BuffCardListEntryViews.Clear();
        }
        
        /// <summary>
        /// Stops scroll momentum, disables the ScrollRect and blocks spawning on every entry until
        /// Update sees the pointer released.
        /// </summary>
        public void StopScrollAndSpawning()
        {
            ScrollRect.StopMovement();
            ScrollRect.enabled = false;
            scrollingAndSpawningStopped = true;
            for (int i = 0; i < BuffCardListEntryViews.Count; i++)
            {
                BuffCardListEntryViews[i].IsSpawningEnabled = false;
            }
        }

        private void Update()
        {
            if (!scrollingAndSpawningStopped) return;

            // On touch devices only the first touch ending counts. With the mouse, the flag stays
            // set each frame until the left button comes up.
            if(TouchSupport.IsMobileTouchSupported())
            {
                if (Input.touches.Length > 0 && Input.touches[0].phase == TouchPhase.Ended)
                {
                    scrollingAndSpawningStopped = false;
                }
            }
            else
            {
                scrollingAndSpawningStopped = !Input.GetMouseButtonUp(0);
            }

            // On release, scrolling and spawning are turned back on for every entry.
            if (!scrollingAndSpawningStopped)
            {
                ScrollRect.enabled = true;
                for (int i = 0; i < BuffCardListEntryViews.Count; i++)
                {
                    BuffCardListEntryViews[i].IsSpawningEnabled = true;
                }
            }
        }
    }
}
