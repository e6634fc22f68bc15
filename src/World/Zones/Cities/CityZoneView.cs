/*
 * Unity component for a city in the zone. It holds the city button and the guildhall and quest
 * node views. It lazily finds or creates named child objects for the city mesh and for the
 * guildhall container, and it caches its transform for position lookups.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using World.Zones.Guildhalls;
using World.Zones.Quests;

namespace World.Zones.Cities 
{
	public class CityZoneView : MonoBehaviour 
	{
		public const string GUILD_HALLS_CONTAINER_NAME = "Guildhalls";
		public const string MESH_TRANSFORM_NAME = "MeshView";

		public CityViewSize CityViewSize;

		/// <summary>
		/// Hidden in the Inspector. It defaults to an empty array so loops over its Length run zero
		/// times when no guildhalls are set.
		/// </summary>
		[HideInInspector] public GuildhallZoneView[] GuildhallZoneViews = new GuildhallZoneView[0];

		[Header("")]
		public Button CityUIButton;

		[Header("Quests")]
		public QuestNodeZoneView[] QuestNodeZoneViews = new QuestNodeZoneView[0];

		private GameObject meshContainerGameObject;
		/// <summary>
		/// On first access, searches the direct children for one named MESH_TRANSFORM_NAME and
		/// caches it. If none exists, it creates an empty child with that name; SetParent with
		/// false keeps its default local transform, so it sits at the city's origin.
		/// </summary>
		public GameObject MeshContainerGameObject
		{
			get
			{
				if (meshContainerGameObject == null)
				{
					for (int i = 0; i < transform.childCount; i++)
					{
						if (transform.GetChild(i).name == MESH_TRANSFORM_NAME)
						{
							meshContainerGameObject = transform.GetChild(i).gameObject;
							return meshContainerGameObject;
						}
					}

					meshContainerGameObject = new GameObject(MESH_TRANSFORM_NAME);
					meshContainerGameObject.transform.SetParent(transform, false);
				}

				return meshContainerGameObject;
			}
		}

		private MeshFilter meshFilter;
		/// <summary>
		/// Taken from the mesh container child. GetComponent returns null if that child has no
		/// MeshFilter, for example when the container was freshly created; a null result is not
		/// cached, so the lookup is retried on the next access.
		/// </summary>
		public MeshFilter MeshFilter
		{
			get
			{
				if (meshFilter == null)
				{
					meshFilter = MeshContainerGameObject.GetComponent<MeshFilter>();
				}

				return meshFilter;
			}
		}

		private MeshRenderer meshRenderer;
		public MeshRenderer MeshRenderer
		{
			get
			{
				if (meshRenderer == null)
				{
					meshRenderer = MeshContainerGameObject.GetComponent<MeshRenderer>();
				}

				return meshRenderer;
			}
		}

		private Transform guildHallsContainer;
		/// <summary>
		/// Same find-or-create pattern as MeshContainerGameObject, using the
		/// GUILD_HALLS_CONTAINER_NAME child.
		/// </summary>
		public Transform GuildHallsContainer
		{
			get
			{
				if (guildHallsContainer == null)
				{
					for (int i = 0; i < transform.childCount; i++)
					{
						if (transform.GetChild (i).name == GUILD_HALLS_CONTAINER_NAME)
						{
							guildHallsContainer = transform.GetChild (i);
							return guildHallsContainer;
						}
					}

					GameObject newContainerGO = new GameObject (GUILD_HALLS_CONTAINER_NAME);
					newContainerGO.transform.SetParent (transform, false);
					guildHallsContainer = newContainerGO.transform;
				}

				return guildHallsContainer;
			}
		}

		private Transform transformRef;

		private void Awake()
		{
			// The parent Canvas must have an event camera; without one, Awake throws.
			if (GetComponentInParent<Canvas>().worldCamera == null)
			{
				throw new Exception("CityZoneView parent Canvas must have an Event Camera specified.");
			}

			transformRef = transform;
		}

		public Vector3 GetWorldPosition()
		{
			// Reads the transform cached in Awake, so it returns the current world position even
			// after the city moves.
			return transformRef.position;
		}
	}
}
