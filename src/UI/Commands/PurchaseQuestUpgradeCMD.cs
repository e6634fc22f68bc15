/*
 * Raises a quest by levelsToAdd levels and subtracts a cost from the player's gold, then plays a
 * "Cash Spent" sound. No affordability check is made here.
 */
using DIFramework;
using Inventory;
using Player;
using Sounds;
using World.Zones.Quests;

namespace UI.Commands
{
    public class PurchaseQuestUpgradeCMD
    {
        private QuestModel questModel;
        private int levelsToAdd;

        public PurchaseQuestUpgradeCMD(QuestModel questModel, int levelsToAdd)
        {
            this.questModel = questModel;
            this.levelsToAdd = levelsToAdd;
        }

        public void Execute()
        {
            // The cost is read before SetLevel, so the charge uses the quoted price. Only this one
            // NextLevelCost value is subtracted, whatever levelsToAdd is.
            double nextLevelCost = questModel.NextLevelCost;
            questModel.SetLevel(questModel.Level + levelsToAdd);
            
            AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel.GoldCurrencyAmount -= nextLevelCost;

            SoundController.PlaySoundClip("Cash Spent");
        }
    }
}
