/*
 * Achievement triggers with explicit numbers from 0, and None is -1. An unset field therefore
 * holds 0, which is AllQuestsBuilt rather than None.
 */
namespace GuildQuestAchievements
{
    public enum AchievementActionType
    {
        None = -1,
        AllQuestsBuilt = 0,
        AllQuestsMaxed = 1,
        ZoneMaxed = 2,
        LevelReached = 3,
        GotItemRare = 4,
        HaveGold = 5        
    }
}
