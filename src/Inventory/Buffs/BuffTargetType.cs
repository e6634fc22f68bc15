namespace Inventory.Buffs
{
    public enum BuffTargetType
    {
        Default,
        GuildianType,
        World,
        Node,
        QuestType
    }
}
