using System.Collections.Generic;
using PlayFab.ClientModels;

namespace Boot
{
    /// <summary>
    /// Game servern environment details.
    /// </summary>
    public struct GameServernENVDetails
    {
        /// <summary>
        /// The ID.
        /// </summary>
        public string ID;

        /// <summary>
        /// The cloud script revision.
        /// </summary>
        public CloudScriptRevisionOption CloudScriptRevision;

        /// <summary>
        /// Initializes a new instance of the game servern environment details class.
        /// </summary>
        /// <param name="ID">I.</param>
        /// <param name="cloudScriptRevision">Cloud script revision.</param>
        public GameServernENVDetails(string ID, CloudScriptRevisionOption cloudScriptRevision)
        {
            this.ID = ID;
            CloudScriptRevision = cloudScriptRevision;
        }
    }

    /// <summary>
    /// Game server EN vconstants.
    /// </summary>
    public static class GameServerENVConstants
    {
        /// <summary>
        /// The GAME r_ SERVE r_ ENVIRONEMNT_ MAP.
        /// </summary>
        public static readonly Dictionary<GameServerENV, GameServernENVDetails> GAMER_SERVER_ENVIRONEMNT_MAP = new Dictionary<GameServerENV, GameServernENVDetails>()
        {
            { GameServerENV.dev, new GameServernENVDetails("PLAYFAB_TITLE_ID_DEV", CloudScriptRevisionOption.Live)},
            { GameServerENV.staging, new GameServernENVDetails("PLAYFAB_TITLE_ID_STAGING", CloudScriptRevisionOption.Live)},
            { GameServerENV.live, new GameServernENVDetails("PLAYFAB_TITLE_ID_LIVE", CloudScriptRevisionOption.Live)},
        };
    }
}
