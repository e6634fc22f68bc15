namespace GuildQuestAchievements
{
    /// <summary>
    /// Each name is the platform's API name of the achievement. The number orders the models.
    /// </summary>
    public enum GuildQuestAchievements
    {
        ZONE_0_ALL_QUESTS_BUILT,
        ZONE_0_ALL_QUESTS_MAXED,
        ZONE_0_MAXED,
        ZONE_1_ALL_QUESTS_BUILT,
        ZONE_1_ALL_QUESTS_MAXED,
        ZONE_1_MAXED,
        LEVEL_REACHED_10,
        GOT_RARE_ITEM,
        HAVE_GOLD
    }
}
