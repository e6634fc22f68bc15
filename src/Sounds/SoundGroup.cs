namespace Sounds
{
    public enum SoundGroup
    {
        DEFAULT,
        Vault,
        CardCastle,
        Zone
    }
}
