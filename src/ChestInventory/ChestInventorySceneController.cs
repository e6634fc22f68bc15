/*
 * Drives the chest inventory scene. It shows one ChestInventoryView per distinct chest ID the
 * player owns, keeps the count labels in sync when chests are added, and runs OpenChestCMD when a
 * view is clicked. chestIDToInventoryView links item IDs to their views; it is filled only in the
 * spawn callback and emptied when the scene closes. While a chest is opening, the controller locks
 * every chest button and the close button, then unlocks them in onChestOpened. Closing goes
 * through onSceneClosed, which drops the inventory subscription before CloseChestInventorySceneCMD
 * unloads the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DIFramework;
using Inventory;
using Inventory.Chests;
using Inventory.Chests.Commands;
using ChestInventory.Commands;
using AppSceneManagement;
using UI.World;
using Tutorial;
using Player;
using Sounds;
using Utils;

namespace ChestInventory
{
	public class ChestInventorySceneController
	{
		public const string CAMERA_RENDER_LAYER = "ChestInventory";

		public List<Camera> DisabledCameras;	
		public bool ChestsOpened = false;
		
		private ChestInventorySceneView chestInventorySceneView;
		private InventoryModel playerInventoryModel;
		private TutorialProgressData tutorialProgressData;
		
		/// <summary>
		/// Keyed by chest item ID, so a second chest with a known ID updates the existing view's
		/// count instead of spawning another view.
		/// </summary>
		private Dictionary<string, ChestInventoryView> chestIDToInventoryView = new Dictionary<string, ChestInventoryView>();
				
		/// <summary>
		/// Both exit buttons route to onSceneClosed. The ItemAdded subscription made here must be
		/// removed there, or the inventory model would keep calling this controller after the scene
		/// is gone.
		/// </summary>
		public ChestInventorySceneController(ChestInventorySceneView chestInventorySceneView, List<Camera> disabledCameras)
		{
			this.chestInventorySceneView = chestInventorySceneView;
			DisabledCameras = disabledCameras;
			
			playerInventoryModel = AppContext.Instance.DependencyContainer.GetRegisteredInstance<PlayerModel>().InventoryModel;
			tutorialProgressData = AppContext.Instance.DependencyContainer.GetRegisteredInstance<PlayerModel>().TutorialProgressData;
					
			chestInventorySceneView.CloseSceneButton.onClick.AddListener(onSceneClosed);
			chestInventorySceneView.ClickAnywhereExitButton.onClick.AddListener(onSceneClosed);
			
			playerInventoryModel.ItemAdded += onInventoryItemAdded;
			
			checkTutorialConditions();
		}

		private void checkTutorialConditions()
		{
			// This is a null check only, so an empty list returned by the lookup still counts as
			// having chest items.
			var hasChestItems = playerInventoryModel.GetAllItemsOfType<ChestItemModel>() != null;

			// Until the OPEN_CHEST_5 tutorial step is complete, the close button stays hidden
			// whenever chest items are present.
			if (!tutorialProgressData.IsStepComplete(TutorialStep.OPEN_CHEST_5) && hasChestItems)
			{
				chestInventorySceneView.CloseSceneButton.gameObject.SetActive(false);
			}
		}
		
		/// <summary>
		/// Non-chest items are ignored. Any chest arriving hides the click-anywhere exit, because
		/// there is now something to open.
		/// </summary>
		private void onInventoryItemAdded(ItemModel itemModel)
		{
			var chestItemModel = itemModel as ChestItemModel;
			if(chestItemModel == null)
				return;
			
			chestInventorySceneView.ClickAnywhereExitButton.gameObject.SetActive(false);

			if (!chestIDToInventoryView.ContainsKey (chestItemModel.ID))
			{
				(new SpawnChestViewCMD(chestItemModel, false, onChestViewSpawned)).Execute();
			} else
			{
				// The ID is already shown, so only the label changes, for example from "0" to "1"
				// when a used-up chest is granted again.
				var chestInventoryView = chestIDToInventoryView[chestItemModel.ID];
				chestInventoryView.CountText.text = chestItemModel.StackedCount.ToString();
			
				// onChestOpened deactivates a view and unsubscribes its click when the stack
				// reaches zero. Both steps are undone here, and SetInteractable(true) also replays
				// the drop animation.
				if (!chestInventoryView.IsActive)
				{
					chestInventoryView.SetInteractable(true);
					chestInventoryView.ChestInventoryViewClicked += onChestInventoryViewClicked;
				}
			}
		}
		
		private void onSceneClosed()
		{
			playerInventoryModel.ItemAdded -= onInventoryItemAdded;
			
			// Clearing the map here matters because ItemAdded was detached just before, so no
			// later callback can spawn into it.
			chestIDToInventoryView.Clear();
			chestInventorySceneView.CloseSceneButton.onClick.RemoveAllListeners();
			
			(new CloseChestInventorySceneCMD()).Execute();
		}

		private void setInitialCameraTransform(int numUniqueChests)
		{
			var cameraStart = chestInventorySceneView.GetCameraJumpStartTrans(numUniqueChests);
			chestInventorySceneView.ChestInventoryCamera.transform.position = cameraStart.position;
			chestInventorySceneView.ChestInventoryCamera.transform.forward = cameraStart.forward;
		}
		
		public void ShowPlayerOwnedChestsByRarityType()
		{
			// Instantiate and position packs for view
			var uniqueChestCount = 0;
			// IDs already in the map are skipped, so calling this again spawns only new chests.
			var chestItemModels = playerInventoryModel.GetAllItemsOfTypeSortByRarity<ChestItemModel>();
			if (chestItemModels != null && chestItemModels.Count > 0)
			{
				for (var i = 0; i < chestItemModels.Count; i++)
				{
					if (!chestIDToInventoryView.ContainsKey (chestItemModels[i].ID))
					{
						uniqueChestCount++;
						(new SpawnChestViewCMD ((ChestItemModel) chestItemModels[i], false, onChestViewSpawned)).Execute ();
					}
				}
			}
			else
			{
				// With no chests to show, the click-anywhere exit is the way out of the scene.
				chestInventorySceneView.ClickAnywhereExitButton.gameObject.SetActive(true);
			}

			// The count chooses the camera start: more than ChestInventorySceneView.CHESTS_PER_ROW
			// (5) picks the multi-row start, and 0 or an empty inventory picks the single-row one.
			setInitialCameraTransform(uniqueChestCount);
		}
		
		private void onChestViewSpawned(ChestView chestView, ChestItemModel chestItemModel)
		{
			// Moves the whole chest hierarchy onto the layer named by CAMERA_RENDER_LAYER.
			chestView.gameObject.SetLayerRecursively(LayerMask.NameToLayer(CAMERA_RENDER_LAYER));

			var chestInventoryView = chestInventorySceneView.AddChestInventoryView(chestView, chestItemModel);
			chestInventoryView.DropCompleted += onDropCompleted;
			chestInventoryView.ChestInventoryViewClicked += onChestInventoryViewClicked;

			chestView.gameObject.SetActive(false);	// chestView is turned on when the inventoryView is dropped.
			
			// The ID is added only here, after the view exists; Add throws if the same ID arrives
			// twice.
			chestIDToInventoryView.Add(chestItemModel.ID, chestInventoryView);
		}
		
		private void onDropCompleted(ChestInventoryView obj)
		{
			SoundController.PlaySoundClip("Chest Drop");
		}
		
		private void onChestInventoryViewClicked(ChestInventoryView chestInventoryView)
		{
			// remove from inventory and get crate
			var chestItemModel = playerInventoryModel.GetItemByID(chestInventoryView.ID);
         	// Shows the count one lower straight away, so a stack of 3 reads "2" while the open
         	// sequence runs.
         	chestInventoryView.CountText.text = (chestItemModel.StackedCount - 1).ToString(); 
				
			// Locks all active chest buttons and hides the close button, so only one OpenChestCMD
			// runs at a time; onChestOpened unlocks them again.
			chestInventorySceneView.SetAllButtonsInteractable(false);
			ChestsOpened = true;

			chestInventorySceneView.CloseSceneButton.gameObject.SetActive(false);
			(new OpenChestCMD(chestItemModel as ChestItemModel, chestInventoryView, chestInventorySceneView, onChestOpened)).Execute();
		}
		
		private void onChestOpened(ChestItemModel openedChestItemModel, ChestInventoryView openedChestInventoryView)
		{
			chestInventorySceneView.SetAllButtonsInteractable(true);
			chestInventorySceneView.CloseSceneButton.gameObject.SetActive(true);

			// The count is read after OpenChestCMD has finished. Zero retires the view; any other
			// value drops the next chest into place.
			if (openedChestItemModel.StackedCount == 0)
			{
				openedChestInventoryView.SetInteractable(false);
				openedChestInventoryView.ChestInventoryViewClicked -= onChestInventoryViewClicked;
			}
			else
			{
				openedChestInventoryView.PlayDropAnimation();
			}
			
			// When no chest items remain, or the lookup returns null, the click-anywhere exit
			// comes back.
			var chestItemModels = playerInventoryModel.GetAllItemsOfType<ChestItemModel>();
			if (chestItemModels == null || chestItemModels.Count == 0)
			{
				chestInventorySceneView.ClickAnywhereExitButton.gameObject.SetActive(true);
			}

			chestInventorySceneView.CloseSceneButton.gameObject.SetActive(true);
		}
		
	}
}
