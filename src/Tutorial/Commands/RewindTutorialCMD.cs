using System;
using System.Collections.Generic;
using Player;
using DIFramework;
using UnityEngine;

namespace Tutorial.Commands
{
	/// <summary>
	/// Rewind the tutorial progress to the last completed critical point.
	/// </summary>
	public class RewindTutorialCMD
	{
		private PlayerModel playerModel;
		
		/// <summary>
		/// The on complete handler. Invoked with the current rewind point TutorialActionModel for the tutorials to start from.
		/// </summary>
		private Action<TutorialActionModel> onCompleteHandler;
		public RewindTutorialCMD(Action<TutorialActionModel> onCompleteHandler)
		{
			this.onCompleteHandler = onCompleteHandler;
			playerModel = AppContext.Container.GetRegisteredInstance<PlayerModel>();
		}

		public void Execute()
		{

			// Find any rewind points and uncomplete the tutorial at there until that point.
			TutorialActionModel[] tutorialModels = Resources.LoadAll<TutorialActionModel>("Tutorials/");
			List<TutorialActionModel> tutorialStepModels = new List<TutorialActionModel>(tutorialModels);
			tutorialStepModels.Sort(
				delegate(TutorialActionModel p1, TutorialActionModel p2) {
					return ((int) p1.TutorialStep).CompareTo((int) p2.TutorialStep);
				}
			);

			TutorialActionModel rewindPoint = null;
			int count = 0;
			for (int i = 0; i < tutorialStepModels.Count; i++)
			{
				if (playerModel.TutorialProgressData.IsStepComplete(tutorialStepModels[i].TutorialStep))
				{
					count++;
					if (tutorialStepModels[i].IsCritcalPoint)
					{
						rewindPoint = tutorialStepModels[i];
					}
				}
			}

			if (rewindPoint != null && playerModel.TutorialProgressData.ProgressMask != 0 && count < tutorialModels.Length)
			{
				playerModel.TutorialProgressData.ProgressMask = 0;
				for (int i = 0; i < tutorialStepModels.Count; i++)
				{
					playerModel.TutorialProgressData.CompleteStep(tutorialStepModels[i].TutorialStep);
					if (tutorialStepModels[i] == rewindPoint)
					{
						break;
					}
				}
			}

			onCompleteHandler(rewindPoint);

		}
	}
}
