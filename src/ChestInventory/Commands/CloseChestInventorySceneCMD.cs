/*
 * Tears down the chest inventory scene: re-enables the cameras switched off on entry, unregisters
 * the scene controller, unloads the additive scene, and moves sound from the vault group back
 * toward the zone group.
 */
using AppSceneManagement;
using ChestInventory;
using DIFramework;
using Sounds;
using UI.World;

namespace ChestInventory.Commands
{
	public class CloseChestInventorySceneCMD
	{
        AppSceneController appSceneController;
        ChestInventorySceneController chestInventorySceneController;

        public CloseChestInventorySceneCMD()
        {
            // The controller is resolved here, before Execute unregisters it, so the reference
            // captured for the camera loop stays usable.
            appSceneController = AppContext.Instance.DependencyContainer.GetRegisteredInstance<AppSceneController>();
            chestInventorySceneController = AppContext.Instance.DependencyContainer.GetRegisteredInstance<ChestInventorySceneController>();
        }
            
        public void Execute()
		{
			for (var i = 0; i < chestInventorySceneController.DisabledCameras.Count; i++)
			{
				chestInventorySceneController.DisabledCameras[i].enabled = true;
			}
			
			var dependencyContainer = AppContext.Instance.DependencyContainer;			
			dependencyContainer.UnregisterInstance<ChestInventorySceneController>();

			appSceneController.UnloadAdditiveScene(AppScene.CHEST_INVENTORY);
            
			SoundController.StopMusic();
			SoundController.DeactivateSoundGroup (SoundGroup.Vault);
			// The zone sound group is turned back on only when no WorldMapUIController is
			// registered or its view is not visible.
			if (!AppContext.Container.HasRegisteredInstance<WorldMapUIController>() || !AppContext.Container.GetRegisteredInstance<WorldMapUIController>().IsViewVisible)
			{
				SoundController.ActivateSoundGroup (SoundGroup.Zone);
			}
        }
	}
}
