namespace TurnBased
{
    public interface ITurnListener
    {
        void onNextTurnStarted();
    }
}
