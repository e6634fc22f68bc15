/*
 * Replaces the tutorial indicators shown for a TutorialActionModel. Execute destroys whatever the
 * caller's list holds, including each UI arrow's own material. It then builds a UI arrow and a
 * world arrow and/or ring as the model asks, and adds them to that same list for the next call.
 * Prefabs are loaded on first use and cached in static fields. Targets are found by GameObject
 * name, and a missing target throws.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Tutorial.Commands
{
	/// <summary>
	/// Setup tutorial prereq indicator views. 
	/// </summary>
	public static class SetupTutorialPrereqViewsSCMD
	{
		private const string TUTORIAL_WORLD_INDICATOR_RESOURCE_PATH = "Tutorials/Indicators/World/";
		private const string TUTORIAL_WORLD_ARROW_RESOURCE = "TutorialWorldArrow";
		private const string TUTORIAL_WORLD_RING_RESOURCE = "TutorialWorldRing";

		private const string TUTORIAL_UI_INDICATOR_RESOURCE_PATH = "Tutorials/Indicators/UI/";
		private const string TUTORIAL_UI_ARROW_RESOURCE = "TutorialUIArrow";

		/// <summary>
		/// The world arrow is placed at this absolute height, not at an offset from the target.
		/// </summary>
		private const float ARROW_Y_OFFSET = 15f;
		private const string UI_ARROW_SHADER_DIRECTION = "_Direction";

		/// <summary>
		/// Tilts the world arrow 70 degrees about X.
		/// </summary>
		private static readonly Quaternion ARROW_ROTATION = Quaternion.Euler(70f, 0f, 0f);


		/// <summary>
		/// Prefab references loaded on first use and shared by every call.
		/// </summary>
		private static GameObject WorldArrowResource = null;
		private static GameObject WorldRingResource = null;

		private static Image UIArrowResource = null;

		/// <summary>
		/// Setup tutorial prereq views for the given tutorial action model
		/// </summary>
		public static void Execute(TutorialActionModel tutorialActionModel, List<GameObject> indicatorViews) {

			for (int i = 0; i < indicatorViews.Count; i++) {
				// Null entries are skipped for the material lookup before the GameObject itself is
				// destroyed.
				Image uiArrow = indicatorViews[i] != null ? indicatorViews[i].GetComponent<Image>() : null;
				if (uiArrow != null) {
					// Each arrow got its own material in setupUIIndicators. Destroying the
					// GameObject doesn't free a material created with new Material, so it is
					// destroyed here.
					GameObject.Destroy(uiArrow.material);
				}
				GameObject.Destroy(indicatorViews[i]);
			}
			// Cleared after destruction so the list ends up holding only the indicators built
			// below.
			indicatorViews.Clear();

			// The UI arrow is built before the world indicators. If UI setup throws, no world
			// indicator is created and the list stays empty.
			setupUIIndicators(tutorialActionModel, indicatorViews);
			setupWorldIndicators(tutorialActionModel, indicatorViews);

		}

		private static void setupUIIndicators(TutorialActionModel tutorialActionModel, List<GameObject> indicatorViews) {
			string targetGameObjectName = tutorialActionModel.UIArrowIndicator.GameObjectName;
			// An empty name means the model wants no UI arrow.
			if (string.IsNullOrEmpty(targetGameObjectName))
				return;

			// GameObject.Find returns only active objects, so the target must be active when this
			// runs.
			var targetUIGO = GameObject.Find(targetGameObjectName);

			if (targetUIGO == null) {
				throw new System.Exception("Could not find target UI GameObject with name: " + targetGameObjectName + ", TutorialActionModel: " + tutorialActionModel.name);
			}

			// Searches up the hierarchy; the arrow must be placed under a Canvas.
			var canvas = targetUIGO.GetComponentInParent<Canvas>();
			if (canvas == null) {
				throw new System.Exception("GameObject " + targetGameObjectName + " must have a Canvas parent. TutorialActionModel: " + tutorialActionModel.name);	
			}

			if (UIArrowResource == null) {
				UIArrowResource = Resources.Load<Image>(TUTORIAL_UI_INDICATOR_RESOURCE_PATH + TUTORIAL_UI_ARROW_RESOURCE);
			}

			var uiArrow = GameObject.Instantiate(UIArrowResource);

			// Copy material for this one instance, otherwise if we change a field (on direction), 
			// it will change for all tutorial arrows (which is not desired behavior)
			uiArrow.material = new Material(uiArrow.material);

			// Passing false keeps the prefab's local values, so the arrow is placed relative to
			// the target.
			uiArrow.transform.SetParent(targetUIGO.transform, false);

			// Each direction sets both the rotation and the shader's direction vector. Right uses
			// no rotation and (1,0,0,0). An unlisted orientation leaves both as they are in the
			// prefab.
			switch (tutorialActionModel.UIArrowIndicator.UIArrowOrientation)
			{
				case UIArrowOrientation.Right:
					uiArrow.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
					uiArrow.material.SetVector(UI_ARROW_SHADER_DIRECTION, new Vector4(1f, 0f, 0f, 0f));
					break;
				case UIArrowOrientation.Left:
					uiArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
					uiArrow.material.SetVector(UI_ARROW_SHADER_DIRECTION, new Vector4(-1f, 0f, 0f, 0f));
					break;
				case UIArrowOrientation.Up:
					uiArrow.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
					uiArrow.material.SetVector(UI_ARROW_SHADER_DIRECTION, new Vector4(0f, 1f, 0f, 0f));
					break;
				case UIArrowOrientation.Down:
					uiArrow.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
					uiArrow.material.SetVector(UI_ARROW_SHADER_DIRECTION, new Vector4(0f, -1f, 0f, 0f));
					break;
			}

			indicatorViews.Add(uiArrow.gameObject);
		}

		private static void setupWorldIndicators(TutorialActionModel tutorialActionModel, List<GameObject> indicatorViews) {
			string targetGameObjectName = tutorialActionModel.WorldIndicator.GameObjectName;
			if (string.IsNullOrEmpty(targetGameObjectName))
				return;

			var targetGO = GameObject.Find(targetGameObjectName);
			
			if (targetGO == null) {
				throw new System.Exception("Could not find target world GameObject with name: " + targetGameObjectName + ", TutorialActionModel: " + tutorialActionModel.name);
			}
			
			// Both flags may be set, in which case an arrow and a ring are both added.
			if (tutorialActionModel.WorldIndicator.Arrow) {
				indicatorViews.Add(loadAndPlaceWorldArrow(targetGO));
			}
			if (tutorialActionModel.WorldIndicator.Ring) {
				indicatorViews.Add(loadAndPlaceWorldRing(targetGO));
			}
		}

		private static GameObject loadAndPlaceWorldArrow(GameObject targetGO) {
			if (WorldArrowResource == null) {
				// Loaded as a MeshRenderer, and its GameObject is cached.
				WorldArrowResource = Resources.Load<MeshRenderer>(TUTORIAL_WORLD_INDICATOR_RESOURCE_PATH + TUTORIAL_WORLD_ARROW_RESOURCE).gameObject;
			}
			var arrow = GameObject.Instantiate(WorldArrowResource);
			var position = targetGO.transform.position;
			// Keeps the target's x and z and replaces y. A target at (4,0,-2) puts the arrow at
			// (4,15,-2).
			position.y = ARROW_Y_OFFSET;
			
			arrow.transform.position = position;
			arrow.transform.rotation = ARROW_ROTATION;
				
			return arrow;
		}

		private static GameObject loadAndPlaceWorldRing(GameObject targetGO) {
			if (WorldRingResource == null) {
				WorldRingResource = Resources.Load<GameObject>(TUTORIAL_WORLD_INDICATOR_RESOURCE_PATH + TUTORIAL_WORLD_RING_RESOURCE);
			}

			var ring = GameObject.Instantiate(WorldRingResource);
			// The ring sits at the target's exact position, with no rotation set.
			ring.transform.position = targetGO.transform.position;
			
			return ring;
		}
	}
}
