/*
 * A unit of startup work that a scene runs through a single Run call.
 */
namespace AppSceneManagement
{
    public interface IAppSceneStartupItem
    {
        void Run();
    }
}
