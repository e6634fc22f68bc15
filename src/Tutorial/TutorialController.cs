/*
 * Collects the action models of every registered dispatcher and completes tutorial steps when the
 * dispatchers raise them. Call order matters: register all dispatchers first, then call Start, and
 * only after that are raised models accepted. A model is accepted only when its prerequisite step
 * is complete. Accepting it runs its flowchart block, sends analytics, sets up indicator views,
 * records the step in the player's progress mask and saves if the model is a critical point. The
 * controller also grants currency and item rewards requested by the tutorial view, saving once an
 * item grant is confirmed.
 */
using Fungus;
using UnityEngine;
using DIFramework;
using Player;
using Inventory;
using System.Collections.Generic;
using GuildQuestAnalytics;
using Tutorial.Commands;
using SaveGame;
using Net.Services.Inventory;

namespace Tutorial
{
	public class TutorialController
	{
    public const string TUTORIAL_DATA_FOLDER_LOCATION = "Tutorials/";

    /// <summary>
    /// Keyed by the step enum cast to int, so each step can be registered only once across all
    /// dispatchers.
    /// </summary>
    private Dictionary<int, TutorialActionModel> stepIDToTutorialActionModel = new Dictionary<int, TutorialActionModel>();

    private int numCompletedSteps;
    private TutorialView tutorialView;
    private TutorialActionModel rewindPoint;
    private PlayerModel playerModel;
    private InventoryService inventoryService;
    private CatalogModel catalogModel;
    private SaveGameController saveGameController;
    private AnalyticsController analyticsController;
    private int[] stepIDsInOrder;
    private int currentStepIndex;
    private bool started = false;

    /// <summary>
    /// The same list is passed to every SetupTutorialPrereqViewsSCMD call.
    /// </summary>
    private List<GameObject> currentStepIndicatorViews = new List<GameObject>();

    /// <summary>
    /// Compares the steps accepted since Start with the number of registered steps.
    /// </summary>
    public bool AllStepsCompleted => numCompletedSteps == stepIDToTutorialActionModel.Keys.Count;
    
    public TutorialController(TutorialView tutorialView, TutorialActionModel rewindPoint)
    {
      this.tutorialView = tutorialView;
      this.tutorialView.GrantPlayerRewardCurrency += OnGrantPlayerRewardCurrency;
      this.tutorialView.GrantPlayerRewardItem += OnGrantCompletionReward;
      this.rewindPoint = rewindPoint;
      playerModel = DIFramework.AppContext.Container.GetRegisteredInstance<PlayerModel>();
      inventoryService = DIFramework.AppContext.Container.GetRegisteredInstance<InventoryService>();
      saveGameController = DIFramework.AppContext.Container.GetRegisteredInstance<SaveGameController>();
      catalogModel = DIFramework.AppContext.Container.GetRegisteredInstance<CatalogModel>();
      analyticsController = DIFramework.AppContext.Container.GetRegisteredInstance<AnalyticsController>();
    }

		public void RegisterTutorialActionController(TutorialDispatcherBase tutorialDispatcherBase)
		{
      // The subscription is made before the models are added. If a duplicate throws partway, the
      // models before it in the same list stay registered.
      tutorialDispatcherBase.ShowTutorialBlock += OnTutorialActionUpdated;
      registerTutorialActionModels(tutorialDispatcherBase.TutorialActionModels);
    }

    private void registerTutorialActionModels(List<TutorialActionModel> tutorialActionModels)
    {
      for (int i = 0; i < tutorialActionModels.Count; i++)
      {
        TutorialActionModel tutorialActionModel = tutorialActionModels[i];
        if (stepIDToTutorialActionModel.ContainsKey((int)tutorialActionModel.TutorialStep))
        {
          throw new System.Exception("Tutorial Action Model with StepID: " + tutorialActionModel.TutorialStep + " has already been registered.");
        }
        stepIDToTutorialActionModel.Add((int)tutorialActionModel.TutorialStep, tutorialActionModel);
      }
    }

    public void Start()
    {
      started = true;

      stepIDsInOrder = new int[stepIDToTutorialActionModel.Keys.Count];
      stepIDToTutorialActionModel.Keys.CopyTo(stepIDsInOrder, 0);
      System.Array.Sort(stepIDsInOrder);
      numCompletedSteps = 0;
      currentStepIndex = 0;

      // A rewind point applies only when the player already has some recorded progress. In that
      // case its step is marked complete and its indicator views are set up again.
      if (rewindPoint != null && playerModel.TutorialProgressData.ProgressMask != 0 && !AllStepsCompleted)
      {
        playerModel.TutorialProgressData.CompleteStep(rewindPoint.TutorialStep);

        SetupTutorialPrereqViewsSCMD.Execute(rewindPoint, currentStepIndicatorViews);
      }
    }

		private void OnTutorialActionUpdated(TutorialActionModel tutorialActionModel)
    {
      if(!started)
      {
        throw new System.Exception("Must call TutorialActionController.Start before tutorial actions dispatch completion. (Call Start() immediately after registering all dispatchers)");
      }

      // A model whose prerequisite is incomplete is dropped without being recorded, so its
      // dispatcher can raise it again on a later event.
      if(tutorialActionModel.RequiredPreviousTutorialStep == TutorialStep.DEFAULT || playerModel.TutorialProgressData.IsStepComplete(tutorialActionModel.RequiredPreviousTutorialStep))
      {
        if(!string.IsNullOrEmpty(tutorialActionModel.BlockToCall))
        {
          // An empty BlockToCall still completes the step, without running any Fungus block.
          tutorialView.flowchart.ExecuteBlock(tutorialActionModel.BlockToCall);
        }

        SendTutorialAnalytics(tutorialActionModel.TutorialStep);

        SetupTutorialPrereqViewsSCMD.Execute(tutorialActionModel, currentStepIndicatorViews);
        // The step is recorded only after the block has started and the indicators are set up;
        // CompleteStep also raises the progress data's CompletedStep event.
        playerModel.TutorialProgressData.CompleteStep(tutorialActionModel.TutorialStep);
        numCompletedSteps++;
        currentStepIndex++;

        if (tutorialActionModel.IsCritcalPoint)
        {
          saveGameController.SaveGame();
        }
      }
    }

    private void SendTutorialAnalytics(TutorialStep step)
    {
      AnalyticEvent tutorialAnalyticEvent = new AnalyticEvent("TutorialStepComplete");
      tutorialAnalyticEvent.AddInformation("Step", (int)step);
      analyticsController.SendMessage(tutorialAnalyticEvent);
    }

    private void OnGrantPlayerRewardCurrency(int currencyAmount)
    {
      // Currency is added straight to the inventory model, with no service call and no save.
      playerModel.InventoryModel.GoldCurrencyAmount += currencyAmount;
    }

    private void OnGrantCompletionReward(string rewardID)
    {
      // Only the most recent reward ID is kept, and each request adds another ItemGranted
      // subscription.
      currentRewardID = rewardID;
      inventoryService.ItemGranted += OnItemGranted;
      inventoryService.GrantItem(rewardID);
		}

		private void OnItemGranted(string itemId, string itemInstanceID)
		{
      // Grants of other items are ignored and leave the subscription in place. The matching grant
      // unsubscribes, adds a clone of the catalog item to the inventory and saves.
      if (currentRewardID == itemId)
      {
        inventoryService.ItemGranted -= OnItemGranted;
        playerModel.InventoryModel.AddItem(catalogModel.GetItemByID(currentRewardID).Clone(), true);

        saveGameController.SaveGame();
      }
    }

    private string currentRewardID;
	}
}
