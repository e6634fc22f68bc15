/*
 * Static invocation first, then one dynamic kind each for boolean, integer, float and string
 * values.
 */
namespace Fungus
{
    /// <summary>
    /// Invoke type (static, dynamic or expression)
    /// </summary>
    public enum InvokeType
    {
        Static,
        DynamicBoolean,
        DynamicInteger,
        DynamicFloat,
        DynamicString
    }
}
