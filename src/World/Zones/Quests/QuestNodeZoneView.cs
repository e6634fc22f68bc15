/*
 * Scene component for a quest node. On Awake it requires a world camera on the parent Canvas and
 * creates a hidden QuestNodeDataView child from Resources. It then clears the mesh, and
 * SetViewElements later applies the mesh and material and places the data view under it. It also
 * exposes the node's world position, its sibling index and its completion particles.
 */
namespace World.Zones.Quests
{
	using UnityEngine;
	using TouchToMoveCam;
	using System;
    using UnityEngine.UI;

    public class QuestNodeZoneView : MonoBehaviour
    {
        public const float QUEST_UI_Z_POSITION = -3f;

		public int Difficulty;
        public QuestModel[] AvailableQuests;
        public QuestNodePrerequisite[] QuestNodePrerequisites;

        public TouchToMoveCameraButton QuestNodeUIButton;

		[HideInInspector]
		public QuestNodeDataView QuestNodeDataView;
		[HideInInspector]
		public MeshRenderer MeshRenderer;
		[HideInInspector]
		public MeshFilter MeshFilter;
		[HideInInspector]
		public ParticleSystem CompletionParticles;
		[HideInInspector]
		public int ParticleEmissionAmount = 5;
		private Transform transformRef;

		public int ZoneBasedIndex
		{
			// The node's index is its position among its siblings, or -1 when it has no parent.
			get { return transform.parent == null ? -1 : transform.GetSiblingIndex(); }
		}

		public string AppliedMeshRendererName { get; private set; }

		private void Awake()
		{
			Canvas canvas = GetComponentInParent<Canvas>();

			if (canvas.worldCamera == null)
			{
				throw new System.Exception("QuestNodes parent Canvas must have an Event Camera specified.");
			}

			QuestNodeDataView prefab = Resources.Load<QuestNodeDataView>("Quests/prefabs/QuestNodeDataView");
			QuestNodeDataView = Instantiate(prefab, transform, false);
			QuestNodeDataView.gameObject.SetActive(false);
            // The transform is cached here for GetWorldPosition, so that method works only after
            // Awake.
            transformRef = transform;
			ClearMesh();
		}

		public void EmitCompletionParticles()
		{
			CompletionParticles.gameObject.SetActive(true);
			CompletionParticles.Emit(ParticleEmissionAmount);
		}

		public void SetViewElements(Material sharedMaterial, Mesh sharedMesh, string appliedMeshRendererName)
		{
			MeshRenderer.sharedMaterial = sharedMaterial;
			MeshFilter.sharedMesh = sharedMesh;
			AppliedMeshRendererName = appliedMeshRendererName;

			if (QuestNodeDataView != null)
			{
				Vector3 dataViewLocalPosition = Vector3.zero;
				dataViewLocalPosition.z = QUEST_UI_Z_POSITION;
				// Places the card below the mesh and in front of it on z. Example: with mesh
				// extents.z 0.5 and card height 1.2, the local position is (0, -1.7, -3).
				dataViewLocalPosition.y -= MeshRenderer.bounds.extents.z;
				dataViewLocalPosition.y -= ((RectTransform)QuestNodeDataView.transform).sizeDelta.y;
				QuestNodeDataView.transform.localPosition = dataViewLocalPosition;
			}
		}

		public void Reset()
		{
		}
		
		public Vector3 GetWorldPosition()
		{
				return transformRef.position;
		}

		public void ClearMesh()
		{
			MeshRenderer.sharedMaterial = null;
			MeshFilter.sharedMesh = null;
			AppliedMeshRendererName = null;
		}
    }
}
