/*
 * A scene component for a guildhall that carries inspector tuning values. In Awake, it creates the
 * floating data panel from a Resources prefab as its child: rotated, mirrored on X, raised and
 * initially hidden. The mesh renderer and filter are fetched lazily. After a mesh is applied,
 * SetMeshComplete pushes the panel outward by the mesh's Z extent plus the panel's height.
 * GetWorldPosition gives returning guildians their destination.
 */
using Inventory.Guildians;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace World.Zones.Guildhalls
{
	[RequireComponent(typeof(MeshRenderer))]
	[RequireComponent(typeof(MeshFilter))]
	public class GuildhallZoneView : MonoBehaviour
	{
		public const float GUILDHALL_UI_Y_POSITION = 3;
		public const float GUILDHALL_UI_X_SCALE = -1;
		public const float GUILDHALL_UI_X_ROTATION = -90;

		[Range(1, 100)]
		public int MaxCapacity = 100;
		[Range(1, 100)]
		public int StartingCapacity = 1;
		public double CapacityInitialCost = 1;
		public double CapacityIncreaseCostPerLevel = 1;

		[Range(1, 100)]
		public int MinSpawnTurns = 2;
		[Range(1, 100)]
		public int InitialSpawnTurns = 2;
		public double SpawnTimeInitialCost = 1;
		public double SpawnTimeIncreaseCostPerLevel = 1;

		[HideInInspector]
		public GuildhallZoneDataView GuildhallZoneDataView;

		[Header("")]
		public Button GuildhallUIButton;
		[HideInInspector]
		public GuildianType GuildianType = GuildianType.All;

		private MeshRenderer meshRenderer;
		private MeshFilter meshFilter;
		private Transform transformRef;

		public MeshRenderer MeshRenderer
		{
			get
			{
				if (meshRenderer == null)
				{
					meshRenderer = GetComponent<MeshRenderer>();
				}
				return meshRenderer;
			}
		}

		public MeshFilter MeshFilter
		{
			get
			{
				if (meshFilter == null)
				{
					meshFilter = GetComponent<MeshFilter>();
				}
				return meshFilter;
			}
		}

		void Awake()
		{
			transformRef = transform;
			// Keeps the inspector's starting capacity from exceeding the maximum.
			if (StartingCapacity > MaxCapacity)
			{
				StartingCapacity = MaxCapacity;
			}
			GuildhallZoneDataView dataViewPrefab = Resources.Load<GuildhallZoneDataView>(GuildhallModel.RESOURCE_PATH + "prefabs/GuildhallNodeDataView");
			GuildhallZoneDataView = Instantiate(dataViewPrefab, transform, false);
			GuildhallZoneDataView.transform.localRotation = Quaternion.Euler(GUILDHALL_UI_X_ROTATION, 0, 0);
			// An X scale of -1 mirrors the panel horizontally.
			GuildhallZoneDataView.transform.localScale = new Vector3(GUILDHALL_UI_X_SCALE, 1, 1);
			GuildhallZoneDataView.transform.localPosition = new Vector3(0, GUILDHALL_UI_Y_POSITION, 0);
			GuildhallZoneDataView.gameObject.SetActive(false);
		}

		//Receptions from commands

		public void SetMeshComplete()
		{
			if(GuildhallZoneDataView != null)
			{
				Vector3 lPos = GuildhallZoneDataView.transform.localPosition;
				// Z is rebuilt from zero on each call, so repeated calls do not accumulate. A mesh
				// extent of 1.5 and a panel height of 2 give z = 3.5.
				lPos.z = 0;
				lPos.z += MeshRenderer.bounds.extents.z;
				lPos.z += ((RectTransform)GuildhallZoneDataView.transform).sizeDelta.y;
				GuildhallZoneDataView.transform.localPosition = lPos;
			}
		}

		//Reception from controller

		public Vector3 GetWorldPosition()
		{
			// transformRef is set in Awake, so this needs the component to have woken first.
			return transformRef.position;
		}
	}
}
