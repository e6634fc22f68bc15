/*
 * A portrait offset choice: none, shifted left or shifted right.
 */
namespace Fungus
{
    /// <summary>
    /// Auto position enum.
    /// , Left / Right / None
    /// </summary>
    public enum PositionOffset
    {
        None,
        OffsetLeft,
        OffsetRight
    }
}
