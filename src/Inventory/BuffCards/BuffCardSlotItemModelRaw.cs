/*
 * Plain data holder with two string fields for buff target types and target subtypes.
 */
using DIFramework;
using Inventory.Buffs;
using Player;
using Unlocks;
using UnityEngine;

namespace Inventory.BuffCards
{
    public class BuffCardSlotItemModelRaw
    {
        public string BuffTargetTypes;
        public string BuffTargetSubTypes;
    }
}
