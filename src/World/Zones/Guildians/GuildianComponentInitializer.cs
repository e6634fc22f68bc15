/*
 * Builds the shared animation and bar-shader resources for one guildian type in one render mode
 * (UGUI image or 3D mesh), then fits guildian GameObjects with wired-up components. The
 * constructor loads the type's texture atlas, its animation set and the bars mask from Resources,
 * throwing if any of them is missing. It also hooks both controllers into the update dispatcher so
 * they advance on each dispatcher update. InitializeComponents equips a fresh object and registers
 * its animator and bar view. RepurposeComponents switches an existing view to this type, and
 * Unregister removes a view from this initializer's controllers.
 */
using System;
using Inventory.Guildians;
using AnimatedTextureAtlas;
using DIFramework;
using UnityEngine;
using UpdateDispatch;

namespace World.Zones.Guildians
{

    public class GuildianComponentInitializer
    {

        /// <summary>
        /// Set once in the constructor; it picks the resource paths and the render queue offset,
        /// and Unregister checks views against it.
        /// </summary>
        public GuildianType GuildianType { private set; get; }
        private int animationFPS;
        
        private UpdateDispatcher updateDispatcher;
        
        private TexAtlasAnimationsController texAtlasAnimationsController;
        private TexAtlasAnimationData[] atlasAnimations;
        private GuildianBarsShaderController guildianBarsShaderController;
        private bool isUGUI;

        public GuildianComponentInitializer(GuildianType guildianType, int animationFPS, bool isUGUI)
        {
            GuildianType = guildianType;
            this.animationFPS = animationFPS;
            this.isUGUI = isUGUI;
            
            // Resolved from the dependency container, so an UpdateDispatcher must be registered
            // before any initializer is built.
            updateDispatcher = AppContext.Instance.DependencyContainer.GetRegisteredInstance<UpdateDispatcher>();
            
            // Order matters: setupBarsShaderController reads a material from
            // texAtlasAnimationsController, so the atlas controller must exist first.
            setupAnimatedAtlasController();
            setupAnimationData();
            setupBarsShaderController();

            // Subscribed after both controllers exist, so onupdated never runs against a null
            // controller.
            updateDispatcher.Updated += onupdated;
        }

        private void onupdated()
        {
            texAtlasAnimationsController.Update();
            guildianBarsShaderController.Update();
        }

        private void setupAnimatedAtlasController()
        {
            // Builds "Guildians/" + type + "/" + type + "TexAtlas"; for a type named X this is
            // "Guildians/X/XTexAtlas".
            string texAtlasResourcePath = GuildianZoneConstants.GUILDIAN_ANIMATIONS_RESOURCE_PATH +
                                    GuildianType.ToString() + "/" + GuildianType.ToString() +
                                    GuildianZoneConstants.GUILDIAN_TEX_ATLAS_SUFFIX;
            
            Texture2D atlasTexture = Resources.Load<Texture2D>(texAtlasResourcePath);

            if (atlasTexture == null)
            {
                throw new Exception("GuildianComponentInitializer couldn't load texture atlas " + texAtlasResourcePath);
            }

            // Each type gets its own render queue offset of 200 plus the enum's integer value,
            // e.g. a type with value 3 uses 203.
            texAtlasAnimationsController = new TexAtlasAnimationsController(atlasTexture, animationFPS,
                                                                            GuildianZoneConstants.GUILDIAN_2D_SHADER_NAME,
                                                                            GuildianZoneConstants.GUILDIAN_3D_SHADER_NAME,
                                                                            GuildianZoneConstants.GUILDIAN_RENDER_QUEUE_OFFSET_START + (int)GuildianType);
        }

        private void setupAnimationData()
        {
            // Same folder as the atlas, with the "AnimSet" suffix: "Guildians/X/XAnimSet".
            string animSetResourcePath = GuildianZoneConstants.GUILDIAN_ANIMATIONS_RESOURCE_PATH +
                                      GuildianType.ToString() + "/" +  GuildianType.ToString() +
                                      GuildianZoneConstants.GUILDIAN_ANIM_SET_RESOURCE_SUFFIX;
            
            GuildianAnimationSet guildianAnimationSet = Resources.Load<GuildianAnimationSet>(animSetResourcePath);

            if (guildianAnimationSet == null)
            {
                throw new Exception("GuildianComponentInitializer couldn't load animation set " + animSetResourcePath);
            }

            // Each entry is named after its GuildianAnimation value and takes its start row and
            // frame count from the loaded animation set.
            TexAtlasAnimationData idleAnim = new TexAtlasAnimationData(GuildianAnimation.Idle.ToString(),
                                                                       guildianAnimationSet.IdleAnimationData.StartRow,
                                                                       guildianAnimationSet.IdleAnimationData.FrameCount);

            TexAtlasAnimationData walkAnim = new TexAtlasAnimationData(GuildianAnimation.Walk.ToString(),
                                                                       guildianAnimationSet.WalkAnimationData.StartRow,
                                                                       guildianAnimationSet.WalkAnimationData.FrameCount);

            TexAtlasAnimationData attackAnim = new TexAtlasAnimationData(GuildianAnimation.Attack.ToString(),
                                                                         guildianAnimationSet.AttackAnimationData.StartRow,
                                                                         guildianAnimationSet.AttackAnimationData.FrameCount);

            TexAtlasAnimationData exploreAnim = new TexAtlasAnimationData(GuildianAnimation.Explore.ToString(),
                                                                          guildianAnimationSet.ExploreAnimationData.StartRow,
                                                                          guildianAnimationSet.ExploreAnimationData.FrameCount);

            // This one array is handed to every object this initializer sets up or repurposes.
            atlasAnimations = new TexAtlasAnimationData[] { idleAnim, walkAnim, attackAnim, exploreAnim };
        }

