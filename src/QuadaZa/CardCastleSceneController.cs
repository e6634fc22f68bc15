/*
 * Runs the card castle screen's drag-and-equip flow. A card dragged out of the collection list, or
 * ejected from an equipped slot, becomes the selected card, and each frame onUpdated makes its
 * view follow the pointer until release. Slot events from EquippedBuffCardsController record which
 * slot fits the selected card's target type and subtype, and snap a preview into that slot. On
 * release the card is equipped into the recorded slot, or its view is destroyed when no slot is
 * recorded, and the selection state is cleared. Equipping and removing update the slot model, run
 * the buff commands, refresh the collection's availability and sorting, and notify
 * EquipmentService.
 */
using AppSceneManagement;
using DIFramework;
using Inventory.BuffCards;
using Inventory.BuffCards.Commands;
using Player;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UpdateDispatch;
using Utils;
using QuadaZa.Collection;
using DG.Tweening;
using Services.Equipment;
using Sounds;
using UI;
using QuadaZa.Commands;
using QuadaZa.Equipped;
using QuadaZa.SlotCategories;
using QuadaZa.Filtering;
using Tutorial;
using UI.World;
using CoRoutine;

namespace QuadaZa
{
    public class CardCastleSceneController
    {
        public const string CARD_EQUIPMENT_RENDER_LAYER_NAME = "CardEquipment";
        public const string CARD_EQUIPMENT_3D_RENDER_LAYER_NAME = "CardEquipment3D";
        public const float SPAWNED_CARD_DEPTH_Z = -2f;
        private const float SLOT_SNAP_TIME_SEC = 0.5f;

        /// <summary>
        /// Cameras handed in by the creator; CloseCardCastleSceneCMD re-enables each of them when
        /// the scene closes.
        /// </summary>
        public List<Camera> DisabledCameras;

        private BuffCardCollectionController buffCardCollectionController;
        private EquippedBuffCardsController equippedCardsController;
        private Camera cardEquipment3DCamera;
        private CardCastleSceneView cardEquipmentView;
        private Transform sceneRootTransform;
        private FilterOptionsModel filterOptionsModel;
        /// <summary>
        /// Selection state for one drag: the dragged card, the fitting slot under it and that
        /// slot's view. setCurrentCardModel, onPlayerOwnedCardSlotSelected and setupCardView set
        /// it, and removeReferencesAndResetSlotViews clears it.
        /// </summary>
        private BuffCardItemModel selectedCardModel;
        private BuffCardSlotItemModel selectedPlayerOwnedSlotModel;
        private BuffCardSlotView selectedCardSlotView;
        private UpdateDispatcher updateDispatcher;
        private EquipmentService equipmentService;
        private PlayerModel playerModel;
        private ItemCardView selectedCardView;
        private CoRoutineRunner coRoutineRunner;

        /// <summary>
        /// True while the dragged view is snapped into a slot's preview; onUpdated then stops
        /// moving it toward the pointer.
        /// </summary>
        private bool cardSnappedToSlot;

