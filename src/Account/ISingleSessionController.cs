/*
 * A contract for a session controller that starts listening for the player's disconnection when
 * ListenForPlayerDisconnected is called.
 */
namespace Account
{
    public interface ISingleSessionController
    {
        void ListenForPlayerDisconnected();
    }
}
