/*
 * Records where a guildian is headed: a guildhall, a city, a quest node or nowhere. Each setter
 * sets the type, keeps only the matching controller, clears the other two and stores the same
 * object as the position provider. This leaves at most one controller field non-null when only
 * these setters are used. WorldPosition asks that provider for its position, and gives
 * Vector3.zero after Clear.
 */
using UnityEngine;
using World.Zones.Cities;
using World.Zones.Guildhalls;
using World.Zones.Quests;

namespace World.Zones.Guildians
{
    public class GuildianDestination
    {

        public GuildianDestinationType GuildianDestinationType;
        public GuildhallController GuildhallController;
        public CityController CityController;
        public QuestNodeController QuestNodeController;

        /// <summary>
        /// Same object as whichever controller field is set; each of the three controller types is
        /// assigned here, so each implements IGuildianDestinationProvider.
        /// </summary>
        private IGuildianDestinationProvider curGuildianDestProvider;

        public Vector3 WorldPosition
        {
            get
            {
                // With no provider, e.g. after Clear, this gives (0, 0, 0).
                return curGuildianDestProvider != null ? curGuildianDestProvider.GetGuildianDestination() : Vector3.zero;
            }
        }

        public void SetToGuildhall(GuildhallController guildhallController)
        {
            GuildianDestinationType = GuildianDestinationType.GuildHall;
            GuildhallController = guildhallController;
            CityController      = null;
            QuestNodeController = null;
            curGuildianDestProvider = guildhallController;
        }

        public void SetToCity(CityController cityController)
        {
            GuildianDestinationType = GuildianDestinationType.City;
            GuildhallController = null;
            CityController      = cityController;
            QuestNodeController = null;
            curGuildianDestProvider = cityController;
        }

        public void SetToQuestNode(QuestNodeController questNodeController)
        {
            GuildianDestinationType = GuildianDestinationType.QuestNode;
            GuildhallController = null;
            CityController      = null;
            QuestNodeController = questNodeController;
            curGuildianDestProvider = questNodeController;
        }

        public void Clear()
        {
            GuildianDestinationType = GuildianDestinationType.None;
            GuildhallController = null;
            CityController      = null;
            QuestNodeController = null;
            curGuildianDestProvider = null;
        }

        /// <summary>
        /// Checks city, then quest node, then guildhall. A source set by SetToCity(null) has no
        /// non-null controller, so the copy ends up cleared with type None. A null source throws
        /// NullReferenceException.
        /// </summary>
        public void CopyFrom(GuildianDestination sourceDestination)
        {
            if (sourceDestination.CityController != null)
            {
                SetToCity(sourceDestination.CityController);
            }
            else if (sourceDestination.QuestNodeController != null)
            {
                SetToQuestNode(sourceDestination.QuestNodeController);
            }
            else if (sourceDestination.GuildhallController != null)
            {
                SetToGuildhall(sourceDestination.GuildhallController);
            }
            else
            {
                Clear();
            }
        }

    }
}
