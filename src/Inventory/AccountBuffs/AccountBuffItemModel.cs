/*
 * Inventory item of type AccountBuff whose buff settings come from the item's custom data JSON.
 */
using Inventory.Buffs;

namespace Inventory.AccountBuffs
{
    public class AccountBuffItemModel : ItemModel
    {
        public AccountBuffItemModel()
        {
        }

        public AccountBuffItemModel(string id, string name, string description, Rarity.RarityType rarityType, int stackedCount,
            string[] firstTimeRewardIDs, string customData = null)
            : base(id, name, description, ItemType.AccountBuff, rarityType, stackedCount, firstTimeRewardIDs)
        {
            if (customData != null)
            {
                // FromRaw returns null when the JSON holds no buff fields, leaving BuffModel
                // unset.
                BuffModel = Inventory.Buffs.BuffModel.FromRaw(customData);
            }
        }

        public override ItemModel Clone()
        {
            // Clone builds an empty instance and lets the base CopyMainDataFrom fill in the shared
            // item data.
            AccountBuffItemModel itemModel = new AccountBuffItemModel();
            itemModel.CopyMainDataFrom(this);
            return itemModel;
        }
    }
}
