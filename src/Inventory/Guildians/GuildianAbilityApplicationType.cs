namespace Inventory.Guildians
{
    public enum GuildianAbilityApplicationType
    {
        Additive,
        Multiplicative
    }
}
