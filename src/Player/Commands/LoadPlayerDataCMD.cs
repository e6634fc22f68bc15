/*
 * Builds the session's PlayerModel through a chain of callbacks. A new model is registered in the
 * dependency container, and then the starter bundle expiry is refreshed. Next the inventory is
 * fetched, updated from the catalog and attached to the model. Equipped cards and buffs are set up
 * last, and the handler then receives the model.
 */
namespace Player.Commands {
	using System;
	using DIFramework;
	using AppContext = DIFramework.AppContext;
	using Inventory;
	using Inventory.Buffs;
	using Inventory.BuffCards.Commands;
	using Inventory.Commands;
	using Net.Services;
	using Net.Services.Player;
	using Net.Services.Inventory;

	/**
	 *	Creates a new playerModel, updates the starter bundle expiry, then loads the player's inventory into it.
	 */
	public class LoadPlayerDataCMD {
		private Action<PlayerModel> onCompleteHandler;

		private InventoryService inventoryService;

		private PlayerModel playerModel;

		public LoadPlayerDataCMD (Action<PlayerModel> onCompleteHandler) {
			this.onCompleteHandler = onCompleteHandler;
			this.inventoryService = AppContext.Instance.DependencyContainer.GetRegisteredInstance<InventoryService>();
		}

		public void Execute () {
			// Passes a fresh model straight in; no player data is requested from a service at this
			// step.
			this.onPlayerDataReceived(new PlayerModel());
		}

		void onPlayerDataReceived (PlayerModel playerModel) {
			this.playerModel = playerModel;

			// Must happen before UpdateStarterBundleExpiryCMD is constructed, because its
			// constructor reads PlayerModel from the container.
			AppContext.Instance.DependencyContainer.RegisterInstance<PlayerModel>(playerModel);

			new UpdateStarterBundleExpiryCMD(onStarterBundleExpiryUpdated).Execute();
		}

		void onStarterBundleExpiryUpdated () {
			// Subscribes before making the request, so a reply raised during GetInventory is not
			// missed.
			this.inventoryService.InventoryReceived += this.onInventoryReceived;
			this.inventoryService.GetInventory();
		}

		void onInventoryReceived (InventoryModel inventoryModel) {
			// Unsubscribes first, so later InventoryReceived events do not run this chain again.
			this.inventoryService.InventoryReceived -= this.onInventoryReceived;

			new SetupBuffCardSlotGroupsCMD ().Execute ();

			new UpdateInvItemDetailsFromCatalogCMD (inventoryModel).Execute(); // each model can contain a BuffCatalogId

			// Attached only after the catalog update, and before InitEquippedCardsAndBuffs runs.
			this.playerModel.InventoryModel = inventoryModel;
			new InitEquippedCardsAndBuffs ().Execute ();
			this.onCompleteHandler(this.playerModel);
		}
	}
}
