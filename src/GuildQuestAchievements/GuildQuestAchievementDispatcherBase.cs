/*
 * Base for achievement dispatchers. It holds the loaded models, names the resource subfolder they
 * load from, and raises DispatchUpdate for a model when a subclass reports progress or completion.
 */
using System;
using System.Collections.Generic;

namespace GuildQuestAchievements
{
	public abstract class GuildQuestAchievementDispatcherBase
	{
		public List<GuildQuestAchievementModel> AchievementModels = new List<GuildQuestAchievementModel>();

		public abstract string DataResourceSubFolder { get; }

		public event Action<GuildQuestAchievementModel> DispatchUpdate;

		public void AddAchievementModel(GuildQuestAchievementModel model)
		{
			AchievementModels.Add(model);
		}

		public void SortAchievementModelList()
		{
			// Sorts ascending by the integer value of each model's achievement field.
			AchievementModels.Sort(delegate (GuildQuestAchievementModel p1, GuildQuestAchievementModel p2)
			{
				return ((int)p1.achievement).CompareTo((int)p2.achievement);
			});
		}

		public abstract void ForceCheckAchievements();

		protected bool hasListeners()
		{
			return DispatchUpdate != null;
		}

		protected void dispatchUpdate(GuildQuestAchievementModel model)
		{
			// With no subscribers an update is dropped, not queued.
			if (hasListeners())
			{
				this.DispatchUpdate(model);
			}
		}
	}
}
