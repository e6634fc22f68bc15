using UnityEngine;
using Inventory.Buffs;

namespace QuadaZa.SlotCategories
{
    /// <summary>
    /// ScriptableObject supporting configurability for BuffCardSlotCategoryView, allowing you to specify filtering to determine the
    /// BuffCardSlotGroups to display in a view.
    /// </summary>
    [CreateAssetMenu(fileName = "_CATEGORY_NAME_HERE_SlotCategorModel", menuName = "SlotCategories/SlotCategoryModel", order = 1)]
    public class SlotCategoryModel : ScriptableObject
    {
        public string CategoryName;

        public BuffTargetType[] BuffTargetTypes;
        public bool UsesBuffTargetSubTypes;
    }
}
