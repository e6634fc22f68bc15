/*
 * Sets a layer on a GameObject and, by depth-first recursion through its transform children, on
 * every descendant.
 */
using UnityEngine;

namespace Utils
{
    public static class LayerUtils
    {
        public static void SetLayerRecursively(this GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            for (int i = 0; i < gameObject.transform.childCount; ++i)
            {
                SetLayerRecursively(gameObject.transform.GetChild(i).gameObject, layer);
            }
        }
    }
}
