/*
 * Stage actions for portraits: showing, hiding, swapping, bringing to front and dimming.
 */
namespace Fungus
{
    public enum StageDisplayType
    {
        None,
        Show,
        Hide,
        Swap,
        MoveToFront,
        UndimAllPortraits,
        DimNonSpeakingPortraits
    }

}