        private void setupBarsShaderController()
        {
            Texture2D barsMask = Resources.Load<Texture2D>(GuildianZoneConstants.GUILDIAN_BARS_TEXTURE_RESOURCE_FILEPATH);

            if (barsMask == null)
            {
                throw new Exception("GuildianComponentInitializer couldn't load bars mask texture: " +
                                     GuildianZoneConstants.GUILDIAN_BARS_TEXTURE_RESOURCE_FILEPATH);
            }
            
            // The bars controller gets the atlas material for this initializer's render mode: the
            // UGUI material for images, the 3D material for mesh renderers.
            Material atlasMaterial = isUGUI ? texAtlasAnimationsController.AtlasMaterialUGUI : texAtlasAnimationsController.AtlasMaterial3D;
            guildianBarsShaderController = new GuildianBarsShaderController(atlasMaterial, barsMask);
        }

        public void InitializeComponents(GameObject gameObject)
        {
            // With UGUI the object needs a RectTransform; the `as` cast gives null for a plain
            // Transform.
            if (isUGUI && gameObject.transform as RectTransform == null)
            {
                throw new Exception("GameObject must have a RectTransform.");
            }

            // These checks reject objects that already carry guildian components.
            // GuildianZoneViewFactory sends such objects to RepurposeComponents instead.
            if (gameObject.GetComponent<GuildianAnimator>() != null)
            {
                throw new Exception("GameObject already has a GuildianAnimator Component.");
            }

            if (gameObject.GetComponent<TexAtlasAnimBase>() != null)
            {
                throw new Exception("GameObject already uses Texture Atlased Animations.");
            }

            if (gameObject.GetComponent<GuildianBarsShaderView>() != null)
            {
                throw new Exception("GameObject already has a GuildianBarsShaderView");
            }

            // The factory later tells the render modes apart by whether the animator's
            // TexAtlasAnimation is a TexAtlasAnimImage.
            if (isUGUI)
            {
                gameObject.AddComponent<TexAtlasAnimImage>();
            }
            else
            {
                gameObject.AddComponent<TexAtlasAnimMeshRenderer>();
            }

            GuildianAnimator guildianAnimator = gameObject.AddComponent<GuildianAnimator>();
            // Animations are added before the animation is registered with the atlas controller
            // and before Walk is played.
            guildianAnimator.TexAtlasAnimation.AddAnimations(atlasAnimations);

            texAtlasAnimationsController.RegisterTexAtlasAnim(guildianAnimator.TexAtlasAnimation);

            guildianAnimator.PlayAnimation(GuildianAnimation.Walk);
            
            GuildianBarsShaderView guildianBarsShaderView = gameObject.AddComponent<GuildianBarsShaderView>();
            
            // On a fresh view, health 1 moves R from 0 to 255 and marks the view dirty. The
            // progress and visibility writes match the defaults, so they are no-ops.
            guildianBarsShaderView.NormalizedHealth   = 1f;
            guildianBarsShaderView.NormalizedProgress = 0f;
            guildianBarsShaderView.IsProgressVisible  = false;

            // The view is registered after its initial values are set, so the controller receives
            // it already dirty.
            guildianBarsShaderController.RegisterBarsShaderView(guildianBarsShaderView);

            GuildianZoneView guildianZoneView = gameObject.AddComponent<GuildianZoneView>();
            guildianZoneView.GuildianType = GuildianType;

        }

        public void RepurposeComponents(GuildianZoneView guildianWorldView)
        {
            // The old type's animations are cleared first, so only this type's four entries
            // remain.
            guildianWorldView.GuildianAnimator.TexAtlasAnimation.ClearAnimations();
            guildianWorldView.GuildianAnimator.TexAtlasAnimation.AddAnimations(atlasAnimations);

            texAtlasAnimationsController.RegisterTexAtlasAnim(guildianWorldView.GuildianAnimator.TexAtlasAnimation);
            // Here registration comes before the values are reset, the reverse of
            // InitializeComponents.
            guildianBarsShaderController.RegisterBarsShaderView(guildianWorldView.GuildianBarsShaderView);

            // On a reused view only the channels that differ change, e.g. a view left at 0.4
            // health goes back to 255 in R.
            guildianWorldView.GuildianBarsShaderView.NormalizedHealth = 1f;
            guildianWorldView.GuildianBarsShaderView.NormalizedProgress = 0f;
            guildianWorldView.GuildianBarsShaderView.IsProgressVisible = false;
            guildianWorldView.GuildianType = GuildianType;
        }

        public void Unregister(GuildianZoneView guildianWorldView)
        {
            // Rejects views of another type; the factory calls this on the old type's initializer
            // before repurposing with the new one.
            if (guildianWorldView.GuildianType != GuildianType)
            {
                throw new Exception("Can't unregister guildian animator of type " + guildianWorldView.GuildianType
                                    + ". Expected " + GuildianType);
            }

            texAtlasAnimationsController.UnregisterTexAtlasAnim(guildianWorldView.GuildianAnimator.TexAtlasAnimation);
            guildianBarsShaderController.UnregisterBarsShaderView(guildianWorldView.GuildianBarsShaderView);
        }
    }
}
