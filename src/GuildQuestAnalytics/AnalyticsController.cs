/*
 * Sends gameplay analytics to every registered backend, which is only the PlayFab one here. After
 * ListenToPlayerEvents it reports each tenth player level, milestones in unique and duplicate card
 * counts, and any unopened card containers held at startup. Each event carries the player's
 * PlayFab ID and the client title version.
 */
using DIFramework;
using ClientVersion;
using Player;
using System.Collections.Generic;
using Inventory;

namespace GuildQuestAnalytics
{
    public class AnalyticsController
    {
        /// <summary>
        /// A duplicates event fires each time the duplicate total lands on a multiple of this
        /// value.
        /// </summary>
        private const int DUPLICATES_NEEDED = 10;
        /// <summary>
        /// A uniques event fires each time the count of distinct cards lands on a multiple of this
        /// value.
        /// </summary>
        private const int UNIQUES_NEEDED = 5;

        /// <summary>
        /// Keys for the extra data attached to events.
        /// </summary>
        public const string INFO_TUTORIAL_STEP_NUMBER = "Step";
        public const string INFO_ZONE_INDEX = "ZoneIndex";
        public const string INFO_CHEST_NAME = "ChestName";
        public const string INFO_NODE_INDEX = "NodeIndex";
        public const string INFO_CARD_COUNT = "CardCount";
        public const string INFO_LEVEL_NUMBER = "Level";
        public const string INFO_CHESTS_WAITING = "ChestsInInventory";

        /// <summary>
        /// Event names sent as the PlayFab event name.
        /// </summary>
        public const string LABEL_TUTORIAL_STEP = "TutorialStepComplete";
        public const string LABEL_ZONE_UNLOCKED = "ZoneUnlocked";
        public const string LABEL_QUEST_UNLOCKED = "QuestUnlocked";
        public const string LABEL_EARNED_CHEST = "EarnedChest";
        public const string LABEL_ACHIEVED_LEVEL = "LevelEarned";
        public const string LABEL_DUPLICATE_CARDS = "DuplicateCards";
        public const string LABEL_UNIQUE_CARDS = "UniqueCards";
        public const string LABEL_CHESTS_WAITING_ON_START = "ChestsWaitingOnStart";

        private PlayerModel playerModel;
        private ClientVersionController clientVersionController;

        private List<BaseAnalytics> analyticSystems = new List<BaseAnalytics>();

        public AnalyticsController()
        {
            analyticSystems.Add(new GuildQuestPlayfabAnalytics());
            clientVersionController = DIFramework.AppContext.Container.GetRegisteredInstance<ClientVersionController>();
        }

        /// <summary>
        /// Requires PlayerModel to be registered in the container before it is called. A second
        /// call would subscribe the handlers again and report each event twice.
        /// </summary>
        public void ListenToPlayerEvents()
        {
            playerModel = DIFramework.AppContext.Container.GetRegisteredInstance<PlayerModel>();
            playerModel.PlayerLevelModel.LevelUpdated += OnPlayerLevelUp;
            playerModel.InventoryModel.ItemAdded += OnPlayerEarnedItem;

            int numOrbs = 0;
            // Sums stack sizes, so two stacks of 3 and 2 containers report 5.
            for(int i = 0; i < playerModel.InventoryModel.AllItems.Count; i++)
            {
                if(playerModel.InventoryModel.AllItems[i].ItemType == ItemType.CardsContainer)
                {
                    numOrbs += playerModel.InventoryModel.AllItems[i].StackedCount;
                }
            }
            if (numOrbs > 0)
            {
                AnalyticEvent chestsInInventoryEvent = new AnalyticEvent(LABEL_CHESTS_WAITING_ON_START);
                chestsInInventoryEvent.AddInformation(INFO_CHESTS_WAITING, numOrbs);
                SendMessage(chestsInInventoryEvent);
            }
        }

        /// <summary>
        /// Recounts the whole inventory on each card gain. Stacks of 3, 1 and 2 give 3 uniques and
        /// 2 + 0 + 1 = 3 duplicates, so neither event fires. The events fire at 5, 10 and so on
        /// uniques, and at 10, 20 and so on duplicates.
        /// </summary>
        private void OnPlayerEarnedItem(ItemModel itemModel)
        {
            if (itemModel.ItemType == ItemType.Card)
            {
                int numDuplicates = 0;
                int numUniques = 0;
                for (int i = 0; i < playerModel.InventoryModel.AllItems.Count; i++)
                {
                    if (playerModel.InventoryModel.AllItems[i].ItemType == ItemType.Card)
                    {
                        if(playerModel.InventoryModel.AllItems[i].StackedCount > 1)
                        {
                            numDuplicates += (playerModel.InventoryModel.AllItems[i].StackedCount - 1);
                        }
                        numUniques++;
                    }
                }
                if (numUniques % UNIQUES_NEEDED == 0)
                {
                    AnalyticEvent uniquesEarned = new AnalyticEvent(LABEL_UNIQUE_CARDS);
                    uniquesEarned.AddInformation(INFO_CARD_COUNT, numUniques);
                    SendMessage(uniquesEarned);
                }
                // The > 0 guard stops zero duplicates from matching, because 0 % 10 is 0.
                if (numDuplicates > 0 && numDuplicates % DUPLICATES_NEEDED == 0)
                {
                    AnalyticEvent duplicatesEarned = new AnalyticEvent(LABEL_DUPLICATE_CARDS);
                    duplicatesEarned.AddInformation(INFO_CARD_COUNT, numDuplicates);
                    SendMessage(duplicatesEarned);
                }
            }
        }

        /// <summary>
        /// The level is reported one-based: zeroBasedLevel 9 gives 10, which is a multiple of 10,
        /// so "Level" 10 is sent.
        /// </summary>
        private void OnPlayerLevelUp(double zeroBasedLevel)
        {
            if((zeroBasedLevel + 1) % 10 == 0)
            {
                AnalyticEvent levelUpEvent = new AnalyticEvent(LABEL_ACHIEVED_LEVEL);
                levelUpEvent.AddInformation(INFO_LEVEL_NUMBER, zeroBasedLevel + 1);
                SendMessage(levelUpEvent);
            }
        }

        /// <summary>
        /// The PlayerModel is resolved on each send rather than read from the field, so events sent
        /// before ListenToPlayerEvents still get a PlayFab ID.
        /// </summary>
        public void SendMessage(AnalyticEvent message)
        {
            foreach (BaseAnalytics ba in analyticSystems)
            {
                ba.SendAnalytics(message, DIFramework.AppContext.Container.GetRegisteredInstance<PlayerModel>().playFabID, clientVersionController.currentTitleVersion);
            }
        }
    }
}
