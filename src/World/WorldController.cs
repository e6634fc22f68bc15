/*
 * Owns the world's zone controllers. The constructor loads a ZoneModel from Resources for every
 * zone key in the catalog and stores them in WorldModel.AllZoneModels. It then builds a zone for
 * each key the player owns. Zones are also built later, whenever a key item is added to the
 * inventory. Each built zone is recorded in both the model and ActiveZoneControllers.
 * ZoneActivated is suppressed during the startup build. VisibleZoneController is written by the
 * zone view load and unload commands.
 */
using System;
using System.Collections.Generic;
using World.Commands;
using World.Zones;
using World.Zones.Quests;
using DIFramework;
using Player;
using Inventory;
using Inventory.ZoneKeys;

namespace World 
{
    public class WorldController
    {
        /// <summary>
        /// Set by LoadZoneViewCMD and cleared by UnloadZoneViewCMD. It is null while no zone scene
        /// is shown.
        /// </summary>
        public ZoneController VisibleZoneController;
        public List<ZoneController> ActiveZoneControllers = new List<ZoneController>();
        public event Action<ZoneController> ZoneActivated;

        private WorldModel worldModel;
        private CatalogModel catalogModel;
        private InventoryModel playerInventoryModel;

        /// <summary>
        /// While false, added controllers are stored but ZoneActivated is not raised.
        /// </summary>
        private bool dispatchZoneControllerAdded;

        public WorldController(WorldModel worldModel)
        {
            this.worldModel = worldModel;
            this.catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
            this.playerInventoryModel = AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel;

            // Every inventory addition reaches buildZoneFromItemModel, and that method ignores
            // items that aren't zone keys.
            playerInventoryModel.ItemAdded += buildZoneFromItemModel;

            // All zone models must be loaded before any zone is built, because
            // buildZoneFromItemModel looks models up in AllZoneModels.
            determineAllZoneModels();
            buildActiveZonesFromPlayerOwnedKeys();
        }

        private void determineAllZoneModels()
        {
            List<ItemModel> keys = catalogModel.GetAllItemsOfType<ZoneKeyItemModel>();

            // The array follows catalog key order, one model per key.
            ZoneModel[] zoneModels = new ZoneModel[keys.Count];
            for (int i = 0; i < keys.Count; ++i)
            {
                // A ZoneIndex of 3 loads "zone3_ZoneEditorData".
                string zoneAssetPath = "zone" + (keys[i] as ZoneKeyItemModel).ZoneIndex;
                ZoneEditorData zoneData = UnityEngine.Resources.Load<ZoneEditorData>(zoneAssetPath + "_ZoneEditorData");
                zoneModels[i] = zoneData.ZoneModel;
            }

            this.worldModel.AllZoneModels = zoneModels;
        }

        private void buildActiveZonesFromPlayerOwnedKeys()
        {
            dispatchZoneControllerAdded = false;

            List<ItemModel> ownedZoneItems = playerInventoryModel.GetAllItemsOfType<ZoneKeyItemModel>();

            // A null result means no owned keys, and nothing is built.
            if (ownedZoneItems != null)
            {
                for (int i = 0; i < ownedZoneItems.Count; ++i)
                {
                    buildZoneFromItemModel(ownedZoneItems[i]);
                }
            }

            // From here on, controllers added through AddActiveZoneController raise ZoneActivated.
            dispatchZoneControllerAdded = true;
        }

        private void buildZoneFromItemModel(ItemModel itemModel)
        {
            ZoneKeyItemModel castZoneKey = itemModel as ZoneKeyItemModel;

            if (castZoneKey == null)
            {
                return;
            }

            //NOTE: this string apnd is EW!
            string zoneID = ("zone" + castZoneKey.ZoneIndex);
            ZoneModel zoneModel = worldModel.GetZoneModelByID(zoneID);

            // A key for a zone that is already active, such as a duplicate, is skipped, so each
            // zone is built at most once.
            if (worldModel.IsZoneModelActive(zoneModel))
            {
                return;
            }

            new BuildZoneCMD(zoneModel, onZoneBuilt).Execute();
        }

        private void onZoneBuilt(ZoneModel zoneModel, ZoneController zoneController)
        {
            worldModel.AddActiveZoneModel(zoneModel);
            AddActiveZoneController(zoneController);
        }

        /// <summary>
        /// A controller already in the list throws.
        /// </summary>
        public void AddActiveZoneController(ZoneController zoneController)
        {
            if (ActiveZoneControllers.Contains(zoneController))
            {
                throw new Exception("WorldController already contains active ZoneController with ID " + zoneController.ID);
            }

            ActiveZoneControllers.Add(zoneController);

            if (dispatchZoneControllerAdded)
            {
                ZoneActivated?.Invoke(zoneController);
            }
        }

        /// <summary>
        /// Linear search by ID. It returns null for zones that aren't active.
        /// </summary>
        public ZoneController GetZoneControllerByID(string ID)
        {
            for (int i = 0; i < ActiveZoneControllers.Count; ++i)
            {
                if (ActiveZoneControllers[i].ID == ID)
                {
                    return ActiveZoneControllers[i];
                }
            }

            return null;
        }
    }
}
