/*
 * Puts a quest on a quest node at level 0 and charges its initial cost. The quest is reset before
 * being assigned. The gold is subtracted without any affordability check, so callers must confirm
 * the balance first. A "Cash Spent" sound plays afterward.
 */
using DIFramework;
using World.Zones.Quests;
using Inventory;
using Player;
using Sounds;

namespace UI.Commands
{
    public class PurchaseQuestCMD
    {
        private QuestNodeModel questNodeModel;
        private QuestModel questModel;

        public PurchaseQuestCMD(QuestNodeModel questNodeModel, QuestModel questModel)
        {
            this.questNodeModel = questNodeModel;
            this.questModel = questModel;
        }

        public void Execute()
        {
            questModel.Reset();
            questNodeModel.CurrentQuestModel = questModel;
            questNodeModel.CurrentQuestModel.SetLevel(0);
            // The gold setter is assigned through the shared player model, so any listeners on
            // that amount see the new balance.
            AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel.GoldCurrencyAmount -= questModel.InitialCost;

            SoundController.PlaySoundClip("Cash Spent");
        }
    }
}
