/*
 * Pays out a completed quest on its quest node controller. Gold and XP are each taken as
 * base-plus-buffs, plus a guildian bonus computed from that figure, and added to the player model.
 * The method also shows the completion celebration and plays a coin sound when the node's view is
 * loaded. Unless offline progress is being applied, it rolls the quest's loot drop chance to grant
 * a chest and saves the game after a boss quest.
 */
using UI.Hud;
using UnityEngine;
using GuildQuestAnalytics;
using World.Zones.Quests;
using Player;
using DIFramework;
using Inventory.Guildians;
using Sounds;
using SaveGame;
using SaveGame.Commands;

namespace World.Commands 
{
    public static class GrantQuestRewardSCMD 
    {
        public static void Execute(QuestNodeController questNodeController)
        {
            QuestModel questModel = questNodeController.QuestNodeModel.CurrentQuestModel;
            PlayerModel playerModel = AppContext.Container.GetRegisteredInstance<PlayerModel>();

            //grant the player gold...
            double baseGold = questNodeController.GoldBuffsQueryResult.BaseAndBuffsTotal;
            // The bonus is computed from the buffed base. For example, a base of 100 with a bonus
            // of 20 adds 120 gold.
            double bonusGold = questNodeController.GuildianCollection.GetTotalBonusGold(baseGold);
            double totalGold = baseGold + bonusGold;
            playerModel.InventoryModel.GoldCurrencyAmount += totalGold;

            questNodeController.ShowCompletionCelebration();
            
            if (questNodeController.QuestNodeZoneView != null)
            {
                // A node only has a view while its zone scene is loaded, so hidden zones earn gold
                // silently.
                SoundController.PlaySoundClip("Coin Earned");
            }
            
            //give the player some xp...
            double baseXP = questNodeController.XpBuffsQueryResult.BaseAndBuffsTotal;
            // XP follows the same base-plus-bonus rule as gold.
            double bonusXP = questNodeController.GuildianCollection.GetTotalBonusXP(baseXP);
            double totalXP = baseXP + bonusXP;
            playerModel.PlayerLevelModel.AddExperience(totalXP);

            WorldModel worldModel = AppContext.Container.GetRegisteredInstance<WorldModel>();

            //prevent a bunch of chests getting granted on offline progress...
            if (!worldModel.IsApplyingOfflineProgress)
            {
                // The chest roll and the boss save below are skipped entirely while offline
                // progress is being applied.
                bool shouldGrantChest = false;

                // An exact 1.0 grants a chest without rolling. Values of zero or below never grant
                // one.
                if (questModel.LootDropPercentage == 1.0f)
                {
                    shouldGrantChest = true;
                }
                else if (questModel.LootDropPercentage > 0.0f)
                {
                    // For example, with a drop value of 0.25, a roll of 0.2 grants a chest and a
                    // roll of 0.3 does not.
                    float random = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (random <= questModel.LootDropPercentage)
                    {
                        shouldGrantChest = true;
                    }
                }

                if (shouldGrantChest)
                {
                    new GrantChestFromQuestCMD(questNodeController).Execute();
                }

                //we save the game after the completion of a boss for convenience...
                if (questModel.QuestType == QuestType.Boss)
                {
                    // The save runs even when no chest dropped, as long as the quest is a boss
                    // quest.
                    AppContext.Container.GetRegisteredInstance<SaveGameController>().SaveGame();
                }
            }
        }
    }
}
