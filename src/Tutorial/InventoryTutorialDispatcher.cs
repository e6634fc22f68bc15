/*
 * Dispatches tutorial actions when the inventory service grants an item. A match is an ItemEarned
 * action whose Param1 equals the granted item ID.
 */
using UnityEngine;
using DIFramework;
using Net.Services.Inventory;

namespace Tutorial
{
	public class InventoryTutorialDispatcher : TutorialDispatcherBase
	{
		public InventoryTutorialDispatcher()
		{
			var service = AppContext.Container.GetRegisteredInstance<InventoryService>();
			service.ItemGranted += OnItemGranted;
		}
		
		public override string DataResourceSubFolder {
			get {
				return "Inventory/";
			}
		}
		
		private void OnItemGranted(string itemID, string itemInstanceID)
		{
			if (hasListeners())
			{
				for (int i = 0; i < TutorialActionModels.Count; i++)
				{
					// Completed steps aren't checked again here, and the item instance ID is
					// ignored.
					if (TutorialActionModels[i].TutorialActionType == TutorialActionType.ItemEarned  &&
					    TutorialActionModels[i].Param1 == itemID) 
					{
						dispatchTutorialBlock(TutorialActionModels[i]);
					}
				}
			}
		}
	}
}
