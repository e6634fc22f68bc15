using UI;
using DIFramework;

namespace Tutorial
{
	/// <summary>
	/// City IU controller tutorial dispatcher.
	/// </summary>
	public class CityUIControllerTutorialDispatcher : TutorialDispatcherBase
	{
		public CityUIControllerTutorialDispatcher()
		{
			var rootUIController = AppContext.Container.GetRegisteredInstance<RootUIController>();
			rootUIController.UIViewShown += OnUIViewShown;
			rootUIController.UIViewHidden += OnUIViewHidden;
		}

		public override string DataResourceSubFolder {
			get {
				return "CityUIControllers/";
			}
		}

		private void OnUIViewHidden (UIViewType uiViewType)
		{
			if (uiViewType == UIViewType.City)
			{
				if (hasListeners())
				{
					for (int i = 0; i < TutorialActionModels.Count; i++)
					{
						if (!playerTutorialProgressData.IsStepComplete(TutorialActionModels[i].TutorialStep) //if the tutorial step is not currently completed
						    && TutorialActionModels[i].Param2 == (int) uiViewType //if the param 2 indicates the correct UIViewType 
						    && TutorialActionModels[i].TutorialActionType == TutorialActionType.UIControllerClosed) //if the model indicates the correct trigger.
						{
							dispatchTutorialBlock(TutorialActionModels[i]); // then dispatch a block message.
						}
					}
				}
			}
		}

		private void OnUIViewShown (UIViewType uiViewType)
		{
	
			if (uiViewType == UIViewType.City)
			{
				if (hasListeners())
				{
					for (int i = 0; i < TutorialActionModels.Count; i++)
					{
						if (!playerTutorialProgressData.IsStepComplete(TutorialActionModels[i].TutorialStep) //if the tutorial step is not currently completed
						    && TutorialActionModels[i].Param2 == (int) uiViewType //if the param 2 indicates the correct UIViewType 
						    && TutorialActionModels[i].TutorialActionType == TutorialActionType.UIControllerOpened) //if the model indicates the correct trigger.
						{
							dispatchTutorialBlock(TutorialActionModels[i]); // then dispatch a block message.
						}
					}
				}
			}
		}
	}
}
