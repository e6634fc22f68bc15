/*
 * Connects the filter controls to a FilterOptionsModel. Each control event becomes a model
 * property write, with the control's no-filter choice mapped to null, meaning no restriction. The
 * model's Updated event is watched so the subtype dropdown is shown or hidden when subtype
 * filtering is switched. Every model write raises Updated, so the model's listeners see each
 * control change.
 */
using UnityEngine;
using QuadaZa.SlotCategories;
using Inventory.Buffs;
using Unlocks;
using Rarity;

namespace QuadaZa.Filtering
{
    /// <summary>
    /// Controller for adding filtering features to CardSlotGroup views, for reduing display subset of card slots, e.g., in loadouts menu
    /// </summary>
    public class FilterOptionsController
    {
        private FilterOptionsView filterOptionsView;
        private FilterOptionsModel filterOptionsModel;

        private SlotCategoryModel currentSlotCategoryModel;
        /// <summary>
        /// Last seen subtype flag, so the dropdown is toggled only when the flag actually changes
        /// and not on every model update.
        /// </summary>
        private bool usingBuffTargetSubTypes;

        public FilterOptionsController(FilterOptionsView filterOptionsView, FilterOptionsModel filterOptionsModel)
        {
            this.filterOptionsView = filterOptionsView;
            this.filterOptionsModel = filterOptionsModel;

            usingBuffTargetSubTypes = filterOptionsModel.UsingBuffTargetSubTypes;

            // Listeners
            filterOptionsModel.Updated += onFilterUpdated;

            filterOptionsView.BuffTargetSubTypeChanged += onBuffTargetSubTypeChanged;
            filterOptionsView.RarityChanged += onRarityChanged;
            filterOptionsView.BuffEffectChanged += onBuffEffectChanged;
            filterOptionsView.SubStringChanged += onSubStringChanged;
            filterOptionsView.HideEquippedCards += onHideEquippedCards;

            // Defaults
            filterOptionsModel.HideEquippedCards = filterOptionsView.HideEquippedCardsState();
        }

        private void onFilterUpdated()
        {
            if (filterOptionsModel.UsingBuffTargetSubTypes != usingBuffTargetSubTypes)
            {
                usingBuffTargetSubTypes = filterOptionsModel.UsingBuffTargetSubTypes;
                filterOptionsView.ToggleBuffTargetSubTypeDropDown(usingBuffTargetSubTypes);
            }
        }

        private void onBuffTargetSubTypeChanged(int buffTargetSubType)
        {
            // -1 is the view's "all" value and clears the subtype filter. Any other number becomes
            // a single subtype: selecting 3 gives a ConditionSubType built from "3".
            if (buffTargetSubType == -1)
            {
                filterOptionsModel.BuffTargetSubTypes = null;
            }
            else
            {
                filterOptionsModel.BuffTargetSubTypes = new ConditionSubType[] { new ConditionSubType(buffTargetSubType.ToString()) };
            }
        }

        private void onRarityChanged(RarityType rarityType)
        {
            // RarityType.None means no rarity filter, as BuffEffectType.Default does for effects
            // below.
            if (rarityType == RarityType.None)
            {
                filterOptionsModel.RarityTypes = null;
            }
            else
            {
                filterOptionsModel.RarityTypes = new RarityType[] { rarityType };
            }            
        }

        private void onBuffEffectChanged(BuffEffectType buffEffectType)
        {
            if (buffEffectType == BuffEffectType.Default)
            {
                filterOptionsModel.BuffEffectTypes = null;
            }
            else
            {
                filterOptionsModel.BuffEffectTypes = new BuffEffectType[] { buffEffectType };
            }
        }

        private void onSubStringChanged(string subString)
        {
            filterOptionsModel.TextSubString = subString;
        }

        private void onHideEquippedCards(bool hideEquippedCards)
        {
            filterOptionsModel.HideEquippedCards = hideEquippedCards;
        }
    }
}
