/*
 * Empty behaviour that marks chest prefabs and requires a MeshRenderer.
 */
using UnityEngine;

namespace Inventory.Chests
{
    [RequireComponent(typeof(MeshRenderer))]
    public class ChestView : MonoBehaviour
    {
    }
}
