/*
 * Turns a button press, identified by an integer step ID, into dispatches of the loaded actions
 * with that step. Nothing is dispatched once the step is complete.
 */
using UnityEngine;

namespace Tutorial
{
	public class ButtonTutorialDispatcher : TutorialDispatcherBase
	{
		public ButtonTutorialDispatcher()
		{
			
		}
		
		public override string DataResourceSubFolder {
			get {
				return "Buttons/";
			}
		}
		
		public void OnButtonPressed(int tutorialStepID)
		{
			// The integer is cast straight to the enum, so the inspector value must match a
			// TutorialStep value.
			TutorialStep tutorialStep = (TutorialStep) tutorialStepID;
			if (!playerTutorialProgressData.IsStepComplete(tutorialStep))
			{
				
				if (hasListeners()) {
					for (int i = 0; i < TutorialActionModels.Count; i++)
					{
						if (TutorialActionModels[i].TutorialStep == tutorialStep)
						{
							dispatchTutorialBlock(TutorialActionModels[i]);
						}
					}
				}
			}
		}
	}
}
