/*
 * Registers a new FirstTimeItemRewardsController; its constructor reads the inventory service,
 * player model and catalog, so those must already be registered.
 */
using DIFramework;
using Player;

namespace Inventory.Commands
{
    public class SetupFirstTimeItemRewardControllerCMD
    {
        public SetupFirstTimeItemRewardControllerCMD() { }

        public void Execute()
        {
            AppContext.Container.RegisterInstance<FirstTimeItemRewardsController>(new FirstTimeItemRewardsController());
        }
    }
}
