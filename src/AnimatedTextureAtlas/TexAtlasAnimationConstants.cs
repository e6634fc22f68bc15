/*
 * Shader and property names for texture atlas animation, together with its size limits: frame and
 * atlas sizes, row count, maximum frames and lookup texture size.
 */
namespace AnimatedTextureAtlas
{
    public static class TexAtlasAnimationConstants
    {
        public const string SHADER_NAME = "Texture Atlas Animation Image";
        public const string SHADER_LOOK_UP_TEX_PROP = "_LookupTex";
        public const string SHADER_ANIM_FPS_PROP = "_AnimFPS";
        public const int ANIMATION_ROWS = 16;
        /// <summary>
        /// An atlas side of 1024 holds 1024 / 64 = 16 frames, the same number as ANIMATION_ROWS.
        /// </summary>
        public const int FRAME_DIMENSION = 64;
        public const int LOOK_UP_TEX_DIMENSION = 32;
        /// <summary>
        /// Equals LOOK_UP_TEX_DIMENSION squared: 32 x 32 = 1024.
        /// </summary>
        public const int LOOK_UP_PIXELS_COUNT = 1024;
        public const int MAX_ANIM_FRAMES = 32;
        public const int ATLAS_DIMENSION = 1024; // Sets texture limit to 1024 x 1024
    }
}
