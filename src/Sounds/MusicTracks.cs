namespace Sounds
{
    public enum MusicTracks
    {
        Forest,
        Vault
    }
}
