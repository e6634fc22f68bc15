/*
 * Writer states. Invalid is 0, so it is the value of any unset field of this type.
 */
namespace Fungus
{
    /// <summary>
    /// Current state for the Writer class.
    /// </summary>
    public enum WriterState
    {
        Invalid,
        Start,
        Pause,
        Resume,
        End
    }
}