        public CardCastleSceneController
        (
            BuffCardCollectionController buffCardCollectionController,
            EquippedBuffCardsController equippedCardsController,
            Camera cardEquipment3DCamera,
            CardCastleSceneView cardEquipmentView,
            Transform sceneRootTransform,
            BuffSlotCategoriesView slotCategoriesView,
            SlotCategoryModel initialSlotCategoryModel,
            FilterOptionsModel filterOptionsModel,
            List<Camera> disabledCameras
        )
        {
            this.buffCardCollectionController = buffCardCollectionController;
            this.equippedCardsController = equippedCardsController;
            this.cardEquipment3DCamera = cardEquipment3DCamera;
            this.cardEquipmentView = cardEquipmentView;
            this.sceneRootTransform = sceneRootTransform;
            this.filterOptionsModel = filterOptionsModel;
            this.DisabledCameras = disabledCameras;

            // Services come from the app-wide container, so they must be registered before this
            // controller is built.
            updateDispatcher = AppContext.Instance.DependencyContainer.GetRegisteredInstance<UpdateDispatcher>();
            equipmentService = AppContext.Instance.DependencyContainer.GetRegisteredInstance<EquipmentService>();
            playerModel = AppContext.Instance.DependencyContainer.GetRegisteredInstance<PlayerModel>();
            coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();

            this.buffCardCollectionController.BuffCardSpawnedFromCollection += onCardItemModelSpawned;
            this.equippedCardsController.PlayerOwnedCardSlotEjected += onPlayerOwnedCardSlotEjected;
            this.equippedCardsController.PlayerOwnedCardSlotSelected += onPlayerOwnedCardSlotSelected;
            this.equippedCardsController.PlayerOwnedCardSlotDeselected += onPlayerOwnedCardSlotDeselected;
            this.equippedCardsController.PlayerOwnedCardSlotSnapped += onPlayerOwnedCardSlotSnapped;
            this.equippedCardsController.PlayerOwnedCardSlotUnsnapped += onPlayerOwnedCardSlotUnsnapped;

            // Subscribing and then checking the flag covers both orders. If the equipped cards
            // were created before this constructor ran, the event has already fired, so the
            // handler is called directly and availability is still refreshed.
            equippedCardsController.InitiallyEquippedCardsCreated += onInitialCardsEquipped;
            if(equippedCardsController.IsInitiallyEquippedCardsCreated)
            {
                onInitialCardsEquipped();
            }

            cardEquipmentView.CloseClicked += onCloseButtonClicked;
            slotCategoriesView.CategorySelected += onSlotCategoryClicked;
            // Applies the starting category at once, so the slot page and the collection filter
            // agree before any click.
            onSlotCategoryClicked(initialSlotCategoryModel);
        }

        /// <summary>
        /// Shows the slot page for the category and narrows the collection filter to the target
        /// types and subtype use that the category carries.
        /// </summary>
        private void onSlotCategoryClicked(SlotCategoryModel slotCategoryModel)
        {
            equippedCardsController.ShowCategoryPage(slotCategoryModel);
            filterOptionsModel.BuffTargtTypes = slotCategoryModel.BuffTargetTypes;
            filterOptionsModel.UsingBuffTargetSubTypes = slotCategoryModel.UsesBuffTargetSubTypes;
        }

        private void onCloseButtonClicked()
        {
            // Closing goes through a coroutine so the click handling completes before the command
            // unregisters this controller and unloads the scene.
            coRoutineRunner.StartCoroutine(CloseSceneOnNextFrame());
        }

        private IEnumerator CloseSceneOnNextFrame()
        {
            // Waits until the end of the current frame before running the close command.
            yield return new WaitForEndOfFrame();
            new CloseCardCastleSceneCMD().Execute();
        }

        private void onInitialCardsEquipped()
        {
            buffCardCollectionController.UpdateCardsAvailability(getEquippedCards());
        }

        /// <summary>
        /// Collects the card model from each player-owned slot that holds one. Empty slots are
        /// skipped, and a null slot list gives an empty result.
        /// </summary>
        private List<BuffCardItemModel> getEquippedCards()
        {
            List<Inventory.ItemModel> slots = playerModel.InventoryModel.GetAllItemsOfType<BuffCardSlotItemModel>();
            List<BuffCardItemModel> cards = new List<BuffCardItemModel>();
            if(slots != null)
            {
                for(int i = 0; i < slots.Count; i++)
                {
                    BuffCardSlotItemModel slot = slots[i] as BuffCardSlotItemModel;
                    if(slot.CardItemModel != null)
                    {
                        cards.Add(slot.CardItemModel);
                    }
                }
            }
            return cards;
        }

