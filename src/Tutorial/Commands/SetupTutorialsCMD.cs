using System;
using DIFramework;
using CoRoutine;
using System.Collections;

namespace Tutorial.Commands
{
	/// <summary>
	/// Setup the tutorials.
	/// </summary>
	public class SetupTutorialsCMD
	{
		/// <summary>
		/// The on complete handler.
		/// </summary>
		private Action onCompleteHandler;
		private CoRoutineRunner coRoutineRunner;

		public SetupTutorialsCMD(Action onCompleteHandler)
		{
			this.onCompleteHandler = onCompleteHandler;
			coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();
		}
		
		public void Execute()
		{
			
			// First rewind any tutorials that are out of sync
			new RewindTutorialCMD(onRewindCompleted).Execute();
			
		}

		/// <summary>
		/// Handler for on rewind complete.
		/// </summary>
		/// <param name="rewindPoint">Rewind point TutorialActionModel allowing all tutorials to 
		/// start from the proper spot. </param>
		private void onRewindCompleted(TutorialActionModel rewindPoint)
		{
			// Setup the tutorial controller after re-winding.
			var cmd = new SetupTutorialControllerCMD(rewindPoint);
			cmd.Execute();

			// When rewinding and the action models are being used, we must wait at least one frame before dispatching them again
			// due to the dispatched tutorial messages being added on dispatch iteration and therefore skipped by the current dispatch.
			// Fundamentally, this is going to happen any time the tutorial action models are being re-dispatched, since that will
			// occur during a running dispatch and therefore never occur. 
			coRoutineRunner.StartCoroutine(setupDispatchersAfterDelay());
		}

		private IEnumerator setupDispatchersAfterDelay() {
			// wait 1 frame
			yield return null;

			// Setup each of the dispatchers for each type of tutorial. If you add a new one,
			// you must add it to this list.
			new SetupTutorialDispatcherCMD().Execute<ButtonTutorialDispatcher>(new ButtonTutorialDispatcher());
			new SetupTutorialDispatcherCMD().Execute<StartTutorialDispatcher>(new StartTutorialDispatcher());
			new SetupTutorialDispatcherCMD().Execute<QuestTutorialDispatcher>(new QuestTutorialDispatcher());
			new SetupTutorialDispatcherCMD().Execute<GuildhallTutorialDispatcher>(new GuildhallTutorialDispatcher());
			new SetupTutorialDispatcherCMD().Execute<InventoryTutorialDispatcher>(new InventoryTutorialDispatcher());
			new SetupTutorialDispatcherCMD().Execute<QuestUIControllerTutorialDispatcher>(new QuestUIControllerTutorialDispatcher());
			new SetupTutorialDispatcherCMD().Execute<CityUIControllerTutorialDispatcher>(new CityUIControllerTutorialDispatcher());
			new SetupTutorialDispatcherCMD().Execute<BuffChangedTutorialDispatcher>(new BuffChangedTutorialDispatcher());
			
			onCompleteHandler();
		}

	}
}
