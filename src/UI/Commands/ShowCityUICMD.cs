namespace UI.Commands
{
	using System;
	using DIFramework;
	using AppContext = DIFramework.AppContext;
	using TouchToMoveCam;
	using UI.City;
	using UnityEngine;
	using global::World.Zones.Cities;
	using global::World.Commands;


	public class ShowCityUICMD
	{
		const float ZONE_CAMERA_HEIGHT = 65;
		const float FOCUS_TWEEN_TIME_SEC = .3f;

	
		CityModel cityModel;
		CityZoneView cityZoneView;
		CityUIController cityUIController;
		Camera zoneCamera;

		
		public ShowCityUICMD(CityModel cityModel, CityZoneView cityZoneView)
		{
			this.cityModel = cityModel;
			this.cityZoneView = cityZoneView;
		}
		
		static readonly Vector2 SCREEN_SPACE_OFFSET_NORMALIZED = new Vector2(0.65f,0.5f);
		public void Execute()
		{
			if (!AppContext.Container.HasRegisteredInstance<CityUIController>())
			{
				CityUIView cityUIViewPrefab = Resources.Load<CityUIView>("UIViewPrefabs/CityUIView");
				CityUIView cityUIView = UnityEngine.Object.Instantiate<CityUIView>(cityUIViewPrefab);
				cityUIView.transform.SetParent(AppContext.Instance.transform, false);
				cityUIView.gameObject.SetActive(false);
				cityUIController = new CityUIController(cityUIView);
				AppContext.Container.RegisterInstance<CityUIController>(cityUIController);
				AppContext.Container.GetRegisteredInstance<RootUIController>().RegisterUIController(cityUIController);
			}
			else
			{
				cityUIController = AppContext.Container.GetRegisteredInstance<CityUIController>();
			}
			
			zoneCamera = UnityEngine.Object.FindObjectOfType<TouchToMoveCamera>().Camera;
			cityUIController.OriginalCameraPosition = zoneCamera.transform.position;

			// Focus on the center of all rendered parts of the city.
			Bounds cityBounds = new Bounds();
			cityBounds.center = cityZoneView.transform.position;
			buildBoundsFromChildren(cityZoneView.transform, ref cityBounds);
			new FocusCameraOnZoneTransform(zoneCamera, cityBounds.center, SCREEN_SPACE_OFFSET_NORMALIZED, ZONE_CAMERA_HEIGHT, FOCUS_TWEEN_TIME_SEC, onFocusCompleted).Execute();
		}
		
		private void buildBoundsFromChildren(Transform transform, ref Bounds bounds)
		{
			if (transform.GetComponent<MeshRenderer>() != null)
			{
				bounds.Encapsulate(transform.position);
			}
			for (int i = 0; i < transform.childCount; i++)
			{
				buildBoundsFromChildren(transform.GetChild(i), ref bounds);
			}
		}
		
		private void onFocusCompleted()
		{
			cityUIController.SetCityModelAndGuildhallAnchoredPositions(cityModel, getGuildhallAnchoredCoords(cityZoneView));
			cityUIController.ShowView();
		}
		
		/// <summary>
		/// Returns the anchored position for each guildhall in a zone. These positions update relative
		/// to the canvas scaler (so they should stay in a constant position while the camera moves). The 
		/// GuildhallView will use these to set its anchor position.
		/// </summary>
		private Vector3[] getGuildhallAnchoredCoords(CityZoneView cityZoneView)
		{
			Vector3[] anchoredPositions = new Vector3[cityZoneView.GuildhallZoneViews.Length];
			Vector2 referenceResolution = cityUIController.CityUIView.CanvasScaler.referenceResolution;
			for (int i = 0; i < cityZoneView.GuildhallZoneViews.Length; i++)
			{
				// Returns (0,0) for bottom left of screen, (1,1) for top right, and (.5,.5) for center.
				Vector3 screenPoint = zoneCamera.WorldToViewportPoint(cityZoneView.GuildhallZoneViews[i].transform.position);
				
				// Convert to viewport space with 0,0 at the center for use with anchored positions.
				Vector3 anchoredPosition = new Vector3((screenPoint.x - .5f) * referenceResolution.x, (screenPoint.y - .5f) * referenceResolution.y, 1);
				anchoredPositions[i] = anchoredPosition;
			}
			return anchoredPositions;
		}
	}
}
