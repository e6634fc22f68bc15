/*
 * Store bundle item built from a PlayFab catalog bundle and from custom data JSON. Bundled virtual
 * currencies fill the gem, XP boost and gold amounts, and bundled item IDs are copied into an
 * array. The custom data gives the image, the value text and the starter flag.
 */
using System;
using UnityEngine;
using PlayFab.ClientModels;

namespace Inventory.Bundle
{
    public class BundleItemModelRaw
    {
        public string ImageID;
        public string ValueDescription;
        public string IsStarterBundle;
    }
    public class BundleItemModel : ItemModel
	{
        public int GemAmount;
        public double XpBoostAmount;
        public double GoldAmount;
        public string ValueDescription;
        public bool IsStarterBundle;
        public string[] ItemIDs;
        public string ImageID;
        
        public BundleItemModel() { }

        public BundleItemModel(string id, string name, string description, Rarity.RarityType rarityType, int stackedCount,
            string[] firstTimeRewardIDs,
            string customData = null,
            CatalogItemBundleInfo bundleInfo = null)
            : base(id, name, description, ItemType.Bundle, rarityType, stackedCount, firstTimeRewardIDs)
        {
            if (bundleInfo != null)
            {
                if (bundleInfo.BundledVirtualCurrencies != null)
                {
                    // Only the currency codes present are read; absent ones leave the amount at 0.
                    // The GM amount is cast to int.
                    if (bundleInfo.BundledVirtualCurrencies.ContainsKey("GM")) { GemAmount = (int)bundleInfo.BundledVirtualCurrencies["GM"]; }
                    if (bundleInfo.BundledVirtualCurrencies.ContainsKey("XP")) { XpBoostAmount = bundleInfo.BundledVirtualCurrencies["XP"]; }
                    if (bundleInfo.BundledVirtualCurrencies.ContainsKey("GC")) { GoldAmount = bundleInfo.BundledVirtualCurrencies["GC"]; }
                }

                if (bundleInfo.BundledItems != null)
                {
                    // Copied into a new array so ItemIDs does not hold the PlayFab list.
                    ItemIDs = new string[bundleInfo.BundledItems.Count];
                    for (int i = 0; i < bundleInfo.BundledItems.Count; i++)
                    {
                        ItemIDs[i] = bundleInfo.BundledItems[i];
                    }
                }
            }

            if (customData != null)
            {
                BundleItemModelRaw raw = JsonUtility.FromJson<BundleItemModelRaw>(customData);
                if(raw != null)
                {
                    ImageID = raw.ImageID;
                    ValueDescription = raw.ValueDescription;
                    // "1" means starter; empty or missing means not, any other integer means not,
                    // and non-numeric text throws.
                    IsStarterBundle = string.IsNullOrEmpty(raw.IsStarterBundle) ? false : int.Parse(raw.IsStarterBundle) == 1;
                }
            }
        }

        /// <summary>
        /// The base data is always copied; a source that is not a bundle then returns silently
        /// instead of throwing.
        /// </summary>
        public override void CopyMainDataFrom(ItemModel source)
        {
            base.CopyMainDataFrom(source);
            BundleItemModel bundleItemModel = source as BundleItemModel;
            if (bundleItemModel == null)
            {
                return;
            }

            GemAmount = bundleItemModel.GemAmount;
            XpBoostAmount = bundleItemModel.XpBoostAmount;
            GoldAmount = bundleItemModel.GoldAmount;
            // The array is shared by reference with the source.
            ItemIDs = bundleItemModel.ItemIDs;
            ImageID = bundleItemModel.ImageID;
            ValueDescription = bundleItemModel.ValueDescription;
            IsStarterBundle = bundleItemModel.IsStarterBundle;
        }

        public override ItemModel Clone()
        {
            BundleItemModel itemModel = new BundleItemModel();
            itemModel.CopyMainDataFrom(this);
            return itemModel;
        }
    }
}