        /// <summary>
        /// Turns a card pulled out of an equipped slot into the dragged card. The slot is emptied,
        /// the collection entry is re-enabled, the slot's card view is reused as the dragged view,
        /// the buff is unequipped and the service is told.
        /// </summary>
        private void onPlayerOwnedCardSlotEjected(BuffCardSlotItemModel playerOwnedCardSlotModel, BuffCardSlotView cardSlotView)
        {
            SoundController.PlaySoundClip("Pick Up Card");
            // Scrolling on both lists stops so the drag gesture doesn't also scroll them.
            equippedCardsController.StopScroll();
            buffCardCollectionController.StopViewScrollAndSpawning();

            BuffCardItemModel prevSlotCardItemModel = playerOwnedCardSlotModel.CardItemModel;
            // Clearing the slot first means getEquippedCards no longer returns this card, so
            // UpdateCardsAvailability re-enables its collection entry.
            playerOwnedCardSlotModel.CardItemModel = null;
            buffCardCollectionController.UpdateCardsAvailability(getEquippedCards());
            // Starts the per-frame drag with the ejected card as the selection and highlights the
            // slots that can take it.
            setCurrentCardModel(prevSlotCardItemModel);
            ItemCardView cardView = cardSlotView.ActiveCardView;
            // The view leaves the slot and becomes the dragged view; setupCardView unparents it
            // and moves it to the pointer at once.
            cardSlotView.ActiveCardView = null;
            setupCardView(cardView);
            playerOwnedCardSlotModel.CardItemModel = null;
            new UnequipCardBuffCMD(prevSlotCardItemModel).Execute();
            buffCardCollectionController.UpdateSorting();

            // The handler removes itself on the first response, so each request subscribes once
            // and unsubscribes once.
            equipmentService.CardRemovedFromSlot += onCardRemovedResposeReceived;
            // The slot is identified by the inventory item's InstanceID, looked up from the slot
            // view's ID.
            equipmentService.RemoveCardFromSlot(playerModel.InventoryModel.GetItemByID(cardSlotView.ID).InstanceID, "-1");
        }

        private void onCardRemovedResposeReceived()
        {
            equipmentService.CardRemovedFromSlot -= onCardRemovedResposeReceived;
        }

        private void onPlayerOwnedCardSlotSelected(BuffCardSlotItemModel playerOwnedCardSlotModel, BuffCardSlotView cardSlotView)
        {
            // A slot is recorded as the drop target only when a card is selected and the slot
            // accepts both its target type and its subtype. Otherwise any previously recorded slot
            // is kept.
            bool slotAcceptsSelectedCardTargetType = selectedCardModel != null && playerOwnedCardSlotModel.AcceptsBuffTargetType(selectedCardModel.BuffModel.BuffTargetType);
            bool slotAcceptSelectedCardTargetSubType = selectedCardModel != null && playerOwnedCardSlotModel.AcceptsBuffTargetSubType(selectedCardModel.BuffModel.BuffTargetSubType);

            if (!slotAcceptsSelectedCardTargetType || !slotAcceptSelectedCardTargetSubType) return;
            selectedPlayerOwnedSlotModel = playerOwnedCardSlotModel;
            selectedCardSlotView = cardSlotView;
        }

        private void onPlayerOwnedCardSlotDeselected(BuffCardSlotItemModel playerOwnedCardSlotModel, BuffCardSlotView cardSlotView)
        {
            // Clears the target only when the slot being left is the recorded one, compared by ID,
            // so leaving a different slot does not drop the current target.
            if(selectedPlayerOwnedSlotModel != null && selectedPlayerOwnedSlotModel.ID == playerOwnedCardSlotModel.ID)
            {
                selectedPlayerOwnedSlotModel = null;
                selectedCardSlotView = null;
            }
        }

        /// <summary>
        /// Shows the dragged view as the slot's preview when the card fits. With cardSnappedToSlot
        /// set, onUpdated stops moving the view toward the pointer, and completing its tween and
        /// resetting its rotation settles it in place.
        /// </summary>
        private void onPlayerOwnedCardSlotSnapped(BuffCardSlotItemModel playerOwnedCardSlotModel, BuffCardSlotView cardSlotView)
        {
            bool slotAcceptsSelectedCardTargetType = selectedCardModel != null && playerOwnedCardSlotModel.AcceptsBuffTargetType(selectedCardModel.BuffModel.BuffTargetType);
            bool slotAcceptSelectedCardTargetSubType = selectedCardModel != null && playerOwnedCardSlotModel.AcceptsBuffTargetSubType(selectedCardModel.BuffModel.BuffTargetSubType);

            if (!slotAcceptsSelectedCardTargetType || !slotAcceptSelectedCardTargetSubType) return;

            cardSnappedToSlot = true;
            cardSlotView.PreviewCardView = selectedCardView;

            selectedCardView.ResetRotation();
            selectedCardView.ForceTweenCompleted();
        }

