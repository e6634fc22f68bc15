namespace Inventory
{
    /// <summary>
    /// Names equal the catalog's ItemClass strings, which are parsed into this enum.
    /// </summary>
    public enum ItemType
    {
        AccountBuff,
        Card,
        CardSlot,
        CardSlotGroup,
        CardsContainer,
        Guildian,
        ZoneKey,
        Bundle,
        None
    }
}
