/*
 * Item data shared by inventory code. A raw class holds string fields read from JSON, and the
 * model holds an item's definition plus per-instance values such as instance ID and stack count.
 * CopyMainDataFrom copies only definition fields, and Clone builds a fresh model through it, so a
 * subclass that adds fields overrides both.
 */
namespace Inventory
{
    public class ItemModelRaw
    {
        public string RarityType;
        public string FirstTimeRewardIDs;
    }

    public class ItemModel
    {
        public string ID;
        public string InstanceID;
        public string Name;
        public string Description;
        public ItemType ItemType;
        public Rarity.RarityType RarityType;
        public int StackedCount;
        public uint PurchaseExpirySec;
        public Inventory.Buffs.BuffModel BuffModel;
        public Unlocks.UnlockCondition UnlockCondition;
        public string[] FirstTimeRewardIDs;

        public bool IsCatalogItem;

        public ItemModel()
        {
            StackedCount = 1;
        }

        public ItemModel(string id, string name, string description, ItemType itemType, Rarity.RarityType rarityType, int stackedCount, string[] firstTimeRewardIDs)
        {
            ID = id;
            Name = name;
            Description = description;
            ItemType = itemType;
            RarityType = rarityType;
            // Counts below one become one: 0 or -3 give 1, and 5 stays 5.
            StackedCount = (stackedCount > 1) ? stackedCount : 1;
            FirstTimeRewardIDs = firstTimeRewardIDs;
        }

        /// <summary>
        /// Leaves InstanceID, StackedCount, PurchaseExpirySec and IsCatalogItem untouched, and the
        /// FirstTimeRewardIDs array is shared with the source rather than copied.
        /// </summary>
        public virtual void CopyMainDataFrom(ItemModel source)
        {
            ID = source.ID;
            Name = source.Name;
            Description = source.Description;
            ItemType = source.ItemType;
            RarityType = source.RarityType;
            BuffModel = source.BuffModel;
            UnlockCondition = source.UnlockCondition;
            FirstTimeRewardIDs = source.FirstTimeRewardIDs;
        }

        public virtual ItemModel Clone()
        {
            ItemModel clone = new ItemModel();
            clone.CopyMainDataFrom(this);
            return clone;
        }
    }
}
