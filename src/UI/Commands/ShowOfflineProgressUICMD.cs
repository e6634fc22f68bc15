/*
 * Applies progress earned while the player was offline and shows it in a progress view. Execute
 * asks the time service for the server time, and the result handler measures the seconds since the
 * last save. It simulates at most 1000 of those seconds as turns through an
 * OfflineProgressController, moving the bar after each turn. When simulation ends, any remaining
 * time up to one week is estimated from the simulated gains and added in one step while the bar
 * animates to full. The error path, the no-save path, the negative-time path and the completion
 * path each end by calling onCompleteHandler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoRoutine;
using DIFramework;
using Inventory;
using Net.Services.Title;
using OfflineProgress;
using Player;
using UnityEngine;
using Utils;
using World;
using World.Zones;
using World.Zones.Quests;

namespace UI.Commands
{
	public class ShowOfflineProgressUICMD
	{
		private const string PREFAB_NAME = "OfflineProgressUIView";
		private const string TIME_REMAINING_PREFIX = "Time Remaining: ";
		private const string AWAY_TIME_PREFIX = "(You were away for ";
		private const string AWAY_TIME_SUFFIX = ")";
		private const float NUM_TURNS_PER_FRAME_RATIO = .01f; // 1% of turns in a frame.
		private const int MAX_OFFLINE_TURNS_TO_PROCESS = 1000; // The number of turns that will be processed to update models & animate UI.
		private const int MAX_OFFLINE_TURNS_TOTAL = 7 * 24 * 60 * 60; // A total of 1 week's time for max offline progress.
		private const float BAR_COMPLETION_TIME_SEC = 1; // The amount of time it takes for the progress bar to fill to 100%.

		private Action onCompleteHandler;
		private PlayerModel playerModel;
		private WorldModel worldModel;
		private CoRoutineRunner coRoutineRunner;
		private PlayFabTimeService playFabTimeService;
		private OfflineProgressController offlineProgressController;
		private OfflineProgressUIView offlineProgressUIView;
		/// <summary>
		/// Turns actually simulated: the elapsed seconds clamped to MAX_OFFLINE_TURNS_TO_PROCESS.
		/// </summary>
		private int numTurnsToProcess;
		/// <summary>
		/// Away turns not yet accounted for. After simulation this is the part that is estimated
		/// instead of simulated.
		/// </summary>
		private int totalTurnsRemaining;
		/// <summary>
		/// Elapsed seconds clamped to one week; the bar fills against this total.
		/// </summary>
		private int totalTurnsAway;
		/// <summary>
		/// Experience and gold captured before simulation, so the gain per simulated turn can be
		/// derived afterwards.
		/// </summary>
		private double startingExperience;
		private double startingGold;
		/// <summary>
		/// Accumulates frame time for the final bar animation; it starts at zero and is not reset
		/// anywhere in this class.
		/// </summary>
		private float barCompletionTimeElapsed;


		public ShowOfflineProgressUICMD(Action onCompleteHandler)
		{
			this.onCompleteHandler = onCompleteHandler;
			worldModel = AppContext.Container.GetRegisteredInstance<WorldModel>();
			coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();
			playFabTimeService = AppContext.Container.GetRegisteredInstance<PlayFabTimeService>();
			playerModel = AppContext.Container.GetRegisteredInstance<PlayerModel>();
			offlineProgressController = new OfflineProgressController();
		}

		public void Execute()
		{
			// Both handlers are attached before the request is sent, and whichever one runs
			// removes both, so only the first reply is acted on.
			playFabTimeService.TimestampReceived += GetServerDateTimeResult;
			playFabTimeService.TimestampError += GetTimestampError;
			playFabTimeService.GetTimestamp();
		}


		private void GetTimestampError(string errorMessage)
		{
			playFabTimeService.TimestampReceived -= GetServerDateTimeResult;
			playFabTimeService.TimestampError -= GetTimestampError;

			Debug.LogError("ShowOfflineProgressUICMD : GetTimestampError : Playfab Error : " + errorMessage);
			onCompleteHandler();
		}

		public void GetServerDateTimeResult(System.DateTime serverDateTime)
		{
			playFabTimeService.TimestampReceived -= GetServerDateTimeResult;
			playFabTimeService.TimestampError -= GetTimestampError;

			// A default save gives no earlier session to measure from, so offline progress is
			// skipped.
			if (playerModel.LastSaveGameData.IsDefault)
			{
				onCompleteHandler();
				return;
			}
			startingExperience = playerModel.PlayerLevelModel.ExperienceAmount;
			startingGold = playerModel.InventoryModel.GoldCurrencyAmount;
			
			// Server time is turned into seconds since 1970 so the saved Timestamp can be
			// subtracted from it.
			DateTime Jan1st1970 = new DateTime
				(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

			int currentEpochTime = (int)(serverDateTime - Jan1st1970)
				.TotalSeconds;
			
			int timeElapsed = currentEpochTime - playerModel.LastSaveGameData.Timestamp;

			// A save stamped later than the server's current time would give negative turns, so
			// progress is skipped.
			if (timeElapsed < 0)
			{
				Debug.LogWarning("Invalid SaveGameData Timestamp. Ignoring offline progress.");
				onCompleteHandler();
				return;
			}
			
			// Example: 5000 seconds away gives 1000 simulated turns and 5000 total turns; 900000
			// seconds gives 1000 and 604800.
			numTurnsToProcess = timeElapsed > MAX_OFFLINE_TURNS_TO_PROCESS
				? MAX_OFFLINE_TURNS_TO_PROCESS
				: timeElapsed;
			
			totalTurnsAway = timeElapsed > MAX_OFFLINE_TURNS_TOTAL
				? MAX_OFFLINE_TURNS_TOTAL
				: timeElapsed;
			
			// One percent of the turns run per frame, so a full run spans about 100 frames. Below
			// 100 turns the product truncates to 0 and is raised to 1.
			int turnsPerFrame = (int)(numTurnsToProcess * NUM_TURNS_PER_FRAME_RATIO);
			if (turnsPerFrame == 0)
			{
				turnsPerFrame = 1;
			}
			
			OfflineProgressUIView offlineUIViewPrefab = Resources.Load<OfflineProgressUIView>("UIViewPrefabs/OfflineProgressUIView");
			offlineProgressUIView = UnityEngine.Object.Instantiate<OfflineProgressUIView>(offlineUIViewPrefab);
			offlineProgressUIView.AwayTimeText.text = AWAY_TIME_PREFIX + NumberUtils.GetSuffixedStringTime(timeElapsed) + AWAY_TIME_SUFFIX;
			offlineProgressUIView.ProgressFillImage.fillAmount = 0;
			offlineProgressUIView.GoldCurrencyText.text = NumberUtils.GetSuffixedStringFromNumber(playerModel.InventoryModel.GoldCurrencyAmount);
			
			offlineProgressController.OfflineProgressTurnCompleted += onTurnCompleted;
			offlineProgressController.OfflineProgressCompleted += onOfflineProgressCompleted;
			offlineProgressController.TurnsPerFrame = turnsPerFrame;
			// The flag stays set while offline turns are processed, and complete() clears it.
			worldModel.IsApplyingOfflineProgress = true;
			offlineProgressController.Calculate(numTurnsToProcess);
		}

		private void onTurnCompleted(float normalizedProgress, int turnsRemainingToProcess)
		{
			// Turns simulated so far are numTurnsToProcess minus the ones left, and the rest of
			// the away time counts as remaining. Example: 5000 away, 1000 to simulate and 400 left
			// gives 5000 - 600 = 4400.
			totalTurnsRemaining = totalTurnsAway - (numTurnsToProcess - turnsRemainingToProcess);
			updateView();
		}

		private void onOfflineProgressCompleted()
		{
			offlineProgressController.OfflineProgressTurnCompleted -= onTurnCompleted;
			offlineProgressController.OfflineProgressCompleted -= onOfflineProgressCompleted;

			// If the last turn reports zero left, this equals totalTurnsAway minus
			// numTurnsToProcess. It is then positive only when the player was away for more than
			// 1000 seconds.
			if (totalTurnsRemaining > 0)
			{
				// This branch runs only when more than 1000 seconds passed, so exactly 1000 turns
				// were simulated and dividing by the cap gives the gain per turn. Example: 2000 XP
				// gained with 5000 turns remaining adds 10000 XP.
				double experiencePerSecondEstimate = (playerModel.PlayerLevelModel.ExperienceAmount - startingExperience) / MAX_OFFLINE_TURNS_TO_PROCESS;
				double estimatedAdditionalExperienceEarned = experiencePerSecondEstimate * totalTurnsRemaining;
				playerModel.PlayerLevelModel.AddExperience(estimatedAdditionalExperienceEarned);

				double goldPerSecondEstimate = (playerModel.InventoryModel.GoldCurrencyAmount - this.startingGold) / MAX_OFFLINE_TURNS_TO_PROCESS;
				double estimatedAdditionalGoldEarned = goldPerSecondEstimate * totalTurnsRemaining;
				// This local holds gold after simulation but before the estimate, and the
				// animation counts up from this value.
				double startingGold = playerModel.InventoryModel.GoldCurrencyAmount;
				playerModel.InventoryModel.GoldCurrencyAmount += estimatedAdditionalGoldEarned;

				// Boss quests recharge by the unsimulated turns, so this has to run before
				// totalTurnsRemaining is zeroed.
				updateBossNodes();
				totalTurnsRemaining = 0;

				coRoutineRunner.StartCoroutine(completeBarAnimation(startingGold, estimatedAdditionalGoldEarned));
			}
			else
			{
				complete();
			}
		}
		
		/// <summary>
		/// Adds the remaining turns to the recharge of each boss quest currently assigned to a node
		/// in any active zone, skipping nodes that have no quest.
		/// </summary>
		private void updateBossNodes()
		{
			for (int i = 0, iMax = worldModel.ActiveZoneModels.Count; i < iMax; i++)
			{
				for (int j = 0, jMax = worldModel.ActiveZoneModels[i].AllQuestNodeModelsInZone.Count; j < jMax; j++)
				{
					QuestModel questModel = worldModel.ActiveZoneModels[i].AllQuestNodeModelsInZone[j].CurrentQuestModel;
					if (questModel != null && questModel.QuestType == QuestType.Boss)
					{
						questModel.IncrementRechargeTurns(totalTurnsRemaining);
					}
				}
			}
		}

		private IEnumerator completeBarAnimation(double startGold, double additionalGoldEarned)
		{
			// The bar fills from wherever simulation left it up to 1 over BAR_COMPLETION_TIME_SEC,
			// and the gold text counts up by the same ratio.
			float remainingBarFill = 1 - offlineProgressUIView.ProgressFillImage.fillAmount;
			float startingFill = offlineProgressUIView.ProgressFillImage.fillAmount;

			while (barCompletionTimeElapsed < BAR_COMPLETION_TIME_SEC)
			{
				// Yielding before stepping makes each step use that frame's delta, and the ratio
				// is capped at 1 so the final frame lands exactly on full.
				yield return null;

				barCompletionTimeElapsed += Time.deltaTime;

				float fillRatio = barCompletionTimeElapsed > BAR_COMPLETION_TIME_SEC ? 1 : barCompletionTimeElapsed / BAR_COMPLETION_TIME_SEC;
				offlineProgressUIView.GoldCurrencyText.text = NumberUtils.GetSuffixedStringFromNumber(startGold + additionalGoldEarned * fillRatio);
				offlineProgressUIView.ProgressFillImage.fillAmount = startingFill + fillRatio * remainingBarFill;
			}

			complete();
		}

		/// <summary>
		/// Shared ending for the successful paths: it clears the world flag, fades out the view,
		/// then notifies the caller.
		/// </summary>
		private void complete()
		{
			worldModel.IsApplyingOfflineProgress = false;
			offlineProgressUIView.FadeOutAndDestroy();
			onCompleteHandler();
		}

		private void updateView()
		{
			// The bar shows the share of away time already accounted for. Example: 4400 remaining
			// out of 5000 gives 0.12.
			float fillRatio = 1 - (float)totalTurnsRemaining / totalTurnsAway;
			offlineProgressUIView.ProgressFillImage.fillAmount = fillRatio;

			offlineProgressUIView.GoldCurrencyText.text = NumberUtils.GetSuffixedStringFromNumber(playerModel.InventoryModel.GoldCurrencyAmount);
		}
	}
}
