/*
 * Builds one GuildianZoneViewPool for every guildian type except All, all under a single root
 * object added beneath the given parent, and looks pools up by type.
 */
using System;
using System.Collections.Generic;
using Inventory.Guildians;
using UnityEngine;

namespace World.Zones.Guildians
{
    public class GuildianZoneViewPoolCollection
    {

        private Dictionary<GuildianType, GuildianZoneViewPool> guildianTypeToPool = new Dictionary<GuildianType, GuildianZoneViewPool>();

        public GuildianZoneViewPoolCollection(Transform parentTransform)
        {
            GameObject rootCollectionGO = new GameObject("GuildianZoneViewPoolCollection");
            rootCollectionGO.transform.SetParent(parentTransform, false);

            foreach (GuildianType gt in Enum.GetValues(typeof(GuildianType)))
            {
                if (gt == GuildianType.All)
                {
                    continue;
                }

                guildianTypeToPool.Add(gt, new GuildianZoneViewPool(gt, rootCollectionGO.transform));
            }
        }

        public GuildianZoneViewPool GetPoolByType(GuildianType guildianType)
        {
            // Asking for All, or any type with no pool, throws KeyNotFoundException.
            return guildianTypeToPool[guildianType];
        }

    }
}
