/*
 * String constants for mesh, texture and material file extensions, plus a mesh suffix that uses an
 * underscore instead of a dot.
 */
namespace AssetManagement
{
    public class AssetConstants
    {
        // Mesh //
        public const string MESH_FILE_EXTENSION             = ".fbx";
        public const string MESH_FILE_SUFFIX                = "_fbx";

        // Textures //
        public const string TEX_FILE_EXTENSION              = ".png";

        // Materials //
        public const string MAT_FILE_EXTENSION              = ".mat";
    }
}
