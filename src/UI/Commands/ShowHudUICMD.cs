/*
 * On its first run this builds the HUD view from its prefab under the app context object and
 * registers a new HUD controller with the container and the root UI controller. Once a controller
 * is registered, the command does nothing, and it never calls a show method itself.
 */
using UI.Hud;

namespace UI.Commands
{
	using System;
	using DIFramework;
	using AppContext = DIFramework.AppContext;
	using UnityEngine;

	public class ShowHudUICMD
	{
		public ShowHudUICMD()
		{
		}

		public void Execute()
		{
			HudUIController hudUIController = null;
			if (!AppContext.Container.HasRegisteredInstance<HudUIController>())
			{
				HudUIView hudUIViewPrefab = Resources.Load<HudUIView>("UIViewPrefabs/HudUIView");
				var hudUIView = UnityEngine.Object.Instantiate<HudUIView>(hudUIViewPrefab);
				hudUIView.transform.SetParent(AppContext.Instance.transform, false);
				hudUIController = new HudUIController(hudUIView);
				AppContext.Container.RegisterInstance<HudUIController>(hudUIController);
				AppContext.Container.GetRegisteredInstance<RootUIController>().RegisterUIController(hudUIController);
			}
		}
	}
}
