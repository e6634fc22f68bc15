/*
 * Completes LevelReached achievements when the player's level changes. It subscribes to
 * LevelUpdated at construction, and ForceCheckAchievements reruns the same check with the current
 * level.
 */
using DIFramework;
using Player;

namespace GuildQuestAchievements.Dispatchers
{
	public class PlayerLevelAchievementDispatcher : GuildQuestAchievementDispatcherBase
	{
		public PlayerLevelAchievementDispatcher()
		{
			PlayerLevelModel playerLevel = AppContext.Container.GetRegisteredInstance<PlayerModel>().PlayerLevelModel;
			playerLevel.LevelUpdated += PlayerLevelUpdated;
		}

		public override string DataResourceSubFolder
		{
			get
			{
				return "Level/";
			}
		}

		private void PlayerLevelUpdated(double newLevel)
		{
			// The compared level is one more than the value received: a reported 4 is checked as
			// 5, so a model with maxValue 5 gets indicateValue 5 and is completed.
			newLevel++;
			for (int i = 0; i < this.AchievementModels.Count; ++i)
			{
				if (!AchievementModels[i].completed && AchievementModels[i].AchievementActionType == AchievementActionType.LevelReached)
				{
					// As in the rare-item check, a matching nonzero indicateValue only sends an
					// update without completing.
					if (AchievementModels[i].indicateValue != 0 && AchievementModels[i].indicateValue == newLevel)
					{
						this.dispatchUpdate(AchievementModels[i]);
					}
					else if (AchievementModels[i].maxValue <= newLevel)
					{
						AchievementModels[i].indicateValue = (uint)newLevel;
						this.dispatchUpdate(AchievementModels[i]);
						AchievementModels[i].completed = true;
					}
				}
			}
		}

		public override void ForceCheckAchievements()
		{
			// Passes the current Level, which also goes through the increment in
			// PlayerLevelUpdated.
			PlayerLevelUpdated(AppContext.Container.GetRegisteredInstance<PlayerModel>().PlayerLevelModel.Level);
		}
	}
}