        /// <summary>
        /// Undoes the snap for a fitting card. The view is unparented but keeps its world position,
        /// gets the screen-based card scale back and resumes following the pointer.
        /// </summary>
        private void onPlayerOwnedCardSlotUnsnapped(BuffCardSlotItemModel playerOwnedCardSlotModel, BuffCardSlotView cardSlotView)
        {
            bool slotAcceptsSelectedCardTargetType = selectedCardModel != null && playerOwnedCardSlotModel.AcceptsBuffTargetType(selectedCardModel.BuffModel.BuffTargetType);
            bool slotAcceptSelectedCardTargetSubType = selectedCardModel != null && playerOwnedCardSlotModel.AcceptsBuffTargetSubType(selectedCardModel.BuffModel.BuffTargetSubType);

            if (!slotAcceptsSelectedCardTargetType || !slotAcceptSelectedCardTargetSubType) return;

            cardSnappedToSlot = false;
            selectedCardView.transform.SetParent(null, true);
            selectedCardView.transform.localScale = CardCastleConstants.GetCardScaleForAspectRatio();

            cardSlotView.PreviewCardView = null;
        }

        /// <summary>
        /// Begins a drag: subscribes onUpdated to the per-frame dispatcher, clears the snap flag
        /// and asks the equipped list to show which slots can take the card. onUpdated unsubscribes
        /// on release.
        /// </summary>
        private void setCurrentCardModel(BuffCardItemModel cardItemModel)
        {
            selectedCardModel = cardItemModel;
            updateDispatcher.Updated += onUpdated;
            cardSnappedToSlot = false;
            equippedCardsController.ShowUsableSlotsForCard(cardItemModel);
        }

        /// <summary>
        /// Entry point for a card dragged out of the collection. Selection starts before the view
        /// exists, and onUpdated does nothing until onCardViewSpawned supplies the view.
        /// </summary>
        private void onCardItemModelSpawned(BuffCardItemModel cardItemModel)
        {
            setCurrentCardModel(cardItemModel);

            // The view is created on the 3D card layer at SPAWNED_CARD_DEPTH_Z under the scene
            // root, and onCardViewSpawned receives it.
            new SpawnBuffCardViewCMD
            (
                cardItemModel,
                CARD_EQUIPMENT_3D_RENDER_LAYER_NAME,
                SPAWNED_CARD_DEPTH_Z,
                sceneRootTransform,
                onCardViewSpawned
            ).Execute();
        }

        private void onCardViewSpawned(ItemCardView cardView, BuffCardItemModel cardItemModel)
        {
            SoundController.PlaySoundClip("Take Card From Deck");
            cardView.PlayCollectionSelectAnim();
            setupCardView(cardView);
        }

        /// <summary>
        /// Makes the given view the dragged view: rim effect off, detached from its parent and
        /// scaled for the screen aspect. Calling onUpdated moves it to the pointer right away
        /// instead of waiting for the next frame.
        /// </summary>
        private void setupCardView(ItemCardView cardView)
        {
            selectedCardView = cardView;
            cardView.SetRimEffectEnabled(false);
            cardView.transform.parent = null;
            cardView.transform.localScale = CardCastleConstants.GetCardScaleForAspectRatio();
            onUpdated();
        }

