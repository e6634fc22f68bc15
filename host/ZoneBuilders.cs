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

				cityView.GuildhallZoneViews = new GuildhallZoneView[city.GetProperty("GuildhallModels").GetArrayLength()];
				for (int i = 0; i < cityView.GuildhallZoneViews.Length; i++)
				{
					GuildhallZoneView hallView = new GameObject("Guildhall" + i).AddComponent<GuildhallZoneView>();
					hallView.transform.SetParent(cityView.GuildHallsContainer, false);
					hallView.transform.localPosition = new Vector3(-10 - 10 * i, 0, 0);
					cityView.GuildhallZoneViews[i] = hallView;
				}

				cityView.QuestNodeZoneViews = new QuestNodeZoneView[city.GetProperty("QuestNodeModels").GetArrayLength()];
				for (int i = 0; i < cityView.QuestNodeZoneViews.Length; i++)
				{
					QuestNodeZoneView nodeView = new GameObject("QuestNode" + nodeIndex).AddComponent<QuestNodeZoneView>();
					nodeView.transform.SetParent(questNodes, false);
					nodeView.transform.localPosition = new Vector3(cityView.transform.localPosition.x + 30 * (i + 1), 0, 10 * (nodeIndex++ % 2));
					GameObject nodeMesh = new GameObject("Mesh");
					nodeMesh.transform.SetParent(nodeView.transform, false);
					nodeView.MeshFilter = nodeMesh.AddComponent<MeshFilter>();
					nodeView.MeshRenderer = nodeMesh.AddComponent<MeshRenderer>();
					cityView.QuestNodeZoneViews[i] = nodeView;
				}
			}
		}
	}
}
