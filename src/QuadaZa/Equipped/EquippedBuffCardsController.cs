/*
 * Builds the equipped-buff-card screen for one slot category. It first lays out every slot group
 * whose accepted target types match the category. It then unlocks the groups and slots found in
 * the player's inventory and spawns views for cards already sitting in those slots. Card views
 * arrive through SpawnBuffCardViewCMD callbacks; a counter compares arrivals with the queued count
 * so InitiallyEquippedCardsCreated fires once the last one reports, or at once when nothing is
 * queued. Player-owned slot views forward selection, snap, unsnap and eject events with their
 * inventory slot model, found through playerOwnedSlotIDToModel. ShowCategoryPage resets all
 * per-page state, so it can be called again for each category change.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using QuadaZa.SlotCategories;
using DIFramework;
using Player;
using Inventory;
using Inventory.BuffCards;
using Inventory.BuffCards.Commands;

namespace QuadaZa.Equipped
{
    /// <summary>
    /// Controller for supporting buff card equipping, manages populating EquippedBuffCardsView with information
    /// about currently equipped Buff Cards.  No support currently (or necessarily ever to be implemented)
    /// to unequip BuffCards, because IBuffTargets that receive ItemBuffs from equipped ItemCards will need
    /// to be notified and handle status changes over to being un-modified.
    /// </summary>
    public class EquippedBuffCardsController
    {
        private EquippedBuffCardsView equippedCardsView;
        /// <summary>
        /// Every slot group in the game data, whether or not the player owns it; each one matching
        /// the category gets a view.
        /// </summary>
        private BuffCardSlotGroupItemModel[] allCardSlotGroupModels;
        /// <summary>
        /// Slot ID to definition model; every slot ID listed by a displayed group must be present
        /// here, or ShowCategoryPage throws.
        /// </summary>
        private Dictionary<string, BuffCardSlotItemModel> cardSlotIDToModel;
        /// <summary>
        /// Equipped card ID to the slot view it belongs in. It is filled before spawning so
        /// onCardSpawned can find the slot from cardView.ID, and it lets a card found in a second
        /// slot be skipped.
        /// </summary>
        private Dictionary<string, BuffCardSlotView> activeCardIDToSlotView = new Dictionary<string, BuffCardSlotView>();
        /// <summary>
        /// Cards queued for spawning on the current page; its Count is the total that
        /// numInitialCardsSpawned must reach.
        /// </summary>
        private List<BuffCardItemModel> initialCardsToSpawn = new List<BuffCardItemModel>();
        private Transform sceneRootTransform;
        private PlayerModel playerModel;
        /// <summary>
        /// Inventory slot models for the current page, keyed by slot ID. The slot event forwarders
        /// and ShowUsableSlotsForCard read only this map, so slots outside it never raise the
        /// public events or get highlighted.
        /// </summary>
        private Dictionary<string, BuffCardSlotItemModel> playerOwnedSlotIDToModel = new Dictionary<string, BuffCardSlotItemModel>();

        /// <summary>
        /// Spawn callbacks received since the last page build; with 3 queued cards, the completion
        /// event fires on the third callback.
        /// </summary>
        private int numInitialCardsSpawned;

        /// <summary>
        /// Reset to false at the start of every page build and set to true when completion is
        /// dispatched, so a caller that subscribes late can still check it.
        /// </summary>
        public bool IsInitiallyEquippedCardsCreated = false;

        /// <summary>
        /// Each event carries the player's inventory slot model and its view, and is raised only
        /// for slots wired by setupSlotListeners.
        /// </summary>
        public event System.Action<BuffCardSlotItemModel, BuffCardSlotView> PlayerOwnedCardSlotSelected;
        public event System.Action<BuffCardSlotItemModel, BuffCardSlotView> PlayerOwnedCardSlotDeselected;
        public event System.Action<BuffCardSlotItemModel, BuffCardSlotView> PlayerOwnedCardSlotSnapped;
        public event System.Action<BuffCardSlotItemModel, BuffCardSlotView> PlayerOwnedCardSlotUnsnapped;
        public event System.Action<BuffCardSlotItemModel, BuffCardSlotView> PlayerOwnedCardSlotEjected;

        public event System.Action InitiallyEquippedCardsCreated;                           // Event dispatched when the already equipped (in local player model)
                                                                                            // BuffCards have been created

        public EquippedBuffCardsController(EquippedBuffCardsView equippedCardsView, BuffCardSlotGroupItemModel[] allCardSlotGroupModels, Dictionary<string, BuffCardSlotItemModel> cardSlotIDToModel, Transform sceneRootTransform)
        {
            this.equippedCardsView = equippedCardsView;
            this.allCardSlotGroupModels = allCardSlotGroupModels;
            this.cardSlotIDToModel = cardSlotIDToModel;

            this.sceneRootTransform = sceneRootTransform;

            // Resolved from the global dependency container, so a PlayerModel must be registered
            // before this controller is constructed.
            this.playerModel = AppContext.Instance.DependencyContainer.GetRegisteredInstance<PlayerModel>();
        }

        public void StopScroll()
        {
            // Pass-through to the view, which also halts any scroll movement already in progress
            // before disabling the list.
            equippedCardsView.StopScroll();
        }

        public void ResumeScroll()
        {
            equippedCardsView.ResumeScroll();
        }

        // Brute force method of loading up the scroller data by inspecting all slot groups, for
        // filtering by slot categories, and then using inventory to populate with (unlocked) but
        // unstocked data
        public void ShowCategoryPage(SlotCategoryModel slotCategoryModel)
        {
            // Destroys the group views of the previous page before the rebuild; the slot views
            // that held spawned cards belong to those groups.
            equippedCardsView.Clear();
            
            equippedCardsView.TitleText = slotCategoryModel.CategoryName;

            // Per-page reset. Without it, a card shown on the previous page would be taken for a
            // duplicate and not spawned, and playerOwnedSlotIDToModel.Add would throw on a slot ID
            // seen before.
            activeCardIDToSlotView.Clear();
            initialCardsToSpawn.Clear();
            playerOwnedSlotIDToModel.Clear();
            numInitialCardsSpawned = 0;
            IsInitiallyEquippedCardsCreated = false;

            // Set up scroller with data
            for (int i = 0; i < allCardSlotGroupModels.Length; ++i)
            {
                BuffCardSlotGroupItemModel cardSlotGroupModel = allCardSlotGroupModels[i];
                // First pass creates a group view, with a slot view for each of its slot IDs, for
                // every matching group, owned or not.
                if (cardSlotGroupModel.AcceptsAnyOfBuffTargetType(slotCategoryModel.BuffTargetTypes))
                {
                    BuffCardSlotGroupView groupView = equippedCardsView.AddCardSlotGroupView(cardSlotGroupModel);

                    for (int j = 0; j < cardSlotGroupModel.CardSlotIDs.Length; ++j)
                    {
                        // A group naming a slot ID that is missing from cardSlotIDToModel is a
                        // data error, and the page build stops with an exception.
                        if (!cardSlotIDToModel.ContainsKey(cardSlotGroupModel.CardSlotIDs[j]))
                        {
                            throw new System.Exception("EquippedCardsController found invalid CardSlotID specified by CardSlotGroup with ID: " + cardSlotGroupModel.ID + ".  Missing ID is: " + cardSlotGroupModel.CardSlotIDs[j]);
                        }

                        BuffCardSlotItemModel cardSlotModel = cardSlotIDToModel[cardSlotGroupModel.CardSlotIDs[j]];
                        groupView.AddCardSlotView(cardSlotModel);
                    }
                }
            }

            // Now go over the slot groups player has discovered
            var groups = playerModel.InventoryModel.GetAllItemsOfType<BuffCardSlotGroupItemModel>();
            if (groups != null)
            {
                for (int i = 0; i < groups.Count; ++i)
                {
                    BuffCardSlotGroupItemModel groupModel = (BuffCardSlotGroupItemModel)groups[i];
                    if (groupModel.AcceptsAnyOfBuffTargetType(slotCategoryModel.BuffTargetTypes))
                    {
                        // This lookup returns a view only if the first pass created one with the
                        // same group ID; otherwise it is null.
                        BuffCardSlotGroupView groupView = equippedCardsView.GetCardSlotGroupViewByID(groupModel.ID);
                        groupView.Locked = false;

                        for (int j = 0; j < groupModel.CardSlotIDs.Length; ++j)
                        {
                            string cardSlotID = groupModel.CardSlotIDs[j];

                            // Initialize player owned slots
                            BuffCardSlotItemModel itemSlotModel = playerModel.InventoryModel.GetItemByID(cardSlotID) as BuffCardSlotItemModel;
                            if (itemSlotModel != null)
                            {
                                
                                // Add throws if the same slot ID turns up twice, for example when
                                // two owned matching groups list the same slot.
                                playerOwnedSlotIDToModel.Add(itemSlotModel.ID, itemSlotModel);

                                BuffCardSlotView slotView = groupView.GetCardSlotViewByID(cardSlotID);

                                // Check if any cards need to be created
                                if (itemSlotModel.CardItemModel != null && !activeCardIDToSlotView.ContainsKey(itemSlotModel.CardItemModel.ID))
                                {
                                    activeCardIDToSlotView.Add(itemSlotModel.CardItemModel.ID, slotView);
                                    slotView.IsEquippingEnabled = false;
                                    initialCardsToSpawn.Add(itemSlotModel.CardItemModel);
                                }
                                else
                                {
                                    // A card already claimed by an earlier slot is logged, and
                                    // this slot is handled as empty: it gets listeners now and no
                                    // second card view.
                                    if (itemSlotModel.CardItemModel != null && activeCardIDToSlotView.ContainsKey(itemSlotModel.CardItemModel.ID))
                                    {
                                        Debug.LogWarning("Card with ID " + itemSlotModel.CardItemModel.ID + " already equipped, ignoring duplicate slotting data.");
                                    }
                                    
                                    // Otherwise, no card on slot
                                    setupSlotListeners(slotView);
                                }
                            }
                        }
                    }
                }
            }

            // Spawning starts after both passes, so initialCardsToSpawn.Count is final before any
            // callback compares against it.
            createInitiallyEquippedCards();
        }

        private void createInitiallyEquippedCards()
        {
            // With nothing to spawn, completion is raised synchronously, before ShowCategoryPage
            // returns.
            if (initialCardsToSpawn.Count == 0)
            {
                dispatchInitialCardsEquipComplete();
            }
            else
            {
                for (int j = 0; j < initialCardsToSpawn.Count; ++j)
                {
                    // Each command spawns one card view in the equipment render layer under the
                    // scene root and reports back through onCardSpawned. Callbacks may come later,
                    // so completion is counted there and not after this loop.
                    new SpawnBuffCardViewCMD(initialCardsToSpawn[j], CardCastleSceneController.CARD_EQUIPMENT_3D_RENDER_LAYER_NAME, CardCastleSceneController.SPAWNED_CARD_DEPTH_Z, sceneRootTransform, onCardSpawned).Execute();
                }
            }
        }

        private void onCardSpawned(ItemCardView cardView, BuffCardItemModel cardItemModel)
        {
            // The card view's ID must match the card ID used as the key when the card was queued;
            // an unknown ID throws here.
            BuffCardSlotView slotView = activeCardIDToSlotView[cardView.ID];

            // The slot holds its card now, so equipping is re-enabled and the slot is wired like
            // any other owned slot.
            slotView.IsEquippingEnabled = true;
            slotView.ActiveCardView = cardView;

            // Set up slot listeners
            setupSlotListeners(slotView);

            // Rim highlight display
            cardView.SetRimEffectEnabled(true);

            numInitialCardsSpawned++;

            // Equality fires the event exactly once per page, when the last queued card reports
            // back.
            if (numInitialCardsSpawned == initialCardsToSpawn.Count)
            {
                dispatchInitialCardsEquipComplete();
            }
        }

        private void dispatchInitialCardsEquipComplete()
        {
            IsInitiallyEquippedCardsCreated = true;
            if (InitiallyEquippedCardsCreated != null)
            {
                InitiallyEquippedCardsCreated.Invoke();
            }
        }

        private void setupSlotListeners(BuffCardSlotView ownedSlotView)
        {
            // Unlocks the slot and subscribes all five forwarders; it runs once per owned slot per
            // page build, either directly or from onCardSpawned.
            ownedSlotView.Locked = false;
            ownedSlotView.SlotViewSelected += onSlotViewSelected;
            ownedSlotView.SlotViewDeselected += onSlotViewDeselected;
            ownedSlotView.SlotViewSnapped += onSlotViewSnapped;
            ownedSlotView.SlotViewUnsnapped += onSlotViewUnsnapped;
            ownedSlotView.SlotViewEjected += onSlotViewEjected;
        }

        private void onSlotViewSelected(BuffCardSlotView cardSlotView)
        {
            if (PlayerOwnedCardSlotSelected != null)
            {
                // Maps the view back to the player's slot model by ID; only owned slots are
                // subscribed, so their IDs are present in playerOwnedSlotIDToModel.
                PlayerOwnedCardSlotSelected.Invoke(playerOwnedSlotIDToModel[cardSlotView.ID], cardSlotView);
            }
        }

        private void onSlotViewDeselected(BuffCardSlotView cardSlotView)
        {
            if (PlayerOwnedCardSlotDeselected != null)
            {
                PlayerOwnedCardSlotDeselected.Invoke(playerOwnedSlotIDToModel[cardSlotView.ID], cardSlotView);
            }
        }

        private void onSlotViewSnapped(BuffCardSlotView cardSlotView)
        {
            if (PlayerOwnedCardSlotSnapped != null)
            {
                PlayerOwnedCardSlotSnapped.Invoke(playerOwnedSlotIDToModel[cardSlotView.ID], cardSlotView);
            }
        }

        private void onSlotViewUnsnapped(BuffCardSlotView cardSlotView)
        {
            if (PlayerOwnedCardSlotUnsnapped != null)
            {
                PlayerOwnedCardSlotUnsnapped.Invoke(playerOwnedSlotIDToModel[cardSlotView.ID], cardSlotView);
            }
        }

        private void onSlotViewEjected(BuffCardSlotView cardSlotView)
        {
            if (PlayerOwnedCardSlotEjected != null)
            {
                PlayerOwnedCardSlotEjected.Invoke(playerOwnedSlotIDToModel[cardSlotView.ID], cardSlotView);
            }
        }

        // Highlight slots that can be used based on card - e.g., if card has ConditionType.WEAPON_KATANA, 
        // weapon-based slots with appropriate conditions
        public void ShowUsableSlotsForCard(BuffCardItemModel cardItemModel)
        {
            // Only player-owned slots on the current page can qualify, and a slot must accept both
            // the card's target type and its subtype. A slot matching the type but not the subtype
            // is left out.
            List<string> usableSlotIDs = new List<string>();

            foreach (KeyValuePair<string, BuffCardSlotItemModel> entry in playerOwnedSlotIDToModel)
            {
                if (entry.Value.AcceptsBuffTargetType(cardItemModel.BuffModel.BuffTargetType) &&
                    entry.Value.AcceptsBuffTargetSubType(cardItemModel.BuffModel.BuffTargetSubType))
                {
                    usableSlotIDs.Add(entry.Value.ID);
                }                
            }

            equippedCardsView.SetUsableSlots(usableSlotIDs);
        }

        public void SetAllSlotsUsable()
        {
            // Clears the highlighting set by ShowUsableSlotsForCard.
            equippedCardsView.SetAllSlotsUsable();
        }
    }
}
