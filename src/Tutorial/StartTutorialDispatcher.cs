/*
 * Dispatches the action models of a step ID that is passed in directly, called by
 * StartTutorialView rather than by a game event; the Param fields are unused.
 */
using DIFramework;
using UnityEngine;

namespace Tutorial
{
  public class StartTutorialDispatcher : TutorialDispatcherBase
  {
    //RULES:
    // Param1 = null
    // Param2 = null
    // Param3 = null
    public override string DataResourceSubFolder => "Start/";

    public void OnStart(int tutorialStepID)
    {
      // The int is cast straight to the step enum. An already complete step dispatches nothing;
      // otherwise every model registered here with that step is raised.
      TutorialStep currentTutorialStep = (TutorialStep)tutorialStepID;
      if (!playerTutorialProgressData.IsStepComplete(currentTutorialStep))
      {
        if (hasListeners())
        {
          for (int i = 0; i < TutorialActionModels.Count; i++)
          {
            if (TutorialActionModels[i].TutorialStep == currentTutorialStep)
            {
              dispatchTutorialBlock(TutorialActionModels[i]);
            }
          }
        }
      }
    }
  }
}
