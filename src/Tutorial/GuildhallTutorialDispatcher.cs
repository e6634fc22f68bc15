/*
 * Hooks into every guildhall in every city of each active zone, and of zones added later.
 * Equipping a guildian then dispatches matching tutorial actions. A match needs Param1 equal to
 * the zone ID and Param2 equal to the city's zone-based index, where -1 means any city.
 */
using DIFramework;
using Inventory.Guildians;
using World.Zones;
using World;

namespace Tutorial
{
	public class GuildhallTutorialDispatcher : TutorialDispatcherBase
	{
		public GuildhallTutorialDispatcher()
		{
			var activeZoneModels = AppContext.Container.GetRegisteredInstance<WorldModel>().ActiveZoneModels;
			for (int i = 0; i < activeZoneModels.Count; i++) {
				ListenToGuildianEquippedChanged(activeZoneModels[i]);
			}


			var worldModel = AppContext.Container.GetRegisteredInstance<WorldModel>();
			worldModel.ZoneModelAdded += ListenToGuildianEquippedChanged;
		}
		
		
		public override string DataResourceSubFolder {
			get {
				return "Guildhalls/";
			}
		}

		private void ListenToGuildianEquippedChanged(ZoneModel zoneModel) {
			for (int i = 0; i < zoneModel.CityModels.Length; i++) {
				for (int j = 0; j < zoneModel.CityModels[i].GuildhallModels.Length; j++) {
					// Copies i so each lambda captures its own city index, because a for loop's
					// variable is shared by every iteration's closures.
					int cityIndex = i;
					// The handlers are anonymous lambdas, so they can't be unsubscribed later.
					zoneModel.CityModels[cityIndex].GuildhallModels[j].GuildianEquipped += (GuildianItemModel guildianModel) => {
						OnGuildianEquipped(zoneModel.ID, zoneModel.CityModels[cityIndex].ZoneBasedIndex);
					};
				}
			}
		}

		private void OnGuildianEquipped(string zoneID, int zoneBasedIndex)
		{
			if (hasListeners()) {
				for (int i = 0; i < TutorialActionModels.Count; i++)
				{
					if (!playerTutorialProgressData.IsStepComplete(TutorialActionModels[i].TutorialStep) && 
					    TutorialActionModels[i].Param1 == zoneID) 
					{
						// Param2 set to 2 matches only the city with zone-based index 2, while -1
						// matches every city in the zone.
						if (TutorialActionModels[i].Param2 == zoneBasedIndex || TutorialActionModels[i].Param2 == -1)
						{
						    dispatchTutorialBlock(TutorialActionModels[i]);
						}
					}
				}
			}
		}
	}
}
