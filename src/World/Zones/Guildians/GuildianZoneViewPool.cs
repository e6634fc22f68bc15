/*
 * Pools guildian views of one type under a parent object named after that type. New views are
 * built by CreateGuildianZoneViewSCMD on a fresh GameObject and placed under that parent. Getting
 * a view activates it and resets its bars to full, hidden health, and freeing a view just
 * deactivates it.
 */
using Inventory.Guildians;
using UnityEngine;
using Utils;
using World.Zones.Guildians;
using World.Zones.Guildians.Commands;
using DIFramework;

namespace World.Zones.Guildians
{
    public class GuildianZoneViewPool : ObjectPool<GuildianZoneView>
    {

        public GuildianType GuildianType;
        private Transform poolRootTransform;
        private GuildianZoneViewFactory guildianZoneViewFactory;

        /// <summary>
        /// Constructs the GuildianViewPool.
        /// </summary>
        /// <param name="guildianType">The guildian type.</param>
        /// <param name="collectionParent">The collectionParent that
        /// holds the GuildianZoneViewPools.</param>
        public GuildianZoneViewPool(GuildianType guildianType, Transform collectionParent)
        {
            GuildianType = guildianType;
            
            // Passing false to SetParent keeps the child's local position, rotation and scale
            // relative to the new parent.
            GameObject poolRoot = new GameObject(guildianType.ToString());
            poolRoot.transform.SetParent(collectionParent, false);
            poolRootTransform = poolRoot.transform;

            // The factory must already be registered in the dependency container.
            guildianZoneViewFactory = AppContext.Container.GetRegisteredInstance<GuildianZoneViewFactory>();
        }

        protected override void onGet(GuildianZoneView instance)
        {
            instance.gameObject.SetActive(true);
            // Only health and health-bar visibility are reset; progress values keep what they held
            // when the view was freed.
            instance.GuildianBarsShaderView.NormalizedHealth = 1f;
            instance.GuildianBarsShaderView.IsHealthBarVisible = false;
        }

        protected override GuildianZoneView instantiate()
        {
            // The name is the type plus the pool's current instance count.
            GameObject guildianGO = new GameObject(GuildianType.ToString() + instances.Count);

            CreateGuildianZoneViewSCMD.Execute(GuildianType.ToString(), guildianGO);

            // Relies on the command having added a GuildianZoneView; if it did not, worldView is
            // null and the next line throws.
            GuildianZoneView worldView = guildianGO.GetComponent<GuildianZoneView>();
            worldView.transform.SetParent(poolRootTransform, false);

            return worldView;
        }

        protected override void onFreed(GuildianZoneView instance)
        {
            instance.gameObject.SetActive(false);
        }
    }
}
