/*
 * Whether an input action fires on key down, on key up, or while the key repeats.
 */
namespace Fungus
{
    /// <summary>
    /// Key press types for use in configuring input actions
    /// </summary>
    public enum KeyPressType
    {
        KeyDown,
        KeyUp,
        KeyRepeat
    }
}
