/*
 * Selects a single axis for a tween, or None when no axis applies.
 */
namespace Fungus
{
    /// <summary>
    /// The axis the tween should operate on (if relevant)
    /// </summary>
    public enum iTweenAxis
    {
        None,
        X,
        Y,
        Z
    }
}
