namespace World.Zones.Guildians
{
    public enum GuildianDestinationType
    {
        None,
        GuildHall,
        City,
        QuestNode
    }
}
