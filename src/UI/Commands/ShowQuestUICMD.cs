/*
 * Opens the quest panel for one quest node. On first use it creates and registers the shared quest
 * UI controller, with its view starting inactive. It then tweens the zone camera toward the node,
 * and only after the tween finishes does it pass the node model to the controller and show the
 * view.
 */
using Inventory;
using UI.Quests;

namespace UI.Commands
{
	using DG.Tweening;
	using System;
	using DIFramework;
	using AppContext = DIFramework.AppContext;
	using TouchToMoveCam;
	using UnityEngine;
	using global::World.Commands;
	using global::World.Zones;
	using global::World.Zones.Quests;

	public class ShowQuestUICMD
	{
		const float FOCUS_TWEEN_TIME_SEC = .3f;
		const float ZONE_CAMERA_HEIGHT = 45;
		
		QuestNodeModel questNodeModel;
		QuestNodeZoneView questNodeZoneView;
		QuestUIController questUIController;
		/// <summary>
		/// When true, OriginalCameraPosition keeps the value stored by an earlier show instead of
		/// taking the camera's current position.
		/// </summary>
		bool retainPreviousCameraPosition;
		
		public ShowQuestUICMD(QuestNodeModel questNodeModel, QuestNodeZoneView questNodeZoneView, bool retainPreviousCameraPosition = false)
		{
			this.questNodeModel = questNodeModel;
			this.questNodeZoneView = questNodeZoneView;
			this.retainPreviousCameraPosition = retainPreviousCameraPosition;
		}
		
		/// <summary>
		/// Normalized screen point passed to the focus command for the node; an x of 0.68 lies
		/// right of the screen's center.
		/// </summary>
		static readonly Vector2 SCREEN_SPACE_OFFSET_NORMALIZED = new Vector2(0.68f,0.5f);
		public void Execute()
		{
			if (!AppContext.Container.HasRegisteredInstance<QuestUIController>())
			{
				QuestUIView questUIViewPrefab = Resources.Load<QuestUIView>("UIViewPrefabs/QuestUIView");
				QuestUIView questUIView = UnityEngine.Object.Instantiate<QuestUIView>(questUIViewPrefab);
				questUIView.transform.SetParent(AppContext.Instance.transform, false);
				// The view starts inactive and is shown only from onFocusCompleted, after the
				// camera move ends.
				questUIView.gameObject.SetActive(false);
				questUIController = new QuestUIController(questUIView);
				AppContext.Container.RegisterInstance<QuestUIController>(questUIController);
				AppContext.Container.GetRegisteredInstance<RootUIController>().RegisterUIController(questUIController);
			}
			else
			{
				questUIController = AppContext.Container.GetRegisteredInstance<QuestUIController>();
			}
			
			Camera zoneCamera = UnityEngine.Object.FindObjectOfType<TouchToMoveCamera>().Camera;
			if (!retainPreviousCameraPosition)
			{
				questUIController.OriginalCameraPosition = zoneCamera.transform.position;
			}
			new FocusCameraOnZoneTransform(zoneCamera, questNodeZoneView.transform.position, SCREEN_SPACE_OFFSET_NORMALIZED, ZONE_CAMERA_HEIGHT, FOCUS_TWEEN_TIME_SEC, onFocusCompleted).Execute();
		}
		
		private void onFocusCompleted()
		{
			questUIController.SetQuestNodeModel(questNodeModel);
			questUIController.ShowView();
		}
	}
}
