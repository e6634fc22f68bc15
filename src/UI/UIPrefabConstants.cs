/*
 * Resources folder prefix for UI view prefabs; it ends with a slash so a prefab name can be
 * appended.
 */
namespace UI
{
    public class UIPrefabConstants
    {
        public const string UI_PREFAB_RESOURCES_PATH = "UIViewPrefabs/";
    }
}
