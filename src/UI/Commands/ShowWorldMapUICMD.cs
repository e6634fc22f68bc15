/*
 * Switches to the world map. It creates or reuses the registered world map controller, disables
 * the HUD's go-to-world button and turns off rendering of the visible zone. It then shows the map,
 * stops the music and deactivates the zone sound group.
 */
using Sounds;

namespace UI.Commands
{
	using DIFramework;
	using UI.World;
	using UnityEngine;
	using UI.Hud;
	using global::World;

	public class ShowWorldMapUICMD
	{		
		public ShowWorldMapUICMD()
		{
		}
		
		public void Execute()
		{
			WorldMapUIController worldMapUIController = null;
			if (!AppContext.Container.HasRegisteredInstance<WorldMapUIController>())
			{
				WorldMapUIView worldMapUIViewPrefab = Resources.Load<WorldMapUIView>("UIViewPrefabs/WorldMapUIView");
				WorldMapUIView worldMapUIView = UnityEngine.Object.Instantiate<WorldMapUIView>(worldMapUIViewPrefab);
				worldMapUIView.transform.SetParent(AppContext.Instance.transform, false);
				worldMapUIController = new WorldMapUIController(worldMapUIView);
				AppContext.Container.RegisterInstance<WorldMapUIController>(worldMapUIController);
				AppContext.Container.GetRegisteredInstance<RootUIController>().RegisterUIController(worldMapUIController);
			}
			else
			{
				worldMapUIController = AppContext.Container.GetRegisteredInstance<WorldMapUIController>();
			}
			
			// A HUD controller must already be registered, and this command only disables the
			// button; it never re-enables it.
			HudUIController hudUIController = AppContext.Container.GetRegisteredInstance<HudUIController>();
			hudUIController.HudUIView.GoToWorldButton.interactable = false;

			WorldController worldController = AppContext.Container.GetRegisteredInstance<WorldController>();
			// There may be no visible zone, in which case zone rendering is left as it is.
			if (worldController.VisibleZoneController != null)
			{
				worldController.VisibleZoneController.SetZoneRenderingActive(false);
			}
			
			worldMapUIController.ShowView();
			
			Sounds.SoundController.StopMusic();
			
			Sounds.SoundController.DeactivateSoundGroup(SoundGroup.Zone);
		}
		
	}
}
