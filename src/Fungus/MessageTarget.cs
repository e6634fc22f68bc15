/*
 * Sends a message either only to the same flowchart or to all flowcharts.
 */
namespace Fungus
{
    /// <summary>
    /// The message target to broadcast to.
    /// </summary>
    public enum MessageTarget
    {
        SameFlowchart,
        AllFlowcharts
    }
}
