/*
 * Scene-side MonoBehaviour that holds the inspector references used by the controller and
 * OpenChestCMD. It clones a hidden template ChestInventoryView into the grid for each chest and
 * tracks those clones, so it can switch their buttons on and off together and destroy them with
 * the scene. It also picks the camera start transform and stores it in PreviousCameraStart, which
 * OpenChestCMD returns the camera to after each chest.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using Inventory;
using Inventory.Chests;

namespace ChestInventory
{
	public class ChestInventorySceneView : MonoBehaviour 
	{
		public const int CHESTS_PER_ROW = 5;

		public GridLayoutGroup ChestGroupGridLayout;
		
		public Transform ChestJumpTweenDestination;

		public Camera ChestInventoryCamera;
		
		public ParticleSystem ChestExplosionParticleSystem;

		public Transform[] CameraJumpTweenDestinations;
		public Transform RewardsRevealedDestination;

		public RewardsGridView RewardsGridView;

		public Button CloseSceneButton;
		public Button ClickAnywhereExitButton;
		
		public Transform PreviousCameraStart;
    	[SerializeField]private Transform CameraJumpTweenStart;
		[SerializeField]private Transform CameraJumpTweenStartMultiRow;
		
		private ChestInventoryView chestInventoryViewReference;
		private List<ChestInventoryView> chestInventoryViews = new List<ChestInventoryView>();
 
		void Awake()
		{
			// The child ChestInventoryView serves only as a template. It is deactivated so it
			// never shows or plays its own drop.
			chestInventoryViewReference = GetComponentInChildren<ChestInventoryView>();
			chestInventoryViewReference.gameObject.SetActive(false);

			ChestExplosionParticleSystem.gameObject.SetActive(false);
			ClickAnywhereExitButton.gameObject.SetActive(false);
		}


		public Transform GetCameraJumpStartTrans(int numUniqueChests)
		{
			// For example, 6 unique chests is more than 5, so the multi-row start is picked. The
			// pick is stored because OpenChestCMD.returnCameraToStart reads PreviousCameraStart
			// later.
			PreviousCameraStart = numUniqueChests > CHESTS_PER_ROW ? CameraJumpTweenStartMultiRow : CameraJumpTweenStart;
			return PreviousCameraStart;
		}
		
		public ChestInventoryView AddChestInventoryView(ChestView chestView, ChestItemModel chestItemModel)
		{
			// The template is inactive, so the clone is too. Init therefore sets CurrentChestView
			// before SetActive(true) triggers OnEnable and its delayed drop.
			var chestInventoryView = Object.Instantiate<ChestInventoryView>(chestInventoryViewReference);
			chestInventoryView.Init(chestView, chestItemModel.ID, chestItemModel.Name, chestItemModel.StackedCount);
			chestInventoryView.gameObject.SetActive(true);
			
			// worldPositionStays false lets the grid layout place the clone rather than keeping
			// the template's world position.
			chestInventoryView.transform.SetParent(ChestGroupGridLayout.transform, false);

			chestInventoryViews.Add(chestInventoryView);
			return chestInventoryView;
		}
		
		public void SetAllButtonsInteractable(bool interactable)
		{
			for(var i = 0; i < chestInventoryViews.Count; i++)
			{
				// Views retired with SetInteractable(false) are skipped, so unlocking the buttons
				// never re-enables a used-up chest.
				if(chestInventoryViews[i].IsActive)
				{
					chestInventoryViews[i].Button.interactable = interactable;
				}				
			}
		}
		
		void OnDestroy()
		{
			for(var i = 0; i < chestInventoryViews.Count; i++)
			{
				// Clones are parented under the grid, but each one is destroyed explicitly here
				// and the list cleared.
				Object.Destroy(chestInventoryViews[i].gameObject);
			}
			chestInventoryViews.Clear();
		}
	}
}
