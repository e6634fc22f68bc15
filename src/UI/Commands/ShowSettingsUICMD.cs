/*
 * Shows the settings panel. The first time, it builds the panel's view from its prefab under the
 * app context object and registers a new controller with the container and the root UI controller.
 * After that it reuses the registered controller.
 */
namespace UI.Commands
{
	using DIFramework;
	using UnityEngine;
	using UI.Settings;

	public class ShowSettingsUICMD
	{		
		public ShowSettingsUICMD()
		{
		}
		
		public void Execute()
		{	
			SettingsUIController settingsUIController = null;
			if (!AppContext.Container.HasRegisteredInstance<SettingsUIController>())
			{
				SettingsUIView settingsUIViewPrefab = Resources.Load<SettingsUIView>("UIViewPrefabs/SettingsUIView");
				SettingsUIView settingsUIView = UnityEngine.Object.Instantiate<SettingsUIView>(settingsUIViewPrefab);
				settingsUIView.transform.SetParent(AppContext.Instance.transform, false);
				settingsUIController = new SettingsUIController(settingsUIView);
				AppContext.Container.RegisterInstance<SettingsUIController>(settingsUIController);
				AppContext.Container.GetRegisteredInstance<RootUIController>().RegisterUIController(settingsUIController);
			}
			else
			{
				settingsUIController = AppContext.Container.GetRegisteredInstance<SettingsUIController>();
			}

			settingsUIController.ShowView();
		}
	}
}
