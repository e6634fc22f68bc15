/*
 * The world map view. It collects the zone buttons under one parent and turns their clicks into a
 * ZoneSelected event carrying the button's index. It moves an arrow marker above the selected
 * button.
 */
using DIFramework;
using System;
using UI.Commands;
using UnityEngine;
using UnityEngine.UI;

namespace UI.World
{
    public class WorldMapUIView : MonoBehaviour
    {
        public const string VIEW_PREFAB_NAME = "WorldMapUIView";

        public event Action<int> ZoneSelected;

        public WorldMapUIInfoPanelView WorldMapUIInfoPanelView;
        public WorldMapUILockedZoneView WorldMapUILockedZoneView;
        public GameObject initialInformationPanel;
        public Button travelButton;
        public Button HiddenBackButton;
        [SerializeField]
        private RectTransform ArrowIndicatorLocation;
        [SerializeField]
        private GameObject zoneButtonsParent;

        private Button[] zoneButtons;

        public void Awake()
        {
            // Child order under the parent sets each zone's index. The controller turns that index
            // into a zone ID.
            zoneButtons = zoneButtonsParent.GetComponentsInChildren<Button>();

            for (int i = 0; i < zoneButtons.Length; i++)
            {
                // The index is copied into a fresh local so each button's listener keeps its own
                // value rather than the final loop counter.
                int index = i;

                zoneButtons[i].onClick.AddListener(() => {
                    ZoneSelected.Invoke(index);
                });
            }

        }

        public void IndicateSelectedZone(int zone)
        {
            Vector3 locationToMoveTo = zoneButtons[zone].transform.localPosition;
            // Raises the arrow by its own height so it sits above the button instead of on top of
            // it.
            locationToMoveTo.y += ArrowIndicatorLocation.sizeDelta.y;
            ArrowIndicatorLocation.localPosition = locationToMoveTo;
        }
    }

}
