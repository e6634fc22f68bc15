/*
 * The server environments the game can target. Their lower-case names are what ToString returns.
 */
namespace Boot
{
    public enum GameServerENV
    {
        dev,
        staging,
        live
    }
}
