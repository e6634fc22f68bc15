/*
 * Item model for chests, which the base stores as ItemType.CardsContainer, with two per-level
 * multipliers for gold and XP. The multipliers arrive as strings in an optional JSON customData
 * blob and are parsed into floats. CopyMainDataFrom and Clone carry them along with the base data.
 */
using Rarity;
using System;
using System.Globalization;
using UnityEngine;

namespace Inventory.Chests
{
    public class ChestItemModel : ItemModel
    {
        public const string CHEST_PREFIX = "chest";
        public const string CHEST_ID_SEPERATOR = "_";

        public float GoldPerLevelMultiplier;
        public float XPPerLevelMultiplier;

        /// <summary>
        /// Used by Clone, which fills in the fields afterwards through CopyMainDataFrom.
        /// </summary>
        public ChestItemModel() { }

        public ChestItemModel(string id, string name, string description, RarityType rarityType, int stackedCount, string[] firstTimeRewardIDs, string customData = null) :
            base(id, name, description, ItemType.CardsContainer, rarityType, stackedCount, firstTimeRewardIDs)
        {
            if (customData != null)
            {
                // JsonUtility maps the JSON keys onto the string fields of ChestItemModelRaw that
                // have the same names.
                ChestItemModelRaw raw = JsonUtility.FromJson<ChestItemModelRaw>(customData);
                if (raw.GoldPerLevelMultiplier != null)
                {
                    // Invariant culture makes a value like "1.5" parse as 1.5 whatever the device
                    // locale; a non-numeric string makes float.Parse throw. A missing value leaves
                    // the multiplier at 0.
                    GoldPerLevelMultiplier = float.Parse(raw.GoldPerLevelMultiplier, CultureInfo.InvariantCulture);
                }
                if (raw.XPPerLevelMultiplier != null)
                {
                    XPPerLevelMultiplier = float.Parse(raw.XPPerLevelMultiplier, CultureInfo.InvariantCulture);
                }
            }
        }

        public override void CopyMainDataFrom(ItemModel source)
        {
            ChestItemModel sourceConvert = source as ChestItemModel;
            if (sourceConvert == null)
            {
                // Only a chest can supply the two multipliers, so any other item type is refused
                // before any base data is copied.
                throw new Exception("Must be ChestItemModel");
            }
            base.CopyMainDataFrom(source);
            GoldPerLevelMultiplier = sourceConvert.GoldPerLevelMultiplier;
            XPPerLevelMultiplier = sourceConvert.XPPerLevelMultiplier;
        }

        public override ItemModel Clone()
        {
            ChestItemModel cloneItemModel = new ChestItemModel();
            cloneItemModel.CopyMainDataFrom(this);
            return cloneItemModel;
        }

        //Inner class for cards with unique properties
        public class ChestItemModelRaw
        {
            /// <summary>
            /// Kept as strings to match the JSON; the constructor parses them.
            /// </summary>
            public string GoldPerLevelMultiplier;
            public string XPPerLevelMultiplier;
        }
    }
}
