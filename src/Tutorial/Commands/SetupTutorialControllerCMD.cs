using UnityEngine;
using DIFramework;
using Inventory.Buffs;
using Player;

namespace Tutorial.Commands
{
	/// <summary>
	/// Setup the tutorial controller.
	/// </summary>
	public class SetupTutorialControllerCMD
	{
		private TutorialActionModel rewindPoint;

		/// <summary>
		/// Setup the tutorial controller.
		/// </summary>
		/// <param name="rewindPoint">The point at which all the tutorials should start versioning.</param>
		public SetupTutorialControllerCMD(TutorialActionModel rewindPoint)
		{
			this.rewindPoint = rewindPoint;
		}

		public void Execute()
		{
			TutorialController tutorialController = null;
			if (!AppContext.Container.HasRegisteredInstance<TutorialController>())
			{
				// First re-create the tutorial UI. 
				var prefab = Resources.Load<TutorialView>("UIViewPrefabs/TutorialView");
				var tutorialView = GameObject.Instantiate(prefab);
				tutorialView.transform.SetParent(AppContext.Instance.transform, false);

				tutorialController = new TutorialController(tutorialView, rewindPoint);
				AppContext.Container.RegisterInstance(tutorialController);
			}
		}
	}
}
