/*
 * Closes the world map and returns to a zone view. It hides the map, re-enables the HUD's world
 * button and activates zone sounds. It then either resumes the visible zone or swaps in the
 * selected one. Zone music and rendering are resumed only when no new zone is loaded.
 */
using DIFramework;
using Sounds;
using UI.Hud;
using UI.World;
using World;
using World.Commands;

namespace UI.Commands
{
	public class HideWorldMapUICMD
    {
        private string selectedZoneID;

        public HideWorldMapUICMD(string selectedZoneID)
        {
            this.selectedZoneID = selectedZoneID;
        }

        public void Execute()        
        {
            WorldMapUIController worldMapUIController = AppContext.Container.GetRegisteredInstance<WorldMapUIController>();
            worldMapUIController.HideView();

            HudUIController hudUIController = AppContext.Container.GetRegisteredInstance<HudUIController>();
            hudUIController.HudUIView.GoToWorldButton.interactable = true;

            WorldController worldController = AppContext.Container.GetRegisteredInstance<WorldController>();

            global::World.Zones.ZoneController visibleZoneController = worldController.VisibleZoneController;
            SoundController.ActivateSoundGroup(SoundGroup.Zone);

            // A null ID means resume the current zone, so a visible zone controller must exist in
            // this case.
            if (selectedZoneID == null)
            {
                SoundController.PlayZoneMusic();
                visibleZoneController.SetZoneRenderingActive(true);
            }
            else
            {
                // A different visible zone is unloaded before the new one loads. With no visible
                // zone, loading proceeds directly. Selecting the zone already shown only resumes
                // it.
                if (visibleZoneController != null)
                {
                    if (visibleZoneController.ID != selectedZoneID)
                    {
                        new UnloadZoneViewCMD().Execute();
                    }
                    else
                    {
                        SoundController.PlayZoneMusic();
                        visibleZoneController.SetZoneRenderingActive(true);
                        return;
                    }
                }
                
                new LoadZoneViewCMD(selectedZoneID).Execute();
            }
        }
    }
}
