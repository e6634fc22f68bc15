/*
 * Base for analytics backends; the constructor runs Setup before derived constructor bodies
 * execute.
 */
namespace GuildQuestAnalytics
{
    public abstract class BaseAnalytics
    {
        public abstract void Setup();
        public abstract void SendAnalytics(AnalyticEvent analytics, string playfabID, string version);

        public BaseAnalytics()
        {
            Setup();
        }
    }
}
