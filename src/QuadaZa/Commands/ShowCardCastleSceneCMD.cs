/*
 * Loads the card castle scene additively and, once the load callback fires, builds the card
 * equipment screen from what that scene contains. It switches off every other enabled camera and
 * remembers them, finds each required view, and builds the filter, equipped-card and card
 * collection controllers, registering each in the dependency container. The scene controller is
 * then built from these controllers, the shared filter model, the 3D camera and the list of
 * switched-off cameras. The callback method fills the fields in order: the cameras and category
 * view first, then the filter model, which the controllers share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AppSceneManagement;
using QuadaZa.Collection;
using QuadaZa.Equipped;
using QuadaZa.Filtering;
using QuadaZa.SlotCategories;
using CoRoutine;
using DIFramework;
using Inventory;
using Inventory.BuffCards;
using Player;
using UnityEngine;

namespace QuadaZa.Commands
{
   /**
	* This Command loads the card castle additive scene and sets up everything needed to show the CardEquipmentCanvas
	* for the player to equip their Cards from their InventoryBag.
	* 
	* All other active cameras are disabled while the scene is shown and handed to the CardCastleSceneController.
	**/
   public class ShowCardCastleSceneCMD
   {
      /// <summary>
      /// Camera names are matched exactly: the 3D camera is kept for the scene controller, and the
      /// camera with the other name stays as it is.
      /// </summary>
      private const String CARD_EQUIPMENT_CAMERA_NAME = "CardEquipmentCamera";
      private const String CARD_EQUIPMENT_3D_CAMERA_NAME = "CardEquipmentCamera3D";
      private AppSceneController appSceneController;
      private CatalogModel catalogModel;
      private CoRoutineRunner coRoutineRunner;
      private PlayerModel playerModel;

      private EquippedBuffCardsController equippedCardsController;
      private BuffCardCollectionController buffCardCollectionController;

      private Transform additiveSceneRootTranform;
      private Camera cardEquipment3DCamera;
      /// <summary>
      /// Holds only cameras that were enabled and got switched off here; the scene controller
      /// receives this list, and it is the only record of them.
      /// </summary>
      private List<Camera> disabledCameras;
      private BuffSlotCategoriesView slotCategoriesView;
      private SlotCategoryModel initialSlotCategoryModel;

      /// <summary>
      /// One instance is shared by the filter, collection and scene controllers, so a filter change
      /// made through one can be seen by the others.
      /// </summary>
      private FilterOptionsModel filterOptionsModel;

      /// <summary>
      /// Each of these types must already be registered in the container before this command is
      /// constructed.
      /// </summary>
      public ShowCardCastleSceneCMD()
      {
         appSceneController = AppContext.Instance.DependencyContainer.GetRegisteredInstance<AppSceneController>();
         catalogModel = AppContext.Instance.DependencyContainer.GetRegisteredInstance<CatalogModel>();
         coRoutineRunner = AppContext.Instance.DependencyContainer.GetRegisteredInstance<CoRoutineRunner>();
         playerModel = AppContext.Instance.DependencyContainer.GetRegisteredInstance<PlayerModel>();
      }

      public void Execute()
      {
         // Subscribing before the load starts means the callback cannot be missed if loading
         // finishes quickly.
         appSceneController.AdditiveSceneLoaded += onAdditiveSceneLoaded;
         appSceneController.LoadSceneAdditiveAsync(AppScene.CARD_CASTLE);
      }

      private void onAdditiveSceneLoaded(AdditiveAppSceneRoot additiveAppSceneRoot)
      {
         // The handler removes itself, so the setup runs once, even if other scenes are loaded
         // additively later.
         appSceneController.AdditiveSceneLoaded -= onAdditiveSceneLoaded;

         additiveSceneRootTranform = additiveAppSceneRoot.transform;

         setupCameras();
         
         slotCategoriesView = UnityEngine.Object.FindObjectOfType<BuffSlotCategoriesView>();
         if (slotCategoriesView == null)
         {
            throw new Exception("CardEquipment Additive Scene must have a SlotCategoriesView.");
         }

         // The first category view becomes the initial selection; an empty list throws here.
         initialSlotCategoryModel = slotCategoriesView.SlotCategoryViews[0].SlotCategoryModel;

         filterOptionsModel = new FilterOptionsModel();
         
         // The filter model was created just above because the filter and collection controllers
         // both receive it.
         coRoutineRunner.StartCoroutine(setupFilterCollectionController());
         coRoutineRunner.StartCoroutine(setupEquippedCards());
         coRoutineRunner.StartCoroutine(setupCardsCollection());
         // This step reads equippedCardsController and buffCardCollectionController, which the two
         // setup coroutines assign before their first yield.
         setupCardEquimentController();

         Sounds.SoundController.ActivateSoundGroup(Sounds.SoundGroup.CardCastle);
      }
      
      private void setupCameras()
      {
	      Camera[] allCameras = UnityEngine.Object.FindObjectsOfType<Camera>();
	      disabledCameras = new List<Camera>();
	      for (int i=0; i < allCameras.Length; i++)
	      {
		      // If several cameras share this name, the last one found is kept.
		      if (allCameras[i].name == CARD_EQUIPMENT_3D_CAMERA_NAME)
		      {
			      cardEquipment3DCamera = allCameras[i];
		      }
		      else if (allCameras[i].name != CARD_EQUIPMENT_CAMERA_NAME)
		      {
			      // Cameras that were already disabled are not recorded, so turning the listed
			      // cameras back on leaves them off.
			      if (allCameras[i].enabled)
			      {
				      disabledCameras.Add(allCameras[i]);
				      allCameras[i].enabled = false;
			      }
		      }
	      }
         
	      if (cardEquipment3DCamera == null)
	      {
		      throw new Exception("CardEquipment Additive Scene must have a camera named " +
		                          CARD_EQUIPMENT_CAMERA_NAME + ".");
	      }
      }
      private IEnumerator setupFilterCollectionController()
      {
	      FilterOptionsView[] filterOptionsView = UnityEngine.Object.FindObjectsOfType<FilterOptionsView>();

	      // Exactly one view is required; zero or several views both throw.
	      if (filterOptionsView == null || filterOptionsView.Length != 1)
	      {
		      throw new Exception("CardEquipment Additive Scene is missing FilterCollectionView GameObject.");
	      }
	      
	      FilterOptionsController filterOptionsController = new FilterOptionsController(filterOptionsView[0], filterOptionsModel);
	      DIFramework.AppContext.Instance.DependencyContainer.RegisterInstance<FilterOptionsController>(filterOptionsController);
	      yield return null;
      }
      
      private IEnumerator setupEquippedCards()
      {
         EquippedBuffCardsView[] equippedCardsViews = UnityEngine.Object.FindObjectsOfType<EquippedBuffCardsView>();

         if (equippedCardsViews == null || equippedCardsViews.Length != 1)
         {
            throw new Exception("CardEquipment Additive Scene is missing EquippedCardsView GameObject.");
         }

         // Keys are catalog slot IDs; a duplicate ID makes Add throw.
         Dictionary<string, BuffCardSlotItemModel> allCardSlotIDsToModels = new Dictionary<string, BuffCardSlotItemModel>();
         
         List<ItemModel> allSlotsAsItems = catalogModel.GetAllItemsOfType<BuffCardSlotItemModel>();
         if (allSlotsAsItems != null)
         {
            for (int i = 0; i < allSlotsAsItems.Count; i++)
            {
	            allCardSlotIDsToModels.Add(allSlotsAsItems[i].ID, (BuffCardSlotItemModel)allSlotsAsItems[i]);
            }
         }

         List<ItemModel> allGroupsAsItems = catalogModel.GetAllItemsOfType<BuffCardSlotGroupItemModel>();
         // If the catalog returns null, the array has length 0, so the controller gets an empty
         // array rather than null.
         BuffCardSlotGroupItemModel[] allCardSlotGroupModels = new BuffCardSlotGroupItemModel[allGroupsAsItems != null ? allGroupsAsItems.Count : 0];
         if (allGroupsAsItems != null)
         {
	         for (int i = 0; i < allGroupsAsItems.Count; i++)
	         {
		         allCardSlotGroupModels[i] = (BuffCardSlotGroupItemModel) allGroupsAsItems[i];
	         }
         }

         equippedCardsController =
	         new EquippedBuffCardsController(equippedCardsViews[0], allCardSlotGroupModels, allCardSlotIDsToModels, additiveSceneRootTranform);
         AppContext.Instance.DependencyContainer.RegisterInstance<EquippedBuffCardsController>(equippedCardsController);
         yield return null;
      }

      private IEnumerator setupCardsCollection()
      {
         BuffCardCollectionView[] buffCardCollectionViews = UnityEngine.Object.FindObjectsOfType<BuffCardCollectionView>();
         
         if (buffCardCollectionViews == null || buffCardCollectionViews.Length != 1)
         {
            throw new Exception("CardEquipment Additive Scene must have exactly 1 BuffCardCollectionView GameObject.");
         }

         // Cards come from the player's inventory, not from the catalog, so only owned cards are
         // shown in the collection.
         List<ItemModel> ownedCardsAsItems = playerModel.InventoryModel.GetAllItemsOfType<BuffCardItemModel>();
         Dictionary<string, BuffCardItemModel> cardIDToModel = new Dictionary<string, BuffCardItemModel>();
         if (ownedCardsAsItems != null)
         {
            for (int i = 0; i < ownedCardsAsItems.Count; i++)
            {
               // A card ID that appears twice in the inventory makes Add throw, so each owned card
               // ID must be unique.
               cardIDToModel.Add(ownedCardsAsItems[i].ID, (BuffCardItemModel)ownedCardsAsItems[i]);
            }
         }
         
         buffCardCollectionController = new BuffCardCollectionController(buffCardCollectionViews[0], cardIDToModel, filterOptionsModel);
         AppContext.Instance.DependencyContainer.RegisterInstance<BuffCardCollectionController>(buffCardCollectionController);
         yield return null;
      }

      private void setupCardEquimentController()
      {
         CardCastleSceneView cardCastleSceneView = UnityEngine.Object.FindObjectOfType<CardCastleSceneView>();

         if (cardCastleSceneView == null)
         {
            throw new Exception("CardEquipment Additive Scene must have a CardEquipmentView.");
         }
         
         // The scene controller receives every piece built above, and it is registered so that
         // other code can resolve it from the container.
         AppContext.Instance.DependencyContainer.RegisterInstance<CardCastleSceneController>(new CardCastleSceneController(
	         buffCardCollectionController, equippedCardsController, cardEquipment3DCamera, cardCastleSceneView,
	 additiveSceneRootTranform, slotCategoriesView, initialSlotCategoryModel, filterOptionsModel, disabledCameras));
      }
   }
}
