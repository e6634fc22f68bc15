/*
 * Creates the achievement controller and its three dispatchers once. The controller is registered
 * first because each SetupAchievementDispatcherCMD fetches it in its constructor. A second Execute
 * throws instead of creating another controller.
 */
using System;

using DIFramework;

using GuildQuestAchievements.Commands;
using GuildQuestAchievements.Dispatchers;

namespace GuildQuestAchievements
{
	public class SetupGuildQuestAchievementsCMD
	{
		public SetupGuildQuestAchievementsCMD()
		{
		}

		public void Execute()
		{
			if (!AppContext.Container.HasRegisteredInstance<GuildQuestAchievementController>())
			{
				AppContext.Container.RegisterInstance(new GuildQuestAchievementController());
				new SetupAchievementDispatcherCMD().Execute(new ZoneAchievementDispatcher());
				new SetupAchievementDispatcherCMD().Execute(new PlayerInventoryAchievementDispatcher());
				new SetupAchievementDispatcherCMD().Execute(new PlayerLevelAchievementDispatcher());
			}
			else
			{
				throw new Exception("Attempting to create the achievement controller a second time.");
			}
		}
	}
}
