namespace Inventory.Buffs
{
    public enum BuffApplicationType
    {
        Additive,
        Multiplicative
    }
}
