using GuildQuestAnalytics;
using World.Zones;
using World.Zones.Quests;

namespace UI.Commands
{
	public class UpdateQuestNodePrereqsCMD
	{
		private AnalyticsController analyticsController;
		private ZoneController currentZoneController;
		private QuestNodeModel updatedQuestNodeModel;
		
		public UpdateQuestNodePrereqsCMD(ZoneController currentZoneController, QuestNodeModel updatedQuestNodeModel) 
		{
			analyticsController = DIFramework.AppContext.Container.GetRegisteredInstance<AnalyticsController>();
			this.currentZoneController = currentZoneController;
			this.updatedQuestNodeModel = updatedQuestNodeModel;
		}
		
		public void Execute()
		{
			// If the node doesn't have a quest model yet, exit early.
			if (updatedQuestNodeModel.CurrentQuestModel == null) 
			{
				return;
			}

			for (int i = 0; i < currentZoneController.AllQuestNodeControllersInZone.Count; i++) 
			{
				QuestNodeModel nodeModel = currentZoneController.AllQuestNodeControllersInZone[i].QuestNodeModel;
				
				// Ignore nodes that are already unlocked. 
				if (!nodeModel.Unlocked) 
				{
					bool allPrereqNodesMet = true;

					// For each prereq node check to see if the trigger should be set to true for these prereqs.
					for (int j = 0; j < nodeModel.QuestNodePrereqModels.Length; j++) 
					{
						// If the requirement hasn't been met yet, check to see if this is a matching node and checks out against the prereq req's. 
						if (!nodeModel.QuestNodePrereqModels[j].requirmentMet && 
							nodeModel.QuestNodePrereqModels[j].QuestNodeZoneBasedIndex == updatedQuestNodeModel.ZoneBasedIndex && 
							nodeModel.QuestNodePrereqModels[j].ZeroBasedMinLevel <= updatedQuestNodeModel.CurrentQuestModel.Level)
						{
							nodeModel.QuestNodePrereqModels[j].requirmentMet = true;
						}

						allPrereqNodesMet &= nodeModel.QuestNodePrereqModels[j].requirmentMet;
					}

					nodeModel.Unlocked = allPrereqNodesMet;

					// Analytic event for node unlocks.
					if (allPrereqNodesMet) 
					{
						AnalyticEvent analyticEvent = new AnalyticEvent("QuestUnlocked");

						analyticEvent.AddInformation("ZoneIndex", nodeModel.ParentZoneIndex);
						analyticEvent.AddInformation("NodeIndex", nodeModel.ZoneBasedIndex);

						analyticsController.SendMessage(analyticEvent);
					}
				}
			}
		}
	}
}
