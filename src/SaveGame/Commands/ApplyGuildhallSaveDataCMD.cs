/*
 * Restores guildhall state from save data onto the active zones. It first indexes the player's
 * owned guildians by GuildianType. For each active zone with save entries, it groups the entries
 * by city index and applies each city's entries by position to that city's guildhalls. Each
 * applied entry sets capacity and spawn turns, and equips an owned guildian if one has equips
 * left. Problems are logged and skipped instead of thrown.
 */
namespace SaveGame.Commands {
	using System.Collections.Generic;
	using DIFramework;
	using Inventory;
	using Inventory.Guildians;
	using Player;
	using UnityEngine;
	using World;
	using World.Zones;
	using World.Zones.Cities;
	using World.Zones.Guildhalls;

	/**
	 *	Applies the equipped Guildians in the Guildhalls from the last save.
	 */
	public class ApplyGuildhallSaveDataCMD {
		private ZoneGuildhallsSaveData zoneGuildhallsSaveData;
		private InventoryModel playerInventoryModel;
		private WorldModel worldModel;

		public ApplyGuildhallSaveDataCMD (ZoneGuildhallsSaveData zoneGuildhallsSaveData) {
			this.zoneGuildhallsSaveData = zoneGuildhallsSaveData;
			this.playerInventoryModel = AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel;
			this.worldModel = AppContext.Container.GetRegisteredInstance<WorldModel>();
		}

		public void Execute () {
			// A null result is handled by the check below, which leaves the owned-guildian map
			// empty.
			List<ItemModel> allGuildiansItemModelList = this.playerInventoryModel.GetAllItemsOfType<GuildianItemModel>();
			Dictionary<GuildianType, GuildianItemModel> guildianTypeToOwnedItemModelDict = new Dictionary<GuildianType, GuildianItemModel>();
			if (allGuildiansItemModelList != null) {
				for (int i = 0; i < allGuildiansItemModelList.Count; i++) {
					GuildianItemModel guildianItemModel = allGuildiansItemModelList[i] as GuildianItemModel;
					// Keeps the first item model of each type; later items of the same type are
					// ignored.
					if (!guildianTypeToOwnedItemModelDict.ContainsKey(guildianItemModel.GuildianType)) {
						guildianTypeToOwnedItemModelDict.Add(guildianItemModel.GuildianType, guildianItemModel);
					}
				}
			}

			for (int i = 0; i < this.worldModel.ActiveZoneModels.Count; i++) {
				ZoneModel currentZoneModel = this.worldModel.ActiveZoneModels[i];
				// Fetched again on each pass through the zone loop.
				Dictionary<string, GuildhallSaveData[]> guildhallSavesByZone = this.zoneGuildhallsSaveData.GetGuildhallSavesByZone();
				if (!guildhallSavesByZone.ContainsKey(currentZoneModel.ID)) {
					Debug.LogWarning("Guildhall Save Data doesn't exist for zone: " + currentZoneModel.ID + ".  Ignoring.");
					continue;
				}

				GuildhallSaveData[] zoneGuildhallSaveDataList = guildhallSavesByZone[currentZoneModel.ID];
				// Groups entries by CityIndex and keeps their save order. For example, entries
				// with city indexes 0, 1, 0 give city 0 the first and third entries, in that
				// order.
				Dictionary<int, List<GuildhallSaveData>> cityIndexToGuildhallSaveDataListMap = new Dictionary<int, List<GuildhallSaveData>>();
				for (int j = 0; j < zoneGuildhallSaveDataList.Length; j++) {
					if (!cityIndexToGuildhallSaveDataListMap.ContainsKey(zoneGuildhallSaveDataList[j].CityIndex)) {
						cityIndexToGuildhallSaveDataListMap.Add(zoneGuildhallSaveDataList[j].CityIndex, new List<GuildhallSaveData>());
					}

					cityIndexToGuildhallSaveDataListMap[zoneGuildhallSaveDataList[j].CityIndex].Add(zoneGuildhallSaveDataList[j]);
				}

				foreach (KeyValuePair<int, List<GuildhallSaveData>> kv in cityIndexToGuildhallSaveDataListMap) {
					int cityIndex = kv.Key;
					// Only the upper bound is checked here.
					if (cityIndex >= currentZoneModel.CityModels.Length) {
						Debug.LogWarning("Invalid city index " + cityIndex + " for Zone : " + currentZoneModel.ID + ". Ignoring.");
						continue;
					}

					CityModel currentCityModel = currentZoneModel.CityModels[cityIndex];
					List<GuildhallSaveData> cityGuildhallSaveDataList = kv.Value;

					if (cityGuildhallSaveDataList.Count > currentCityModel.GuildhallModels.Length) {
						Debug.LogWarning("City " + currentCityModel.ID + " has fewer Guilhalls than specified in save data (" + currentCityModel.GuildhallModels.Length + " vs " + cityGuildhallSaveDataList.Count + ").  Ignoring extras.");
					}

					// The smaller of the two counts. With 3 guildhalls and 5 entries, 3 are
					// applied; with 5 guildhalls and 2 entries, the last 3 guildhalls are left
					// unchanged.
					int numCityGuildhallsToApply = (currentCityModel.GuildhallModels.Length > cityGuildhallSaveDataList.Count) ? cityGuildhallSaveDataList.Count : currentCityModel.GuildhallModels.Length;
					for (int j = 0; j < numCityGuildhallsToApply; j++) {
						GuildhallModel guildhallModel = currentCityModel.GuildhallModels[j];
						// Capacity and spawn turns are set before the guildian checks, so they are
						// restored even when equipping is skipped.
						guildhallModel.CurrentCapacity = cityGuildhallSaveDataList[j].Capacity ;
						guildhallModel.SpawnTurns = cityGuildhallSaveDataList[j].SpawnTurns;


						// GuildianType.All marks a saved guildhall with no guildian, so only
						// capacity and spawn turns are restored for it.
						if (cityGuildhallSaveDataList[j].GuildianType != GuildianType.All) {
							if (!guildianTypeToOwnedItemModelDict.ContainsKey(cityGuildhallSaveDataList[j].GuildianType)) {
								Debug.LogWarning("Player doesn't own guildian " + cityGuildhallSaveDataList[j].GuildianType.ToString() + " specified in save data. Can't equip to Guildhall. Ignoring.");
								continue;
							}

							GuildianItemModel guildianItemModel = guildianTypeToOwnedItemModelDict[cityGuildhallSaveDataList[j].GuildianType];
							// Checked before each equip, and NumEquipped rises after each one, so
							// guildhalls asking for the same type all draw on the same item model.
							if (guildianItemModel.NumEquipableRemaining <= 0) { // if player doesn't have any equippables left continue
								Debug.LogWarning("Player has reached equippable limit for guildian " + cityGuildhallSaveDataList[j].GuildianType + " specified in save data.  Ignoring.");
								continue;
							}

							guildhallModel.GuildianItemModel = guildianItemModel;
							guildianItemModel.NumEquipped++;
						}
					}
				}
			}
		}
	}
}
