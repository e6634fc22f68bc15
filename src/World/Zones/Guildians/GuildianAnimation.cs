namespace World.Zones.Guildians
{
    /// <summary>
    /// The names are the animation names of a guildian's atlas. Idle comes first, so the animator's
    /// starting value differs from the Walk it plays first.
    /// </summary>
    public enum GuildianAnimation
    {
        Idle,
        Walk,
        Attack,
        Explore
    }
}
