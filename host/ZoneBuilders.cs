// The zone scenes (zone0, zone1, ...) as the host builds them: an AdditiveAppSceneRoot and one ZoneView holding the
// zone camera, a Canvas whose worldCamera is that camera, the TouchToMoveCamera, the BlobShadowCam, and the city, guildhall and quest
// node views laid out from the zone's data (Resources/zoneN_ZoneEditorData.json), in the order the data lists them.
using System;
using System.IO;
using System.Text.Json;
using AppSceneManagement;
using TouchToMoveCam;
using UnityEngine;
using UnityEngine.SceneManagement;
using World.Zones;
using World.Zones.Cities;
using World.Zones.Guildhalls;
using World.Zones.Quests;
using ZENDARIX.BlobShadows;

namespace Host
{
	public static partial class SceneBuilders
	{
		static void RegisterZones()
		{
			foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), "zone*_ZoneEditorData.json"))
			{
				string zoneID = Path.GetFileName(file).Split('_')[0];
				SceneManager.Register(zoneID, () => BuildZone(file));
			}
		}

		static void BuildZone(string file)
		{
			JsonElement zone = JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("ZoneModel");
			new GameObject("AdditiveAppSceneRoot").AddComponent<AdditiveAppSceneRoot>();

			ZoneView zoneView = new GameObject("ZoneView").AddComponent<ZoneView>();
			zoneView.ID = zone.GetProperty("ID").GetString();
			zoneView.zoneTitle = zone.GetProperty("zoneTitle").GetString();

			Canvas canvas = new GameObject("Canvas").AddComponent<Canvas>();
			canvas.transform.SetParent(zoneView.transform, false);
			TouchToMoveCamera touchToMoveCamera = new GameObject("TouchToMoveCamera").AddComponent<TouchToMoveCamera>();
			touchToMoveCamera.transform.SetParent(canvas.transform, false);
			touchToMoveCamera.Camera.transform.position = new Vector3(0, 107, -60);
			touchToMoveCamera.Camera.transform.rotation = Quaternion.Euler(60, 0, 0);
			canvas.worldCamera = touchToMoveCamera.Camera;
			new GameObject("BlobShadowCam").AddComponent<BlobShadowCam>().transform.SetParent(zoneView.transform, false);

			Transform questNodes = new GameObject("QuestNodes").transform;
			questNodes.SetParent(canvas.transform, false);
			int cityIndex = 0, nodeIndex = 0;
			foreach (JsonElement city in zone.GetProperty("CityModels").EnumerateArray())
			{
				CityZoneView cityView = new GameObject(city.GetProperty("ID").GetString()).AddComponent<CityZoneView>();
				cityView.transform.SetParent(canvas.transform, false);
				cityView.transform.localPosition = new Vector3(cityIndex++ * 100, 0, 0);
				GameObject mesh = new GameObject(CityZoneView.MESH_TRANSFORM_NAME);
				mesh.AddComponent<MeshFilter>();
				mesh.AddComponent<MeshRenderer>();
				mesh.transform.SetParent(cityView.transform, false);

				JsonElement halls = city.GetProperty("GuildhallModels");
				cityView.GuildhallZoneViews = new GuildhallZoneView[halls.GetArrayLength()];
				int i = 0;
				foreach (JsonElement hall in halls.EnumerateArray())
				{
					GuildhallZoneView hallView = new GameObject("Guildhall" + i).AddComponent<GuildhallZoneView>();
					hallView.transform.SetParent(cityView.GuildHallsContainer, false);
					hallView.transform.localPosition = new Vector3(-10 - 10 * i, 0, 0);
					hallView.StartingCapacity = hall.GetProperty("InitialCapacity").GetInt32();
					hallView.MaxCapacity = hall.GetProperty("MaxCapacity").GetInt32();
					hallView.CapacityInitialCost = hall.GetProperty("CapacityInitialCost").GetDouble();
					hallView.CapacityIncreaseCostPerLevel = hall.GetProperty("CapacityIncreaseCostPerLevel").GetDouble();
					hallView.MinSpawnTurns = hall.GetProperty("MinSpawnTurns").GetInt32();
					hallView.InitialSpawnTurns = hall.GetProperty("InitialSpawnTurns").GetInt32();
					hallView.SpawnTimeInitialCost = hall.GetProperty("SpawnTimeInitialCost").GetDouble();
					hallView.SpawnTimeIncreaseCostPerLevel = hall.GetProperty("SpawnTimeIncreaseCostPerLevel").GetDouble();
					cityView.GuildhallZoneViews[i++] = hallView;
				}

				JsonElement nodes = city.GetProperty("QuestNodeModels");
				cityView.QuestNodeZoneViews = new QuestNodeZoneView[nodes.GetArrayLength()];
				i = 0;
				foreach (JsonElement node in nodes.EnumerateArray())
				{
					QuestNodeZoneView nodeView = new GameObject("QuestNode" + nodeIndex).AddComponent<QuestNodeZoneView>();
					nodeView.transform.SetParent(questNodes, false);
					nodeView.transform.localPosition = new Vector3(cityView.transform.localPosition.x + 30 * (i + 1), 0, 10 * (nodeIndex++ % 2));
					nodeView.Difficulty = node.GetProperty("Difficulty").GetInt32();
					GameObject nodeMesh = new GameObject("Mesh");
					nodeMesh.transform.SetParent(nodeView.transform, false);
					nodeView.MeshFilter = nodeMesh.AddComponent<MeshFilter>();
					nodeView.MeshRenderer = nodeMesh.AddComponent<MeshRenderer>();
					cityView.QuestNodeZoneViews[i++] = nodeView;
				}
			}
		}
	}
}
