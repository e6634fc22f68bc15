/*
 * Shared world state. It holds every zone model loaded at startup, the subset that is active, and
 * a flag that GrantQuestRewardSCMD reads to skip chest drops and boss saves during offline
 * progress. AddActiveZoneModel rejects duplicates and raises ZoneModelAdded. The lookups are
 * linear scans.
 */
using System;
using System.Collections.Generic;
using World.Zones;

namespace World 
{
    public class WorldModel
    {
        /// <summary>
        /// Filled by WorldController before any zone is built. GetZoneModelByID depends on it being
        /// set.
        /// </summary>
        public ZoneModel[] AllZoneModels;
        public List<ZoneModel> ActiveZoneModels = new List<ZoneModel>();
        public bool IsApplyingOfflineProgress;

        public event Action<ZoneModel> ZoneModelAdded;

        public WorldModel()
        {

        }

        public void AddActiveZoneModel(ZoneModel zoneModel)
        {
            // A duplicate throws. WorldController avoids this by checking IsZoneModelActive first.
            if (ActiveZoneModels.Contains(zoneModel))
            {
                throw new Exception("WorldModel already contains active ZoneModel with ID " + zoneModel.ID);
            }

            ActiveZoneModels.Add(zoneModel);

            if (ZoneModelAdded != null)
            {
                ZoneModelAdded(zoneModel);
            }
        }

        public ZoneModel GetZoneModelByID(string zoneID)
        {
            for (int i = 0; i < AllZoneModels.Length; ++i)
            {
                if (AllZoneModels[i].ID == zoneID)
                {
                    return AllZoneModels[i];
                }
            }

            // Returns null when no loaded zone has the ID.
            return null;
        }

        public bool IsZoneModelActive(ZoneModel zoneModel)
        {
            for (int i = 0; i < ActiveZoneModels.Count; ++i)
            {
                // Compares references, so only the same ZoneModel instance counts as active.
                if (ActiveZoneModels[i] == zoneModel)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
