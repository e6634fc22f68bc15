/*
 * Builds one list entry per owned card and turns a drag out of an entry into
 * BuffCardSpawnedFromCollection, carrying that card's model. Entries whose cards are equipped are
 * greyed out. Sorting and filtering go through FilterBuffCardCollectionCMD, which reruns whenever
 * the filter model reports an update. A drag hint stays visible until its tutorial step is
 * complete or the first card is dragged out.
 */
using DG.Tweening;
using Inventory.BuffCards;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Utils;
using QuadaZa.Commands;
using QuadaZa.Filtering;
using DIFramework;
using Player;
using Tutorial;

namespace QuadaZa.Collection
{
    public class BuffCardCollectionController
    {
        public event Action<BuffCardItemModel> BuffCardSpawnedFromCollection;

        private BuffCardCollectionView buffCardCollectionView;
        /// <summary>
        /// Owned cards keyed by card ID. Entry views store the same ID, and a lookup with a missing
        /// ID throws.
        /// </summary>
        private Dictionary<string, BuffCardItemModel> ownedCardIDToModel;
        private FilterOptionsModel filterOptionsModel;
        private bool dragHintCompleted;
        private TutorialProgressData tutorialProgressData;
        
        public BuffCardCollectionController
        (
            BuffCardCollectionView buffCardCollectionView,
            Dictionary<string, BuffCardItemModel> ownedCards,
            FilterOptionsModel filterOptionsModel
        )
        {
            this.buffCardCollectionView = buffCardCollectionView;
            this.ownedCardIDToModel = ownedCards;
            this.filterOptionsModel = filterOptionsModel;
            this.tutorialProgressData = AppContext.Container.GetRegisteredInstance<PlayerModel>().TutorialProgressData;

            setupCardInventoryViews();
            filterOptionsModel.Updated += UpdateSorting;
            setupDragHint();
        }

        private void setupDragHint()
        {
            // The hint is shown only while the CLOSE_CARD_CASTLE_8 tutorial step is incomplete.
            dragHintCompleted = tutorialProgressData.IsStepComplete(TutorialStep.CLOSE_CARD_CASTLE_8);
            buffCardCollectionView.DragHint.SetActive(!dragHintCompleted);
        }

        public void UpdateSorting()
        {
            new FilterBuffCardCollectionCMD(buffCardCollectionView, ownedCardIDToModel, filterOptionsModel).Execute();
        }

        private void setupCardInventoryViews()
        {
            foreach (KeyValuePair<string, BuffCardItemModel> kvp in ownedCardIDToModel)
            {
                BuffCardListEntryView cardListEntryView = buffCardCollectionView.AddCard(kvp.Value);
                cardListEntryView.SetRarity(kvp.Value.RarityType);
                cardListEntryView.CardSpawned += onCardSpawned;
            }
        }

        private void onCardSpawned(string cardID)
        {
            // The first drag hides the hint for the rest of this controller's life, even before
            // the tutorial step is recorded.
            if(!dragHintCompleted)
            {
                dragHintCompleted = true;
                buffCardCollectionView.DragHint.SetActive(false);
            }

            // Spawning stops before the event fires, so the same gesture can't spawn a second
            // card; the view re-enables spawning when the pointer is released.
            buffCardCollectionView.StopScrollAndSpawning();
            BuffCardSpawnedFromCollection?.Invoke(ownedCardIDToModel[cardID]);
        }

        public void StopViewScrollAndSpawning()
        {
            buffCardCollectionView.StopScrollAndSpawning();
        }

        /// <summary>
        /// Enables each entry whose card ID is absent from equippedCards and greys out the rest;
        /// for example, entries A, B and C with B equipped leave A and C enabled. The cost is the
        /// number of entries times the number of equipped cards.
        /// </summary>
        public void UpdateCardsAvailability(List<BuffCardItemModel> equippedCards)
        {
            for (int i = 0; i < buffCardCollectionView.BuffCardListEntryViews.Count; i++)
            { 
                BuffCardListEntryView entryView = buffCardCollectionView.BuffCardListEntryViews[i];
                bool currentlyCardNotEquippedForSlot = true;
                for(int j = 0; j < equippedCards.Count; j++)
                {
                    if(equippedCards[j].ID == entryView.CardID)
                    {
                        currentlyCardNotEquippedForSlot = false;
                        break;
                    }
                }
                entryView.SetEnabled(currentlyCardNotEquippedForSlot);
            }
        }

        public BuffCardItemModel GetCardItemModelByID(string ID)
        {
            return ownedCardIDToModel[ID];
        }
    }
}
