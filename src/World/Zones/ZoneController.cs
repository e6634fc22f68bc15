/*
 * Holds the runtime state of one zone: its city controllers, its quest node controllers and a turn
 * dispatcher. The dispatcher's first argument comes from the number in the zone ID. Quest node
 * controllers are added without duplicates and can then be sorted by zone-based index. Rendering
 * is switched by toggling the cameras that the zone's ZoneView gathered in Awake, so zoneView must
 * be assigned before SetZoneRenderingActive is called.
 */
using System.Collections.Generic;
using System.Linq;
using TurnBased;
using World.Zones.Cities;
using World.Zones.Quests;

namespace World.Zones
{
    public class ZoneController
    {
        public List<CityController> CityControllers = new List<CityController>();
        public List<QuestNodeController> AllQuestNodeControllersInZone = new List<QuestNodeController>();
        public TurnDispatcher TurnDispatcher{ get; private set; }
        public string ID { get; private set; }
        private int zoneIndex;
        public ZoneModel ZoneModel { get; private set; }
        public ZoneView zoneView;

        public ZoneController(ZoneModel zoneModel)
        {
            ZoneModel = zoneModel;
            // checkID throws for an ID without the "zone" prefix, with a non-numeric rest, or with
            // a number above 255, so a bad ZoneModel fails at construction.
            zoneIndex = checkID(zoneModel.ID);
            ID = zoneModel.ID;
            // "zone0" gives a first argument of 1, and "zone3" gives 4.
            TurnDispatcher = new TurnDispatcher(zoneIndex + 1, 1f); // start at 1 for the first zone
        }

        public void AddQuestNodeController(QuestNodeController questNodeController)
        {
            // Adding the same controller twice has no effect.
            if (AllQuestNodeControllersInZone.IndexOf(questNodeController) == -1)
            {
                AllQuestNodeControllersInZone.Add(questNodeController);
            }
        }
 		
        public void OrderQuestNodeControllers()
        {
            // Assigns a new sorted list, so any reference held to the old list stays unsorted.
            // OrderBy keeps insertion order for equal indices.
            AllQuestNodeControllersInZone = AllQuestNodeControllersInZone.OrderBy(x => x.QuestNodeModel.ZoneBasedIndex).ToList();
        }
        
        private int checkID(string ID)
        {
            if (!ID.StartsWith("zone")) { throw new System.Exception("Zone ID must start with zone"); }
            // Replace removes every occurrence of "zone", and int.Parse throws if what remains is
            // not an integer. For example, "zone12" gives 12.
            var numericalSuffixString = ID.Replace("zone", string.Empty);
            var numericalSuffix = int.Parse(numericalSuffixString);

            if (numericalSuffix > 255)
            {
                throw new System.Exception("Zone ID number suffix must be between 0 and 255 inclusive.");
            }

            return numericalSuffix;
        }

        public CityController GetCityContrllerByID(string ID)
        {
            // A linear search that returns the first controller with a matching ID, or null.
            for (var i = 0; i < CityControllers.Count; i++)
            {
                if (CityControllers[i].ID == ID)
                {
                    return CityControllers[i];
                }
            }

            return null;
        }

        public void SetZoneRenderingActive(bool active)
        {
            for (var i = 0; i < zoneView.zoneCameras.Length; i++)
            {
                zoneView.zoneCameras[i].enabled = active;
            }
        }
    }
}
