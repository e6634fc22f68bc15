/*
 * Item that groups card slots and limits which zones and buff target types it accepts. Custom data
 * supplies an unlock condition, the slot IDs and the target zone indices, and each zone index is
 * turned into a "zone" + number ID. The Accepts methods check a card's target types against
 * BuffTargetTypes.
 */
using Inventory.Buffs;
using System;
using Unlocks;
using UnityEngine;

namespace Inventory.BuffCards
{
    public class BuffCardSlotGroupItemModelRaw
    {
        public string CardSlotIDs;
        public string TargetZoneIndices;
    }
    public class BuffCardSlotGroupItemModel : ItemModel
	{
        public const char ARRAY_SEPARATOR = ',';

        public string[] CardSlotIDs;
        public string[] TargetZoneIDs;
        public BuffTargetType[] BuffTargetTypes;

        public BuffCardSlotGroupItemModel() { }

        public BuffCardSlotGroupItemModel(string id, string name, string description, Rarity.RarityType rarityType, int stackedCount, 
            string[] firstTimeRewardIDs, string customData = null)
            : base(id, name, description, ItemType.CardSlotGroup, rarityType, stackedCount, firstTimeRewardIDs)
        {
            if (customData != null)
            {
                UnlockCondition = UnlockCondition.FromRaw(customData);

                BuffCardSlotGroupItemModelRaw buffCardSlotGroupItemModelRaw = JsonUtility.FromJson<BuffCardSlotGroupItemModelRaw>(customData);

                // The slot IDs are split on commas without trimming each entry, so "a, b" gives
                // "a" and " b".
                CardSlotIDs = buffCardSlotGroupItemModelRaw.CardSlotIDs.Trim().Split(ARRAY_SEPARATOR);

                if (!string.IsNullOrEmpty(buffCardSlotGroupItemModelRaw.TargetZoneIndices))
                {
                    string[] zones = buffCardSlotGroupItemModelRaw.TargetZoneIndices.Trim().Split(ARRAY_SEPARATOR);
                    TargetZoneIDs = new string[zones.Length];
                    for (int i = 0; i < zones.Length; i++)
                    {
                        // int.Parse normalizes the number, so "02" becomes "zone2"; a non-numeric
                        // entry throws.
                        TargetZoneIDs[i] = "zone" + int.Parse(zones[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true on the first type that matches; an empty array returns false.
        /// </summary>
        public bool AcceptsAnyOfBuffTargetType(BuffTargetType[] buffTargetTypes)
        {
            for (int i = 0; i < buffTargetTypes.Length; i++)
            {
                if (AcceptsBuffTargetType(buffTargetTypes[i]))
                {
                    return true;
                }
            }
            return false;
        }

        public bool AcceptsBuffTargetType(BuffTargetType buffTargetType)
        {
            for (int i = 0; i < BuffTargetTypes.Length; i++)
            {
                if (BuffTargetTypes[i] == buffTargetType)
                {
                    return true;
                }
            }
            return false;
        }

        public override void CopyMainDataFrom(ItemModel source)
        {
            if (!(source is BuffCardSlotGroupItemModel))
            {
                throw new Exception("Must be CardSlotGroupItemModel");
            }
            base.CopyMainDataFrom(source);

            // Arrays are assigned by reference, so a clone and its source share the same array
            // instances and element changes show in both.
            TargetZoneIDs = (source as BuffCardSlotGroupItemModel).TargetZoneIDs;
            BuffTargetTypes = (source as BuffCardSlotGroupItemModel).BuffTargetTypes;
            CardSlotIDs = (source as BuffCardSlotGroupItemModel).CardSlotIDs;
        }

        public override ItemModel Clone()
        {
            BuffCardSlotGroupItemModel itemModel = new BuffCardSlotGroupItemModel();
            itemModel.CopyMainDataFrom(this);
            return itemModel;
        }
    }
}
