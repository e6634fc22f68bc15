/*
 * A scene component at the root of a zone. It lazily finds the city views among its children and
 * looks cities up by GameObject name. In Awake it collects its cameras for ZoneController to
 * toggle, and it creates an EventSystem if the scene has none so UI input works.
 */
using World.Zones.Cities;
using UnityEngine;
using UnityEngine.EventSystems;

namespace World.Zones
{
    public class ZoneView : MonoBehaviour
    {
        [HideInInspector]
        public string ID;
        [HideInInspector]
        public Camera[] zoneCameras;

        public string zoneTitle;
 		
        public CityZoneView[] CityZoneViews
        {
            get
            {
                // Also searches again when the cached array is empty, so a zone with no cities
                // searches its children on every read. Inactive children are included.
                if (cityZoneViews == null || cityZoneViews.Length == 0)
                {
                    cityZoneViews = GetComponentsInChildren<CityZoneView>(true);
                }

                return cityZoneViews;
            }
        }

        private CityZoneView[] cityZoneViews;

        public CityZoneView GetCityZoneViewByID(string ID)
        {
            for (var i = 0; i < CityZoneViews.Length; i++)
            {
                if (CityZoneViews[i].name == ID)
                {
                    return CityZoneViews[i];
                }
            }

            // Logs a warning and returns null when no city has that name.
            Debug.LogWarning("Zone doesn't contain a city named (ID) " + ID);
            return null;
        }

        public void Awake()
        {
            // Without the includeInactive argument, cameras on inactive objects are not collected.
            zoneCameras = GetComponentsInChildren<Camera>();
            var eventSystem = FindObjectOfType<EventSystem>();

            // Adds an EventSystem with a StandaloneInputModule only when none exists, so the scene
            // never gets a second one.
            if (eventSystem == null)
            {
                var es = new GameObject("EventSystem");
                es.AddComponent<EventSystem>();
                es.AddComponent<StandaloneInputModule>();
            }
        }
    }
}
