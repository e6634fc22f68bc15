using UnityEngine;
using DIFramework;
using Player;

namespace Tutorial.Commands
{
	/// <summary>
	/// Responsible for initializing a given tutorial dispatcher with the tutorial action models
	/// related to that type of tutorial dispatcher.
	/// </summary>
	public class SetupTutorialDispatcherCMD
	{
		private TutorialController tutorialController;
		private TutorialProgressData tutorialProgressData;

		public SetupTutorialDispatcherCMD()
		{
			tutorialController = AppContext.Container.GetRegisteredInstance<TutorialController>();
			tutorialProgressData = AppContext.Container.GetRegisteredInstance<PlayerModel>().TutorialProgressData;
		}

		/// <summary>
		/// Execute the command for the given tutorial dispatcher.
		/// </summary>
		public void Execute<T>(T tutorialDispatcher) where T : TutorialDispatcherBase
		{
			
			TutorialActionModel[] tutorialModels = Resources.LoadAll<TutorialActionModel>("Tutorials/" + tutorialDispatcher.DataResourceSubFolder);
			for (int i = 0; i < tutorialModels.Length; i++) {

				// Only add tutorial action models that have not been completed
				if (!tutorialProgressData.IsStepComplete(tutorialModels[i].TutorialStep)) {
					tutorialDispatcher.AddTutorialActionModel(tutorialModels[i]);
				}
			}
			
			tutorialController.RegisterTutorialActionController(tutorialDispatcher);
			
			AppContext.Container.RegisterInstance<T>(tutorialDispatcher);
		}
	}
}
