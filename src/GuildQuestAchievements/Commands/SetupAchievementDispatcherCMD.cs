/*
 * Fills an achievement dispatcher with model assets and registers it. Execute loads every model
 * under "Achievements/" plus the dispatcher's subfolder, adds the models and sorts them. It then
 * registers the dispatcher with the achievement controller and registers it in the dependency
 * container.
 */
using DIFramework;
using Inventory;

namespace GuildQuestAchievements.Commands
{
	public class SetupAchievementDispatcherCMD
	{
		GuildQuestAchievementController guildQuestAchievementController;

		public SetupAchievementDispatcherCMD()
		{
			// The controller must already be registered before this command is constructed.
			guildQuestAchievementController = AppContext.Container.GetRegisteredInstance<GuildQuestAchievementController>();
		}

		static string ACHIEVEMENT_DATA_FOLDER_LOCATION = "Achievements/";

		public void Execute<T>(T achievementDispatcher)
			where T : GuildQuestAchievementDispatcherBase
		{
			GuildQuestAchievementModel[] achievementModels = UnityEngine
				.Resources
				.LoadAll<GuildQuestAchievementModel>(ACHIEVEMENT_DATA_FOLDER_LOCATION + achievementDispatcher.DataResourceSubFolder);
			for (int i = 0; i < achievementModels.Length; i++)
			{
				achievementDispatcher.AddAchievementModel(achievementModels[i]);
			}
			achievementDispatcher.SortAchievementModelList();

			guildQuestAchievementController.RegisterAchievementDispatcher(achievementDispatcher);

			AppContext.Container.RegisterInstance(achievementDispatcher);
		}
	}
}
