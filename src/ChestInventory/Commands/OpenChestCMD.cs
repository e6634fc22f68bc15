/*
 * Runs the whole open sequence for one chest. Execute sends the unlock request to InventoryService
 * and, at the same time, jumps the camera to a random destination while the chest hops to
 * ChestJumpTweenDestination. When the camera arrives, a coroutine shakes the chest and polls two
 * fields set by the service callbacks: chestRewardItemModels on success and chestNotOwned on a
 * ContainerNotOwned failure. On success the rewards are credited, ShowAndClaimRewardsCMD reveals
 * them, and after the claim the camera returns. On not-owned the item is removed and the camera
 * returns at once. Other failures resend the request with a growing delay. Each path ends in
 * onCamReturnTweenCompleted, which restores the chest transform and calls onCompleteHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Inventory;
using Inventory.Bundle;
using Inventory.Chests;
using Inventory.Commands;
using Net.Services.Inventory;
using DG.Tweening;
using Sounds;
using CoRoutine;
using DIFramework;
using Player;
using SaveGame;
using UnityEngine;

namespace ChestInventory.Commands
{
    public class OpenChestCMD
    {
		/// <summary>
		/// Used to build a look-at point far along a transform's forward vector, so the camera ends
		/// up facing that direction.
		/// </summary>
		private const float FWD_VECT_EXTENSION = 9999f;

		private const float REWARD_REVEAL_CAM_TWEEN_TIME_SEC = 0.6f;
		private const float REWARD_REVEAL_DONE_CAM_TWEEN_TIME_SEC = 0.3f;

		private const float CHEST_SHAKE_DELAY_SEC = 0.1f;
		private const float CHEST_SHAKE_TIME_MIN_SEC = 0.5f;

		private const float JUMP_CHEST_TWEEN_TIME_SEC = 0.3f;
		private const float JUMP_CHEST_HEIGHT = 5f;

		private const float JUMP_CAM_TWEEN_TIME_SEC = 0.5f;

		private const float JUMP_CHEST_Y_ROTATION_ABS = 10f;

		private const float FAILED_UNLOCK_RESEND_DELAY_SEC = 1f;

		private ChestItemModel chestItemModel;
		private ChestInventoryView chestInventoryView;
		private ChestInventorySceneView chestInventorySceneView;

		/// <summary>
		/// Called once the camera is back at its start; the scene controller uses it to unlock
		/// buttons and decide the view's fate.
		/// </summary>
		private Action<ChestItemModel, ChestInventoryView> onCompleteHandler;

		private InventoryService inventoryService;
		private PlayerModel playerModel;
		private CoRoutineRunner coRoutineRunner;
		private SaveGameController saveGameController;

		/// <summary>
		/// Stays null until a successful open response arrives; shakeChestAfterDelay polls it to
		/// know when to reveal.
		/// </summary>
		private List<ItemModel> chestRewardItemModels;
		private int totalGemsCurrency;
		private double totalXpBoostAmount;
		private double totalGoldCurrency;

		private ChestView chestView;
		private Vector3 chestOriginalPosition;
		private Quaternion chestOriginalRotation;

		private Tweener cameraRewardRevealMoveTween;
		private Tweener cameraRewardRevealLookAtTween;

		/// <summary>
		/// Starts at 0 and grows by one second per failed attempt.
		/// </summary>
		private float failedChestUnlockResendDelaySec;
		private bool chestNotOwned;

		public OpenChestCMD(ChestItemModel chestItemModel, ChestInventoryView chestInventoryView, ChestInventorySceneView chestInventorySceneView, Action<ChestItemModel, ChestInventoryView> onCompleteHandler)
		{
			this.chestItemModel = chestItemModel;
			this.chestInventoryView = chestInventoryView;
			this.chestInventorySceneView = chestInventorySceneView;
			this.onCompleteHandler = onCompleteHandler;

			inventoryService = AppContext.Instance.DependencyContainer.GetRegisteredInstance<InventoryService>();
			playerModel = AppContext.Instance.DependencyContainer.GetRegisteredInstance<PlayerModel>();
			coRoutineRunner = AppContext.Instance.DependencyContainer.GetRegisteredInstance<CoRoutineRunner>();
			saveGameController = AppContext.Container.GetRegisteredInstance<SaveGameController>();
		}

		public void Execute()
        {
			chestView = chestInventoryView.CurrentChestView;
			// World position and rotation are saved before any tween, so onCamReturnTweenCompleted
			// can put the chest back for the next open.
			chestOriginalPosition = chestView.transform.position;
			chestOriginalRotation = chestView.transform.rotation;

			// The handlers are attached before the request is sent, so a response raised during
			// UnlockContainer is still caught.
			inventoryService.ContainerOpened += onChestContainerOpened;
			inventoryService.ContainerOpenFailed += onChestOpenFailed;
			inventoryService.UnlockContainer(chestItemModel.ID);

			// Picks uniformly among CameraJumpTweenDestinations; the array must be non-empty.
			var jumpDestIdx = UnityEngine.Random.Range(0, chestInventorySceneView.CameraJumpTweenDestinations.Length);
			var camJumpTweenDestination = chestInventorySceneView.CameraJumpTweenDestinations[jumpDestIdx];
			var camJumpTween = chestInventorySceneView.ChestInventoryCamera.transform.DOMove(camJumpTweenDestination.position, JUMP_CAM_TWEEN_TIME_SEC);
			camJumpTween.SetEase(Ease.InQuad);
			camJumpTween.OnComplete(onCamJumpTweenCompleted);

			// the fwdVector extension doesn't actually have to be 9999yd, just needs to be pretty far.
			var camJumpLookAtTween = chestInventorySceneView.ChestInventoryCamera.transform.DOLookAt(camJumpTweenDestination.position + camJumpTweenDestination.forward * FWD_VECT_EXTENSION, JUMP_CAM_TWEEN_TIME_SEC);
			camJumpLookAtTween.SetEase(Ease.InQuad);

			// Adds a random yaw between -10 and 10 degrees while the chest makes a single
			// 5-unit-high hop lasting 0.3 s.
			var jumpChestYRotation = UnityEngine.Random.Range(-JUMP_CHEST_Y_ROTATION_ABS, JUMP_CHEST_Y_ROTATION_ABS);
			
			var chestJumpRotateEulerAng = chestView.transform.rotation.eulerAngles;
			var chestJumpRotateDest = chestJumpRotateEulerAng + new Vector3(0, jumpChestYRotation, 0);
			chestView.transform.DORotate(chestJumpRotateDest, JUMP_CHEST_TWEEN_TIME_SEC);

			var chestJumpTween = chestView.transform.DOJump(chestInventorySceneView.ChestJumpTweenDestination.position, JUMP_CHEST_HEIGHT, 1, JUMP_CHEST_TWEEN_TIME_SEC);
			chestJumpTween.SetEase(Ease.Linear);

			SoundController.PlaySoundClip("Chest Jump Start");
        }
		
		private void onChestOpenFailed(InventoryServiceError inventoryServiceError)
		{
			// Only ContainerNotOwned stops the sequence: handlers are detached, the chest item is
			// removed, and its mesh is hidden. Setting chestNotOwned lets the shake coroutine end,
			// and the camera returns without a reveal.
			if (inventoryServiceError == InventoryServiceError.ContainerNotOwned)
			{
				inventoryService.ContainerOpened -= onChestContainerOpened;
				inventoryService.ContainerOpenFailed -= onChestOpenFailed;
				
				chestNotOwned = true;
				playerModel.InventoryModel.RemoveItem(chestItemModel);
				chestView.gameObject.SetActive(false);

				returnCameraToStart();
			}
			else
			{
				coRoutineRunner.StartCoroutine(resendUnlockRequestAfterDelay());	
			}
		}

		private IEnumerator resendUnlockRequestAfterDelay()
		{
			// The delay grows with each failure: the first resend waits 1 s, the second 2 s, the
			// third 3 s, and so on, with no cap on attempts.
			failedChestUnlockResendDelaySec++;
			
			Debug.LogWarning("Failed to unlock container.  Resending request in " + failedChestUnlockResendDelaySec + " sec.");
			yield return new WaitForSeconds(failedChestUnlockResendDelaySec);
			
			inventoryService.UnlockContainer(chestItemModel.ID);
		}
        
		private void onChestContainerOpened(List<ItemModel> rewardItemModels, int gemsCurrency, int xpBoostAmount, int goldCurrency)
		{
			// Handlers are detached first, so a later response from the service does not run this
			// sequence again.
			inventoryService.ContainerOpened -= onChestContainerOpened;
			inventoryService.ContainerOpenFailed -= onChestOpenFailed;
				
			(new UpdateItemsFromCatalogCMD(rewardItemModels)).Execute();

			totalGemsCurrency = gemsCurrency;
			totalXpBoostAmount = xpBoostAmount;
			totalGoldCurrency = goldCurrency;
						
			var nonBundleItemModels = new List<ItemModel>();

			for (var i = 0; i < rewardItemModels.Count; i++)
			{
				// Bundles give no item entries; their gem, XP and gold amounts are folded into the
				// totals instead.
				if (rewardItemModels[i].ItemType == ItemType.Bundle)
				{
					var bundleItemModel = rewardItemModels[i] as BundleItemModel;
					totalGemsCurrency += bundleItemModel.GemAmount;
					totalXpBoostAmount += bundleItemModel.XpBoostAmount;
					totalGoldCurrency += bundleItemModel.GoldAmount;
				}
				else
				{
					// Each non-bundle stack is expanded into one clone per unit, so a stack of 3
					// becomes three list entries for the reveal.
					for (var j = 0; j < rewardItemModels[i].StackedCount; j++)
					{
						nonBundleItemModels.Add(rewardItemModels[i].Clone());
					}
				}
			}

			// Modify totalXpBoostAmount depending on chest's multiplier and player level
			var addToTotalXpBoostAmount = totalXpBoostAmount * (1f + chestItemModel.XPPerLevelMultiplier * playerModel.PlayerLevelModel.Level);
			totalXpBoostAmount = System.Math.Ceiling(addToTotalXpBoostAmount);

			// Modify totalGoldCurrency depending on chest's multiplier and player level
			var addToTotalGoldAmount = totalGoldCurrency * (1f + chestItemModel.GoldPerLevelMultiplier * playerModel.PlayerLevelModel.Level);
			// Gold follows the same rule; for example, 20 × (1 + 0.1 × 4) = 28.
			totalGoldCurrency = System.Math.Ceiling(addToTotalGoldAmount);
						
			// The ItemModel list should only consist of non-gems, non-xp-boosts, and non-packs
			playerModel.InventoryModel.GemsCurrencyAmount += totalGemsCurrency;
			playerModel.PlayerLevelModel.AddExperience(totalXpBoostAmount);
			playerModel.InventoryModel.GoldCurrencyAmount += totalGoldCurrency;

			// Assigned after the totals and credits are applied. Being non-null is what releases
			// the shake loop into revealRewards.
			chestRewardItemModels = nonBundleItemModels;

			// The game is saved only when gold or XP is positive; a gems-only result does not
			// trigger a save here.
			if (totalGoldCurrency > 0 || totalXpBoostAmount > 0)
			{
				saveGameController.SaveGame();
			}
		}
        
		private void onCamJumpTweenCompleted()
		{
			coRoutineRunner.StartCoroutine(shakeChestAfterDelay());
		}
		
		private IEnumerator shakeChestAfterDelay()
		{
			yield return new WaitForSeconds(CHEST_SHAKE_DELAY_SEC);
			
			// The 99 s duration just keeps the shake going; it is killed explicitly once the
			// result is known.
			var chestShakeTween = chestView.transform.DOShakeRotation(99f, 5f, 90, 90f);
			chestShakeTween.SetEase(Ease.Linear);
			
			SoundController.PlaySoundClip("Treasure Chest Rumble");

			// Shakes for at least 0.5 s, then checks every 0.5 s until either a reward list or a
			// not-owned failure is recorded.
			yield return new WaitForSeconds(CHEST_SHAKE_TIME_MIN_SEC);
			while (chestRewardItemModels == null && !chestNotOwned)
			{
				yield return new WaitForSeconds(CHEST_SHAKE_TIME_MIN_SEC);
			}
						
			chestShakeTween.Kill();
			if (chestNotOwned)
			{
				// In the not-owned case, onChestOpenFailed has already started the camera return,
				// so only the rotation is reset here.
				chestView.transform.rotation = chestOriginalRotation;
				yield break;
			}
			
			coRoutineRunner.StartCoroutine(revealRewards());
		}
		
		private IEnumerator revealRewards()
		{
			// The chest is removed from the inventory only on this success path. The scene
			// controller later reads its StackedCount to decide whether the view stays.
			playerModel.InventoryModel.RemoveItem(chestItemModel);
			
			SoundController.PlaySoundClip("Coin Splat");
			SoundController.PlayLoopingSound("Coin Glitter Loop");
			
			(new ShowAndClaimRewardsCMD(chestRewardItemModels, totalGemsCurrency, totalXpBoostAmount, totalGoldCurrency, chestInventorySceneView, onRewardsClaimed)).Execute();

			// Waits one frame after starting the rewards command before showing the explosion,
			// hiding the chest and moving the camera to the reveal point.
			yield return null;

			chestInventorySceneView.ChestExplosionParticleSystem.gameObject.SetActive(true);
			chestView.gameObject.SetActive(false);
			
			var revealDest = chestInventorySceneView.RewardsRevealedDestination;
			cameraRewardRevealMoveTween = chestInventorySceneView.ChestInventoryCamera.transform.DOMove(revealDest.position, REWARD_REVEAL_CAM_TWEEN_TIME_SEC);
            cameraRewardRevealMoveTween.SetEase(Ease.OutBack);
			
			cameraRewardRevealLookAtTween = chestInventorySceneView.ChestInventoryCamera.transform.DOLookAt(revealDest.position + revealDest.forward * FWD_VECT_EXTENSION, REWARD_REVEAL_CAM_TWEEN_TIME_SEC);
			cameraRewardRevealLookAtTween.SetEase(Ease.OutExpo);
		}

        /// <summary>
        /// duplicateGold comes from ShowAndClaimRewardsCMD and is credited to the player's gold.
        /// The reveal tweens are killed so they do not fight the return tween started next.
        /// </summary>
        private void onRewardsClaimed(double duplicateGold)
		{
			SoundController.StopLoopingSound();
			
			cameraRewardRevealMoveTween.Kill();
			cameraRewardRevealLookAtTween.Kill();

			chestInventorySceneView.ChestExplosionParticleSystem.gameObject.SetActive(false);

			playerModel.InventoryModel.GoldCurrencyAmount += duplicateGold;

			returnCameraToStart();
		}
		
		private void returnCameraToStart()
		{
			// This is the start transform that ChestInventorySceneView.GetCameraJumpStartTrans
			// chose for the scene, so the camera goes back to the grid view.
			var cameraStart = chestInventorySceneView.PreviousCameraStart;
			chestInventorySceneView.ChestInventoryCamera.transform.DOMove(cameraStart.position, REWARD_REVEAL_DONE_CAM_TWEEN_TIME_SEC);
			// The completion callback sits only on the look-at tween; both tweens share the 0.3 s
			// duration.
			chestInventorySceneView.ChestInventoryCamera.transform.DOLookAt(cameraStart.position + cameraStart.forward * FWD_VECT_EXTENSION, REWARD_REVEAL_DONE_CAM_TWEEN_TIME_SEC).OnComplete(onCamReturnTweenCompleted);
		}

		private void onCamReturnTweenCompleted()
		{
			// The position and rotation saved in Execute are restored, undoing the jump, yaw and
			// shake before control goes back to the controller.
			chestView.transform.position = chestOriginalPosition;
			chestView.transform.rotation = chestOriginalRotation;
			
            onCompleteHandler(chestItemModel, chestInventoryView);
		}
    }
}
