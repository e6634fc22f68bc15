/*
 * Marker component for zone key prefabs loaded from Resources under Keys/.
 */
using UnityEngine;

namespace Inventory.ZoneKeys
{
    public class ZoneKeyView : MonoBehaviour
    {
        public const string RESOURCE_PATH = "Keys/";

    }
}
