/*
 * String names for finding the animated texture atlas shader and setting its lookup texture,
 * animation frame rate and frame size properties.
 */
namespace AnimatedTexAtlas
{
    public static class ShaderConstants
    {
        public const string DEFAULT_SHADER_NAME = "Animated Tex Atlas Shader";
        public const string SHADER_LOOK_UP_TEX_PROP = "_LookupTex";
        public const string SHADER_ANIM_FPS_PROP = "_AnimFPS";
        public const string SHADER_FRAME_SIZE_PROP = "_FrameSize";
    }
}
