/*
 * Holds the player's session state. The level model, buff collection and tutorial progress are
 * created with the player, while InventoryModel stays null until it is assigned.
 */
namespace Player {
	using Inventory;
	using SaveGame;
	using Tutorial;

	public class PlayerModel {
		public PlayerLevelModel PlayerLevelModel = new PlayerLevelModel();
		public ActiveItemBuffsCollection ActiveItemBuffsCollection = new ActiveItemBuffsCollection();
		public TutorialProgressData TutorialProgressData = new TutorialProgressData();
		public InventoryModel InventoryModel;
		public SaveGameData LastSaveGameData;
		public string playFabID;
		public int StarterBundleTimeRemaining; // Make sure this is in seconds.
	}
}
