/*
 * Looks up an item in the catalog by its ID and passes it to one shared first-time-item
 * controller. On first use it builds that controller's view from a prefab and registers the
 * controller with the container and with the root UI controller. Later runs reuse the registered
 * controller.
 */
using System;
using DIFramework;
using Inventory;
using Inventory.Commands;
using UI.FirstTimeItem;

namespace UI.Commands
{
	public class ShowFirstTimeItemViewCMD
	{
		private string mainItemID;
		private CatalogModel catalogModel;
		private FirstTimeItemUIController firstTimeItemUIController;
		
		public ShowFirstTimeItemViewCMD(string mainItemID)
		{
			this.mainItemID = mainItemID;
			// The catalog is resolved when the command is built, so CatalogModel must already be
			// registered at that point.
			catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
		}
		
		public void Execute()
		{
			if (!AppContext.Container.HasRegisteredInstance<FirstTimeItemUIController>())
			{
				FirstTimeItemUIView firstTimeItemUIViewPrefab = UnityEngine.Resources.Load<FirstTimeItemUIView>("UIViewPrefabs/FirstTimeItemUIView");
				FirstTimeItemUIView firstTimeItemUIView = UnityEngine.Object.Instantiate<FirstTimeItemUIView>(firstTimeItemUIViewPrefab);
				firstTimeItemUIController = new FirstTimeItemUIController(firstTimeItemUIView);
				AppContext.Container.RegisterInstance<FirstTimeItemUIController>(firstTimeItemUIController);
				AppContext.Container.GetRegisteredInstance<RootUIController>().RegisterUIController(firstTimeItemUIController);
			} 
			else
			{
				firstTimeItemUIController = AppContext.Container.GetRegisteredInstance<FirstTimeItemUIController>();
			}
			// The controller queues this item when its panel is visible or still spawning views,
			// so calls made close together are shown one after another.
			firstTimeItemUIController.SetupAndShowViewForItem(catalogModel.GetItemByID(mainItemID));
		}
	}
}
