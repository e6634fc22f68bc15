/*
 * Loads a chest prefab from Resources by rarity and instantiates it. It can optionally move the
 * copy and all its children to a named layer. It then hands the new view and its model to the
 * callback, all synchronously inside Execute.
 */
using UnityEngine;
using Utils;

namespace Inventory.Chests.Commands
{
    public class SpawnChestViewCMD
    {
        //Quick and dirty option for chest mesh.
        private const string CHEST_RESOURCES_PATH = "Chests/";
        private const string CHEST_ZONE_SUFFIX = "_zone";

        private ChestItemModel chestItemModel;
        private bool useZoneMesh;
        private System.Action<ChestView, ChestItemModel> onCompleteHandler;
        private string renderLayer;

        public SpawnChestViewCMD(ChestItemModel chestItemModel, bool useZoneMesh, System.Action<ChestView, ChestItemModel> onCompleteHandler, string renderLayer = null)
        {
            this.chestItemModel = chestItemModel;
            this.useZoneMesh = useZoneMesh;
            this.onCompleteHandler = onCompleteHandler;
            this.renderLayer = renderLayer;
        }

        public void Execute()
        {
            //Quick and dirty option for chest mesh.
            string chestRarityPath = CHEST_RESOURCES_PATH + ChestItemModel.CHEST_PREFIX + (int)chestItemModel.RarityType;
            if (useZoneMesh)
            {
                chestRarityPath += CHEST_ZONE_SUFFIX;
            }

            // Resources.Load returns null when no prefab exists at that path, and Instantiate then
            // throws.
            ChestView loadChestView = Resources.Load<ChestView>(chestRarityPath);
            ChestView newChestView = GameObject.Instantiate(loadChestView);
            // A null or empty layer name keeps the prefab's own layers.
            if (!string.IsNullOrEmpty(renderLayer))
            {
                LayerUtils.SetLayerRecursively(newChestView.gameObject, LayerMask.NameToLayer(renderLayer));
            }

            onCompleteHandler(newChestView, chestItemModel);
        }
    }
}
