/*
 * Shows the store only once the chest inventory scene is present. When no
 * ChestInventorySceneController is registered, it first runs the command that shows that scene and
 * continues in its callback; otherwise it continues at once.
 */
using System;

namespace UI.Commands
{
	using ChestInventory.Commands;
	using UI.Store;
	using UnityEngine;
	using DIFramework;
	public class ShowStoreUICMD
	{	
		public ShowStoreUICMD()
		{
		}
		
		public void Execute()
		{
			if (!AppContext.Container.HasRegisteredInstance<ChestInventory.ChestInventorySceneController>())
			{			
				// Show the vault.
				new ShowChestInventorySceneCMD(onVaultLoaded).Execute();
			}
			else
			{
				onVaultLoaded();
			}
		}

		private void onVaultLoaded()
		{
			// Unlike the other panels, the store view is not parented under the app context, and
			// its controller is not registered with the root UI controller.
			StoreUIController storeUIController = null;
			if (!AppContext.Container.HasRegisteredInstance<StoreUIController>())
			{
				StoreUIView storeUIViewPrefab = Resources.Load<StoreUIView>("UIViewPrefabs/StoreUIView");
				StoreUIView storeUIView = UnityEngine.Object.Instantiate<StoreUIView>(storeUIViewPrefab);
				storeUIController = new StoreUIController(storeUIView);
				AppContext.Container.RegisterInstance<StoreUIController>(storeUIController);
			}
			else
			{
				storeUIController = AppContext.Container.GetRegisteredInstance<StoreUIController>();
			}
			
			storeUIController.ShowView();
		}
	}
}
