namespace UI.Commands
{
	using System;
	using DIFramework;
	using AppContext = DIFramework.AppContext;
	using Player;
	using global::World.Zones.Guildhalls;

	public class UpgradeGuildhallCapacityCMD
	{
		private GuildhallModel guildhallModel;
		
		public UpgradeGuildhallCapacityCMD(GuildhallModel guildhallModel)
		{
			this.guildhallModel = guildhallModel;
		}

		public void Execute()
		{
			if (guildhallModel.CurrentCapacity < guildhallModel.MaxCapacity)
			{
				//So we don't have to keep calling the model param.
				double updateGoldAmount = guildhallModel.nextCapacityLevelCost;
				//Performing this action will increment the level. 
				guildhallModel.CurrentCapacity++;
				PlayerModel model = AppContext.Container.GetRegisteredInstance<PlayerModel>();
				model.InventoryModel.GoldCurrencyAmount -= updateGoldAmount;
				Sounds.SoundController.PlaySoundClip("Cash Spent");
			}
		}
	}
}
