namespace Inventory.Guildians
{
    /// <summary>
    /// All is -1: the save data stores the type plus one in a byte, and an empty guildhall as 0.
    /// </summary>
    public enum GuildianType
    {
        All = -1,
        None = 0,
        Explorer = 1
    }
}
