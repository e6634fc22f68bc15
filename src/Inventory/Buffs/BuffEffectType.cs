namespace Inventory.Buffs
{
    public enum BuffEffectType
    {
        Default,
        Attack,
        Defense,
        Explore,
        Heal,
        MaxHitPoints,
        GoldCurrency,
        PrestigeCurrency,
        DirectDamage,
        Experience
    }
}
