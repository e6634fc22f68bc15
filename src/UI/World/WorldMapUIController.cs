/*
 * Drives the world map screen. It shows and hides the view and reports this through events. It
 * listens to the view's zone buttons to fill either the info panel or the locked panel for the
 * chosen zone, and it runs the hide command when the player travels or backs out. The WorldModel
 * must already be registered in the container when this is constructed.
 */
using DIFramework;
using System;
using UI.Commands;
using UnityEngine.Events;
using World.Zones;
using World.Zones.Quests;
using World;

namespace UI.World
{
    public class WorldMapUIController : IUIController
    {
        public event Action<IUIController, bool> RequestFocus;
        public event Action<IUIController> ViewShown;
        public event Action<IUIController> ViewHidden;

        /// <summary>
        /// Reads the view's own active flag, so it can be true while a parent object is inactive.
        /// </summary>
        public bool IsViewVisible => worldMapUIView.gameObject.activeSelf;
        public UIViewType UIViewType => UIViewType.WorldMap;

        private WorldMapUIView worldMapUIView;

        private WorldModel worldModel;
        private ZoneModel selectedZoneModel;

        private bool zoneSelected = false;

        public WorldMapUIController(WorldMapUIView worldMapUIView)
        {
            this.worldMapUIView = worldMapUIView;

            // Wires the view's events once, in the constructor. The view must already have run
            // Awake and assigned its buttons.
            this.worldMapUIView.ZoneSelected += OnZoneSelected;
            this.worldMapUIView.travelButton.onClick.AddListener(OnTravelToZone);
            this.worldMapUIView.HiddenBackButton.onClick.AddListener(OnBackPressed);
            worldModel = AppContext.Container.GetRegisteredInstance<WorldModel>();
        }

        public void ShowView()
        {
            worldMapUIView.gameObject.SetActive(true);

            ViewShown?.Invoke(this);
            // Fires after ViewShown, so listeners see the view as visible when they are asked to
            // focus it.
            RequestFocus?.Invoke(this, true);
        }

        public void HideView()
        {
            worldMapUIView.gameObject.SetActive(false);

            ViewHidden?.Invoke(this);
        }

        private void OnZoneSelected(int zoneIndex)
        {
            worldMapUIView.initialInformationPanel.gameObject.SetActive(false);
            this.worldMapUIView.IndicateSelectedZone(zoneIndex);

            // The zone button index maps straight to a model ID. Index 2 gives "zone2", so button
            // order must match how zone IDs are numbered.
            string zoneID = "zone" + zoneIndex;

            selectedZoneModel = worldModel.GetZoneModelByID(zoneID);

            // A zone that is not active shows only the locked panel. The info panel is never
            // filled for it.
            if (!worldModel.IsZoneModelActive(selectedZoneModel))
            {
                worldMapUIView.WorldMapUIInfoPanelView.gameObject.SetActive(false);
                worldMapUIView.WorldMapUILockedZoneView.gameObject.SetActive(true);
                return;
            }

            worldMapUIView.WorldMapUIInfoPanelView.SetupView(selectedZoneModel);
            worldMapUIView.WorldMapUIInfoPanelView.gameObject.SetActive(true);
            worldMapUIView.WorldMapUILockedZoneView.gameObject.SetActive(false);
        }

        private void OnZoneDeselected()
        {
            this.selectedZoneModel = null;
        }

        private void OnTravelToZone()
        {
            // Set before the command runs. From then on the back button is allowed to close the
            // map.
            zoneSelected = true;
            // Passes the chosen zone's ID to the hide command. This needs a zone to have been
            // selected first.
            new HideWorldMapUICMD(this.selectedZoneModel.ID).Execute();
        }

        private void OnBackPressed()
        {
            // Back does nothing until a travel has happened at least once. After that it hides the
            // map with no target zone.
            if (zoneSelected)
            {
                new HideWorldMapUICMD(null).Execute();
            }
        }
    }
}
