/*
 * Forwards clicks on the attached Button to the registered ButtonTutorialDispatcher with the
 * serialized step ID. Dependencies are looked up each time the component is enabled, and the click
 * listener is removed on disable.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DIFramework;
using CoRoutine;

namespace Tutorial
{
	[RequireComponent(typeof(Button))]
	public class ButtonTutorialView : MonoBehaviour
	{
		[SerializeField]
		private int tutorialStepID;

		private ButtonTutorialDispatcher buttonTutorialDispatcher;

		private CoRoutineRunner coRoutineRunner;
		
		public ButtonTutorialView()
		{
		}
		
		private void OnEnable()
		{
			buttonTutorialDispatcher = AppContext.Container.GetRegisteredInstance<ButtonTutorialDispatcher>();

			coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();

			GetComponent<Button>().onClick.AddListener(OnButtonClicked);
		}

		private void OnDisable()
		{
			GetComponent<Button>().onClick.RemoveListener(OnButtonClicked);
		}

		private void OnButtonClicked()
		{
			// The coroutine runs on the shared runner rather than this component, so it still
			// finishes if this object is disabled before the next frame.
			coRoutineRunner.StartCoroutine(dispatchOnNextFrame());
		}

		private IEnumerator dispatchOnNextFrame()
		{
			// Yielding null delays the dispatch to the next frame, after the click's other
			// listeners have run in this one.
			yield return null;
			buttonTutorialDispatcher.OnButtonPressed(tutorialStepID);
		}
	}
}
