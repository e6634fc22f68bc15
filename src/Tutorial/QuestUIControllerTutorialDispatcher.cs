/*
 * Dispatches tutorial action models when the Quest UI view is shown. Each model is matched on the
 * view type in Param2 and the current quest node index in Param3.
 */
using DIFramework;
using UI.Quests;
using UnityEngine;

namespace Tutorial
{
  public class QuestUIControllerTutorialDispatcher : TutorialDispatcherBase
  {
    //RULES:
    // Param1 = null
    // Param2 = UIViewType = (int)currentQuestUIController.UIViewType
    // Param3 = questNodeIndex = currentQuestUIController.GetQuestNodeIndex()
    public override string DataResourceSubFolder => "QuestUIControllers/";

    public QuestUIControllerTutorialDispatcher()
    {
      UI.RootUIController rootUIController = AppContext.Container.GetRegisteredInstance<UI.RootUIController>();
      rootUIController.UIViewShown += OnUIViewShown;
    }

    private void OnUIViewShown(UI.UIViewType uiViewType)
    {
      // Other view types return at once, so only models whose Param2 equals the Quest view value
      // can ever match.
      if (uiViewType == UI.UIViewType.Quest)
      {
        QuestUIController currentQuestUIController = AppContext.Container.GetRegisteredInstance<QuestUIController>();

        if (hasListeners())
        {
          for (int i = 0; i < TutorialActionModels.Count; i++)
          {
            // Models are matched on Param2 and Param3 only, not on TutorialActionType. Param3 is a
            // double compared with an int index, so it has to hold a whole number to match.
            if (!playerTutorialProgressData.IsStepComplete(TutorialActionModels[i].TutorialStep) &&
              TutorialActionModels[i].Param2 == (int)uiViewType &&
              TutorialActionModels[i].Param3 == currentQuestUIController.GetQuestNodeIndex())
            {
              dispatchTutorialBlock(TutorialActionModels[i]);
            }
          }
        }
      }
    }
  }
}
