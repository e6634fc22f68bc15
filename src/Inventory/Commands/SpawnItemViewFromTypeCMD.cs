/*
 * Picks the view-spawning command that matches the runtime type of an item model, runs it, and
 * reports the spawned object to a single callback. The private handlers turn each command's typed
 * view callback into a GameObject-plus-model callback, so callers never need to know which view
 * type was made.
 */
using Inventory.BuffCards;
using Inventory.BuffCards.Commands;
using Inventory.Chests;
using Inventory.Chests.Commands;
using Inventory.Guildians;
using Inventory.Guildians.Commands;
using Inventory.ZoneKeys;
using Inventory.ZoneKeys.Commands;
using System;
using UnityEngine;

namespace Inventory.Commands
{
    public class SpawnItemViewFromTypeCMD
    {
        private ItemModel itemModel;
        private string renderLayer;
        private Action<GameObject, ItemModel> onCompleteHandler;

        public SpawnItemViewFromTypeCMD(ItemModel itemModel, string renderLayer, Action<GameObject, ItemModel> onCompleteHandler)
        {
            this.itemModel = itemModel;
            this.renderLayer = renderLayer;
            this.onCompleteHandler = onCompleteHandler;
        }

        public void Execute()
        {
            if (itemModel is BuffCardItemModel)
            {
                new SpawnBuffCardViewCMD(itemModel as BuffCardItemModel, renderLayer, 0f, null, onCardSpawned).Execute();
            }
            else if (itemModel is GuildianItemModel)
            {
                new SpawnGuildianCardViewCMD(itemModel as GuildianItemModel, renderLayer, 0f, null, onCardSpawned).Execute();
            }
            else if (itemModel is ChestItemModel)
            {
                // Chests spawned through this path use the regular mesh, never the zone variant.
                new SpawnChestViewCMD(itemModel as ChestItemModel, false, onChestSpawned, renderLayer).Execute();
            }
            else if (itemModel is ZoneKeyItemModel)
            {
                new SpawnZoneKeyViewCMD(itemModel as ZoneKeyItemModel, renderLayer, onKeySpawned).Execute();
            }
            else
            {
                // Any other model type ends here with an exception, and no callback is made.
                throw new Exception("Unhandled ItemModel Sub Class");
            }
        }

        /// <summary>
        /// Each adapter passes on the view's GameObject together with the model the spawn command
        /// returned.
        /// </summary>
        private void onChestSpawned(ChestView chestView, ChestItemModel itemModel)
        {
            onCompleteHandler(chestView.gameObject, itemModel);
        }

        private void onKeySpawned(ZoneKeyView zoneKeyView, ItemModel itemModel)
        {
            onCompleteHandler(zoneKeyView.gameObject, itemModel);
        }

        private void onCardSpawned(ItemCardView itemCardView, ItemModel itemModel)
        {
            onCompleteHandler(itemCardView.gameObject, itemModel);
        }
    }
}
