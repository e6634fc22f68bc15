using DIFramework;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils.Tween;

namespace UI.World
{
    public class WorldMapUILockedZoneView : MonoBehaviour
    {
    }
}
