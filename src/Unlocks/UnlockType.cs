namespace Unlocks
{
    public enum UnlockType
    {
        None,
        Level,
        QuestCompleted,
        QuestNodeLevel
    }
}