        /// <summary>
        /// Equips the selected card into the recorded slot. Any card already shown there is
        /// unequipped and its view destroyed before the new card is assigned, so the slot holds a
        /// single card.
        /// </summary>
        private void applyCardToSlot()
        {
            SoundController.PlaySoundClip("Place Card");
            equippedCardsController.ResumeScroll();
            selectedCardView.ForceTweenCompleted();
            selectedCardSlotView.PreviewCardView = null;
            ItemCardView prevSlotActiveCardView = selectedCardSlotView.ActiveCardView;
            selectedCardSlotView.ActiveCardView = selectedCardView;

            if(prevSlotActiveCardView != null)
            {
                // A non-null previous view is taken as the sign that the slot was occupied; the
                // old card is read from the slot model before being overwritten.
                BuffCardItemModel prevSlotCardItemModel = selectedPlayerOwnedSlotModel.CardItemModel;
                selectedPlayerOwnedSlotModel.CardItemModel = null;
                new UnequipCardBuffCMD(prevSlotCardItemModel).Execute();
                Object.Destroy(prevSlotActiveCardView.gameObject);
            }

            selectedPlayerOwnedSlotModel.CardItemModel = selectedCardModel;
            // The slot model is updated first, so getEquippedCards now includes the new card and
            // no longer the replaced one. The new card's entry is greyed out and the replaced
            // card's entry is enabled again.
            buffCardCollectionController.UpdateCardsAvailability(getEquippedCards());
            selectedCardView.SetRimEffectEnabled(true);
            new EquipCardBuffCMD(selectedCardModel).Execute();
            buffCardCollectionController.UpdateSorting();

            equipmentService.CardEquippedToSlot += onCardEquippedToSlot;
            // Same subscribe-once pattern as removal; the slot's inventory InstanceID and the card
            // ID are sent.
            equipmentService.EquipCardToSlot(playerModel.InventoryModel.GetItemByID(selectedPlayerOwnedSlotModel.ID).InstanceID, selectedCardModel.ID);
        }

        private void onCardEquippedToSlot()
        {
            equipmentService.CardEquippedToSlot -= onCardEquippedToSlot;
        }

        /// <summary>
        /// A release with no fitting slot discards the dragged view. For an ejected card the slot
        /// was already emptied and the buff unequipped, so dropping it outside a slot leaves it
        /// unequipped.
        /// </summary>
        private void cardEquipCancelled()
        {
            Object.Destroy(selectedCardView.gameObject);
            equippedCardsController.ResumeScroll();
        }

        /// <summary>
        /// Runs after every release. Object.Destroy takes effect after the current update loop, so
        /// a view destroyed by cardEquipCancelled can still be reset here.
        /// </summary>
        private void removeReferencesAndResetSlotViews()
        {
            selectedCardView.ResetRotation();
            selectedCardView = null;
            selectedPlayerOwnedSlotModel = null;
            selectedCardModel = null;
            equippedCardsController.SetAllSlotsUsable();
        }

        /// <summary>
        /// Per-frame drag handler, subscribed by setCurrentCardModel. It reads the first touch on
        /// touch devices and the left mouse button otherwise. A release ends the drag; until then
        /// the view follows the pointer unless it is snapped.
        /// </summary>
        private void onUpdated()
        {
            if(selectedCardView == null)
            {
                return;
            }

            bool releaseInput = false;
            Vector3 mousePos = new Vector3();

            if(TouchSupport.IsMobileTouchSupported())
            {
                if (Input.touches.Length > 0)
                {
                    releaseInput = Input.touches[0].phase == TouchPhase.Ended;
                    mousePos = Input.touches[0].position;
                }
            }
            else
            {
                releaseInput = Input.GetMouseButtonUp(0);
                mousePos = Input.mousePosition;
            }

            if(releaseInput)
            {
                // Unsubscribing first ends the drag, so later frames no longer run this handler.
                updateDispatcher.Updated -= onUpdated;
                if(selectedPlayerOwnedSlotModel != null)
                {
                    applyCardToSlot();
                }
                else
                {
                    cardEquipCancelled();
                }
                removeReferencesAndResetSlotViews();
            }
            // If mouse is down, follow mouse if not already snapped to slot
            else if(!cardSnappedToSlot)
            {
                // ScreenToWorldPoint takes z as the distance from the camera, so the canvas plane
                // distance plus the negative depth offset is used; for example, a plane distance
                // of 10 gives 8.
                mousePos.z = cardEquipmentView.CollectionAndEquippedCanvas.planeDistance + SPAWNED_CARD_DEPTH_Z;

                Vector3 mouseWorldPos = cardEquipment3DCamera.ScreenToWorldPoint(mousePos);
                // The world z is then forced to SPAWNED_CARD_DEPTH_Z (-2), so the card stays on
                // one depth plane whatever the projection returned.
                mouseWorldPos.z = SPAWNED_CARD_DEPTH_Z;
                selectedCardView.LookAtThenMoveToWorldPos(mouseWorldPos);
            }
        }
    }
}
