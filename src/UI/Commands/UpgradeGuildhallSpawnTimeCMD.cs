namespace UI.Commands
{
	using System;
	using DIFramework;
	using AppContext = DIFramework.AppContext;
	using Player;
	using global::World.Zones.Guildhalls;

	public class UpgradeGuildhallSpawnTimeCMD
	{
		GuildhallModel guildhallModel;
		
		public UpgradeGuildhallSpawnTimeCMD(GuildhallModel guildhallModel)
		{
			this.guildhallModel = guildhallModel;
		}

		public void Execute()
		{
			if (guildhallModel.SpawnTurns > guildhallModel.MinSpawnTurns)
			{
				//So we don't have to keep calling the model param.
				double updateGoldAmount = guildhallModel.nextSpawnLevelCost;
				//Performing this action will increment the level. 
				guildhallModel.SpawnTurns--;
				PlayerModel model = AppContext.Container.GetRegisteredInstance<PlayerModel>();
				model.InventoryModel.GoldCurrencyAmount -= updateGoldAmount;
				Sounds.SoundController.PlaySoundClip("Cash Spent");
			}
		}
	}
}
