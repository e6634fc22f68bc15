/*
 * Creates the world services and registers them in the dependency container. A new WorldModel is
 * registered first, and the WorldController is built on that same model. The
 * GuildianMovementController and SaveGameController follow.
 */
using System;
using DIFramework;
using World.Zones.Guildians.Movement;
using SaveGame;

namespace World.Commands 
{
    public class SetupWorldCMD
    {
        public SetupWorldCMD()
        {
        }

        public void Execute()
        {
            WorldModel worldModel = new WorldModel();
            AppContext.Container.RegisterInstance<WorldModel>(worldModel);
            // The WorldController constructor reads CatalogModel and PlayerModel from the
            // container and builds the owned zones immediately, so those must already be
            // registered.
            AppContext.Container.RegisterInstance<WorldController>(new WorldController(worldModel));
            AppContext.Container.RegisterInstance<GuildianMovementController>(new GuildianMovementController());
            AppContext.Container.RegisterInstance<SaveGameController>(new SaveGameController());
        }
    }
}
