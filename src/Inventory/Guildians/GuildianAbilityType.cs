namespace Inventory.Guildians
{
    public enum GuildianAbilityType
    {
        BossAttack,
        NonBossAttack,
        DefendAll,
        HealAll,
        NodeGoldReward,
        XpBoost
    }
}
