/*
 * Engine-wide constants: the fade time of the executing icon, the current data version and the
 * name given to new blocks.
 */
namespace Fungus
{
    public static class FungusConstants
    {
        /// <summary>
        /// Seconds to fade the alpha of the executing icon
        /// </summary>
        public const float ExecutingIconFadeTime = 0.5f;

        public const int CurrentVersion = 1;

        public const string DefaultBlockName = "New Block";
    }    
}
