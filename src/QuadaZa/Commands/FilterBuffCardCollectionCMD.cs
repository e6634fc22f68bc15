/*
 * Hides collection entries that fail the filter, or that are equipped while HideEquippedCards is
 * set, and orders the rest by card name. The list's scroll position is saved first and restored
 * after reordering, so filtering does not jump the view.
 */
using QuadaZa.Collection;
using QuadaZa.Filtering;
using DIFramework;
using Inventory.BuffCards;
using System.Collections.Generic;

namespace QuadaZa.Commands
{
    public class FilterBuffCardCollectionCMD
    {
        private BuffCardCollectionView buffCardCollectionView;
        private Dictionary<string, BuffCardItemModel> ownedCardIDToModel;
        private FilterOptionsModel filterOptionsModel;

        public FilterBuffCardCollectionCMD(BuffCardCollectionView buffCardCollectionView, Dictionary<string, BuffCardItemModel> ownedCardIDToModel, FilterOptionsModel cardCollectionFilterModel)
        {
            this.buffCardCollectionView = buffCardCollectionView;
            this.ownedCardIDToModel = ownedCardIDToModel;
            this.filterOptionsModel = cardCollectionFilterModel;
        }

        public void Execute()
        {
            Dictionary<string, BuffCardListEntryView> cardIDToValidSortedEntryView = new Dictionary<string, BuffCardListEntryView>();

            buffCardCollectionView.RetainNormalizedPosition();

            //Go through all entireies and hide them if they do not match the filter
            for (int i = 0; i < buffCardCollectionView.BuffCardListEntryViews.Count; i++)
            {
                BuffCardListEntryView entryView = buffCardCollectionView.BuffCardListEntryViews[i];
                // Every entry's CardID must be a key in ownedCardIDToModel, or the lookup throws.
                BuffCardItemModel itemModel = ownedCardIDToModel[entryView.CardID];

                bool cardEquipped = itemModel.BuffModel.IsEquipped;
                // Equipped cards are hidden outright when HideEquippedCards is set; otherwise they
                // go through the same tests as the rest.
                if (!cardEquipped || !filterOptionsModel.HideEquippedCards)
                {
                    // An entry stays visible only if it passes every check: target type, subtype,
                    // rarity, effect type, amount, and the text search on name and description.
                    bool currentlyValidEntry = filterOptionsModel.IsBuffTargetTypeValid(itemModel.BuffModel.BuffTargetType)
                                            && filterOptionsModel.IsBuffTargetSubTypeValid(itemModel.BuffModel.BuffTargetSubType)
                                            && filterOptionsModel.IsRarityTypeValid(itemModel.RarityType)
                                            && filterOptionsModel.IsBuffEffectTypeValid(itemModel.BuffModel.BuffEffectType)
                                            && filterOptionsModel.IsBuffEffectTypeValid(itemModel.BuffModel.BuffEffectType)
                                            && filterOptionsModel.IsAmountValid(itemModel.BuffModel.BuffAmount)
                                            && filterOptionsModel.IsSubStringWithin(itemModel.Name, itemModel.Description);

                    entryView.gameObject.SetActive(currentlyValidEntry);
                    if(currentlyValidEntry)
                    {
                        cardIDToValidSortedEntryView.Add(itemModel.ID, entryView);
                    }
                }
                else
                {
                    entryView.gameObject.SetActive(false);
                }
            }

            //Sort valid entries alphabetically by name and reorder the views.
            string[] ids = new string[cardIDToValidSortedEntryView.Count];
            cardIDToValidSortedEntryView.Keys.CopyTo(ids, 0);

            // string.Compare orders names using the current culture; for example, valid names Cb,
            // Aa and Ba come out as Aa, Ba, Cb.
            System.Array.Sort(ids, (a, b) => string.Compare(ownedCardIDToModel[a].Name, ownedCardIDToModel[b].Name));
            for (int i = 0; i < ids.Length; i++)
            {
                // Moving each entry to the end in sorted order leaves the valid entries last and
                // in that order, with hidden entries before them. For example, moving Aa, then Ba,
                // then Cb makes them the final three siblings.
                cardIDToValidSortedEntryView[ids[i]].transform.SetAsLastSibling();
            }

            buffCardCollectionView.ReturnToNormalizedPosition();
        }
    }
}
