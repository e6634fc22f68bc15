/*
 * Fixed values for guildians: the animation frame rate, shader names, the base render queue
 * offset, and the Resources paths and suffixes that GuildianComponentInitializer joins into load
 * paths.
 */
namespace World.Zones.Guildians
{
    public class GuildianZoneConstants
    {

        public const int GUILDIAN_ANIM_FPS = 12;

        public const string GUILDIAN_2D_SHADER_NAME = "Guildian Shader";
        public const string GUILDIAN_3D_SHADER_NAME = "Guildian Shader 3D";


        /// <summary>
        /// Base offset; each guildian type adds its enum value to it.
        /// </summary>
        public const int GUILDIAN_RENDER_QUEUE_OFFSET_START = 200;

        public const string GUILDIAN_ANIMATIONS_RESOURCE_PATH = "Guildians/";

        public const string GUILDIAN_BARS_TEXTURE_RESOURCE_FILEPATH = "Guildians/Textures/GuildianBarsMask";

        public const string GUILDIAN_TEX_ATLAS_SUFFIX = "TexAtlas";
        public const string GUILDIAN_ANIM_SET_RESOURCE_SUFFIX = "AnimSet";

    }
}
