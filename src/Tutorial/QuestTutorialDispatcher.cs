/*
 * Turns quest events from every zone into tutorial dispatches. Quest level changes are observed
 * through zone models, while completions and unlocks are observed through zone controllers. The
 * constructor subscribes to zones that appear later and also to the ones already active. Each
 * handler filters this dispatcher's action models by event type, zone ID in Param1 and zone-based
 * quest node index in Param2 before raising them. Models whose step is already recorded complete
 * are skipped, so a matching step keeps firing until TutorialController records it.
 */
using DIFramework;
using UnityEngine;
using UI.Quests;
using System;
using World.Zones.Quests;
using World.Zones.Guildians;
using World.Zones;
using World;

namespace Tutorial
{
	public class QuestTutorialDispatcher : TutorialDispatcherBase
	{
    //RULES:
    // Param1 = zoneID [string]
    // Param2 = questNodeID [int]
    // Param3 = newLevel [double]

    public override string DataResourceSubFolder => "Quests/";

		public QuestTutorialDispatcher()
		{
			// Both the world model and the world controller are resolved here at once, so they
			// must be registered in the container before this dispatcher is constructed.
			WorldModel worldModel = AppContext.Container.GetRegisteredInstance<WorldModel>();
			worldModel.ZoneModelAdded += ListenToQuestLevelChanged;
			// ZoneModelAdded only reports zones added from now on, so zones that are already
			// active are hooked here by hand.
			for(int i = 0; i < worldModel.ActiveZoneModels.Count; i++)
			{
				ListenToQuestLevelChanged(worldModel.ActiveZoneModels[i]);
			}

			WorldController worldController = AppContext.Container.GetRegisteredInstance<WorldController>();
        worldController.ZoneActivated += ListenToQuestCompleted;
        worldController.ZoneActivated += ListenToQuestUnlocking;
        // ZoneActivated likewise covers only later activations, so the controllers that are
        // already active get both subscriptions here.
        for (int i = 0; i < worldController.ActiveZoneControllers.Count; i++)
        {
            ListenToQuestCompleted(worldController.ActiveZoneControllers[i]);
            ListenToQuestUnlocking(worldController.ActiveZoneControllers[i]);
        }
		}

    /// <summary>
    /// Hooks LevelChanged on every available quest of every quest node in the zone; a node with no
    /// available quests gets no handler.
    /// </summary>
    private void ListenToQuestLevelChanged(ZoneModel zoneModel)
    {
        for (int i = 0; i < zoneModel.AllQuestNodeModelsInZone.Count; i++)
        {
            for (int j = 0; j < zoneModel.AllQuestNodeModelsInZone[i].AvailableQuestModels.Length; j++)
            {
                // Copies of the loop counters are captured because a C# for-loop variable is
                // shared by all iterations, and capturing i or j directly would make every handler
                // read the final values.
                int questIndex = i;
                int availableQuestIndex = j;
                zoneModel.AllQuestNodeModelsInZone[i].AvailableQuestModels[j].LevelChanged += (newLevel) =>
                {
                    // The event argument is ignored; the quest's current Level is read back from
                    // the model when the event is raised.
                    OnQuestLevelChanged(zoneModel.ID, zoneModel.AllQuestNodeModelsInZone[questIndex].ZoneBasedIndex, zoneModel.AllQuestNodeModelsInZone[questIndex].AvailableQuestModels[availableQuestIndex].Level);
                };
            }
        }
    }

    /// <summary>
    /// Param3 works as a threshold. For example, a model with Param2 = 4 and Param3 = 3 fires when
    /// quest node 4 of its zone reaches level 3, and again on any later change at level 3 or above
    /// while its step is still incomplete.
    /// </summary>
    private void OnQuestLevelChanged(string zoneID, int zoneBasedIndex, int newLevel)
    {
      if (hasListeners())
      {
        for (int i = 0; i < TutorialActionModels.Count; i++)
        {
          if (!playerTutorialProgressData.IsStepComplete(TutorialActionModels[i].TutorialStep) &&
          TutorialActionModels[i].TutorialActionType == TutorialActionType.QuestLevelChanged &&
          TutorialActionModels[i].Param1 == zoneID &&
          TutorialActionModels[i].Param2 == zoneBasedIndex &&
          TutorialActionModels[i].Param3 <= newLevel)
          {
            dispatchTutorialBlock(TutorialActionModels[i]);
          }
        }
      }
    }

    private void ListenToQuestCompleted(ZoneController zoneController)
    {
        for (int i = 0; i < zoneController.AllQuestNodeControllersInZone.Count; i++)
        {
            // The index is copied for the same closure reason as in ListenToQuestLevelChanged.
            int controllerIndex = i;
            zoneController.AllQuestNodeControllersInZone[controllerIndex].QuestCompleted += (QuestNodeController qnc, GuildianZoneController[] guildians, int xpEarned, bool isFirstCompletion) =>
            {
                // The handler arguments are not used; only the zone ID and the node's zone-based
                // index reach the filter.
                OnQuestCompleted(zoneController.ID, zoneController.AllQuestNodeControllersInZone[controllerIndex].QuestNodeModel.ZoneBasedIndex);
            };
        }
    }

    /// <summary>
    /// Uses the same filter as level changes but with no threshold, so Param3 plays no part.
    /// </summary>
    private void OnQuestCompleted(string zoneID, int zoneBasedIndex)
    {
      if (hasListeners())
      {
        for (int i = 0; i < TutorialActionModels.Count; i++)
        {
          if (!playerTutorialProgressData.IsStepComplete(TutorialActionModels[i].TutorialStep) &&
            TutorialActionModels[i].TutorialActionType == TutorialActionType.QuestCompleted &&
            TutorialActionModels[i].Param1 == zoneID &&
            TutorialActionModels[i].Param2 == zoneBasedIndex)
          {
            dispatchTutorialBlock(TutorialActionModels[i]);
          }
        }
      }
    }

    private void ListenToQuestUnlocking(ZoneController zoneController)
    {
        for (int i = 0; i < zoneController.AllQuestNodeControllersInZone.Count; i++)
        {
            int controllerIndex = i;
            // The unlock event comes from the node's model, even though the list of nodes is taken
            // from the zone controller.
            zoneController.AllQuestNodeControllersInZone[controllerIndex].QuestNodeModel.QuestNodeUnlocked += () =>
            {
                OnQuestUnlocked(zoneController.ID, zoneController.AllQuestNodeControllersInZone[controllerIndex].QuestNodeModel.ZoneBasedIndex);
            };
        }
    }

    private void OnQuestUnlocked(string zoneID, int zoneBasedIndex)
    {
      if (hasListeners())
      {
        for (int i = 0; i < TutorialActionModels.Count; i++)
        {
          if (!playerTutorialProgressData.IsStepComplete(TutorialActionModels[i].TutorialStep) &&
            TutorialActionModels[i].TutorialActionType == TutorialActionType.QuestUnlocked &&
            TutorialActionModels[i].Param1 == zoneID &&
            TutorialActionModels[i].Param2 == zoneBasedIndex)
          {
            dispatchTutorialBlock(TutorialActionModels[i]);
          }
        }
      }
    }
  }
}
