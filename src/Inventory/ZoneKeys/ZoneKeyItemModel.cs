/*
 * Item model for a zone key that adds the zone index, read together with the unlock condition from
 * the item's JSON custom data. Its copy and clone overrides keep the zone index when models are
 * duplicated.
 */
using UnityEngine;
using Unlocks;

namespace Inventory.ZoneKeys
{
    public class ZoneKeyItemModelRaw
    {
        public string ZoneIndex;
    }

    public class ZoneKeyItemModel : ItemModel
    {
        public int ZoneIndex;

        public ZoneKeyItemModel() : base()
        {
        }

        public ZoneKeyItemModel(
            string id,
            string name,
            string description,
            Rarity.RarityType rarityType,
            int stackedCount,
            string[] firstTimeRewardIDs,
            string customData = null) : base(id, name, description, ItemType.ZoneKey, rarityType, stackedCount, firstTimeRewardIDs)
        {
            // Without custom data the unlock condition stays unset and ZoneIndex stays 0. With
            // custom data, ZoneIndex must be an integer string such as "3", or int.Parse throws.
            if (customData != null)
            {
                UnlockCondition = UnlockCondition.FromRaw(customData);
                ZoneKeyItemModelRaw customDataObj = JsonUtility.FromJson<ZoneKeyItemModelRaw>(customData);
                ZoneIndex = int.Parse(customDataObj.ZoneIndex);
            }
        }
        
        public override void CopyMainDataFrom(ItemModel source)
        {
            // Copying from any other item type throws, so Clone below must create a
            // ZoneKeyItemModel.
            ZoneKeyItemModel zoneKeyItemModel = source as ZoneKeyItemModel;
            if (zoneKeyItemModel == null) {
                throw new System.Exception("Must be ZoneKeyItemModel");
            }

            base.CopyMainDataFrom(source);
            ZoneIndex = zoneKeyItemModel.ZoneIndex;
        }

        public override ItemModel Clone()
        {
            ZoneKeyItemModel clone = new ZoneKeyItemModel();
            clone.CopyMainDataFrom(this);
            return clone;
        }
    }
}
