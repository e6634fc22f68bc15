/*
 * Creates the companion stats updater, registers that instance in the dependency container, then
 * has it refresh the buffs of every companion item model.
 */
using System;

namespace Inventory.Guildians.Commands
{
    public class SetupGuildianItemStatsUpdaterCMD
    {
        public SetupGuildianItemStatsUpdaterCMD()
        {
        }

        public void Execute()
        {
            GuildianItemStatsUpdateController statsUpdateController = new GuildianItemStatsUpdateController();
            DIFramework.AppContext.Container.RegisterInstance<GuildianItemStatsUpdateController>(statsUpdateController);
            statsUpdateController.UpdateBuffsForAllGuildianItemModels();
        }
    }


}
