/*
 * Builds the unlock checkers and the item unlock controllers that use them, then registers both
 * controllers in the container. Each checker hooks into its game events when it is constructed, so
 * the player, catalog, inventory service, world and analytics objects must already be registered.
 */
using DIFramework;
using Unlocks.ItemUnlockControllers;
using Unlocks.Player;
using Unlocks.Quests;
using World;

namespace Unlocks.Commands
{
    public class SetupItemUnlockControllersCMD
    {
        public SetupItemUnlockControllersCMD()
        {

        }

        public void Execute()
        {
            //cache the unlock types needed for the item unlockers
            QuestNodeLevelUnlockChecker questNodeLevelUnlockChecker = new QuestNodeLevelUnlockChecker();
            // Each checker goes to only one controller here. A controller rejects two checkers of
            // the same unlock type.
            QuestNodeCompleteUnlockChecker questNodeCompleteUnlockChecker = new QuestNodeCompleteUnlockChecker();
            PlayerLevelUnlockChecker playerLevelUnlockChecker = new PlayerLevelUnlockChecker();

            //set up each ItemUnlockController with its signifigent unlock types
            BuffCardSlotsUnlockController buffCardSlotsUnlockController = new BuffCardSlotsUnlockController(new UnlockCheckerBase[]{ questNodeLevelUnlockChecker, playerLevelUnlockChecker });
            AppContext.Container.RegisterInstance<BuffCardSlotsUnlockController>(buffCardSlotsUnlockController);

            ZoneKeyUnlockController zoneKeyUnlockController = new ZoneKeyUnlockController(new UnlockCheckerBase[] { questNodeCompleteUnlockChecker });
            AppContext.Container.RegisterInstance<ZoneKeyUnlockController>(zoneKeyUnlockController);
        }

    }

}
