/*
 * Marker component for the panel shown when a zone is locked.
 */
using DIFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.World
{
    public class WorldMapUILockedZoneView : MonoBehaviour
    {
    }
}
