/*
 * Builds one GuildianComponentInitializer per guildian type for each render mode, all in the
 * constructor, so every atlas, animation set and bars mask is loaded when the factory is built.
 * Initialize sets up a fresh GameObject through the initializer for the requested type and mode.
 * If the object already has a GuildianZoneView, it is instead moved from its old type's
 * initializer to the new type's.
 */
using System.Collections.Generic;
using Inventory.Guildians;
using UnityEngine;

namespace World.Zones.Guildians
{
    public class GuildianZoneViewFactory
    {

        private Dictionary<GuildianType, GuildianComponentInitializer> guildianTypeToInitializer2D = new Dictionary<GuildianType, GuildianComponentInitializer>();
        private Dictionary<GuildianType, GuildianComponentInitializer> guildianTypeToInitializer3D = new Dictionary<GuildianType, GuildianComponentInitializer>();

        public GuildianZoneViewFactory()
        {
            setupInitializers();
        }

        private void setupInitializers()
        {
            foreach (GuildianType gt in System.Enum.GetValues(typeof(GuildianType)))
            {
                // All is not a concrete type and has no resources to load.
                if (gt == GuildianType.All) continue;

                var guildian2DInitializer = new GuildianComponentInitializer(gt, GuildianZoneConstants.GUILDIAN_ANIM_FPS, true);
                guildianTypeToInitializer2D.Add(gt, guildian2DInitializer);

                var guildian3DInitializer = new GuildianComponentInitializer(gt, GuildianZoneConstants.GUILDIAN_ANIM_FPS, false);
                guildianTypeToInitializer3D.Add(gt, guildian3DInitializer);
            }
        }

        public void Initialize(GameObject gameObject, GuildianType guildianType, bool isUGUI)
        {
            var worldView = gameObject.GetComponent<GuildianZoneView>();

            if (worldView != null)
            {
                var guildianAnimator = worldView.GuildianAnimator;

                // A request for the same type is ignored with a warning, and registrations stay as
                // they are.
                if (worldView.GuildianType == guildianType)
                {
                    Debug.LogWarning("Attempting to repurpose GuildianAnimator to same type.");
                    return;
                }

                // The render mode comes from the existing renderer component rather than isUGUI,
                // so a repurposed object keeps its mode.
                var image2d = guildianAnimator.TexAtlasAnimation as AnimatedTextureAtlas.TexAtlasAnimImage;

                if (image2d != null)
                {
                    // Unregisters from the old type's controllers before registering with the new
                    // type's; a view whose type is still All has no entry, and the lookup throws
                    // KeyNotFoundException.
                    guildianTypeToInitializer2D[worldView.GuildianType].Unregister(worldView);
                    guildianTypeToInitializer2D[guildianType].RepurposeComponents(worldView);
                }
                else
                {
                    guildianTypeToInitializer3D[worldView.GuildianType].Unregister(worldView);
                    guildianTypeToInitializer3D[guildianType].RepurposeComponents(worldView);
                }

                return;
            }

            if (isUGUI)
            {
                guildianTypeToInitializer2D[guildianType].InitializeComponents(gameObject);
            }
            else
            {
                guildianTypeToInitializer3D[guildianType].InitializeComponents(gameObject);
            }
        }

    }
}
