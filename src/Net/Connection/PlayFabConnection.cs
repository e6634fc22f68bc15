/*
 * Holds the title ID and sets it globally on PlayFabSettings when constructed.
 */
using PlayFab;

namespace Net.Connection
{
    public class PlayFabConnection
    {
        public string TitleID { get;  private set; }

        public PlayFabConnection(string titleID)
        {
            TitleID = titleID;
            PlayFabSettings.TitleId = TitleID;
        }
    }
}
