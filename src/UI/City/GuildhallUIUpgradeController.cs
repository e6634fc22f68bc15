/*
 * Connects the guildhall upgrade panel to the player's gold and the upgrade commands. The
 * constructor subscribes to gold changes and wires both upgrade buttons, and ShowView binds a
 * guildhall and runs an immediate affordability check. Each button click runs its command on the
 * model held by the view and then refreshes that half of the panel.
 */
using Player;
using UI.Commands;
using Utils;
using World.Zones.Guildhalls;

namespace UI.City
{
	public class GuildhallUIUpgradeController
    {
        public GuildhallUIUpgradeView GuildhallUIUpgradeView;

        private PlayerModel playerModel;
        
        public GuildhallUIUpgradeController(GuildhallUIUpgradeView guildhallUIUpgradeView)
        {
            GuildhallUIUpgradeView = guildhallUIUpgradeView;
            // The player model comes from the shared container and is kept so that later gold
            // checks can read the balance.
            playerModel = DIFramework.AppContext.Container.GetRegisteredInstance<PlayerModel>();
            // Every gold change re-runs the button check, so the buttons follow spending and
            // income while the panel is bound.
            playerModel.InventoryModel.GoldCurrencyAmountUpdated += CheckIfEnoughMoneyToPurchase;
            GuildhallUIUpgradeView.UpgradeSpawnTimeButton.onClick.AddListener(OnUpgradeSpawnTime);
            GuildhallUIUpgradeView.UpgradeCapacityButton.onClick.AddListener(OnUpgradeCapacity);
        }

        public void ShowView(GuildhallModel guildhallModel)
        {
            GuildhallUIUpgradeView.SetupOverlayValues(guildhallModel);
            // The gold event fires only on change, so the current balance is checked once here to
            // set the buttons' initial state.
            CheckIfEnoughMoneyToPurchase(playerModel.InventoryModel.GoldCurrencyAmount);
        }

        public void OnUpgradeSpawnTime()
        {
            new UpgradeGuildhallSpawnTimeCMD(GuildhallUIUpgradeView.guildhallModel).Execute();
            // The command changes the model first, so the refresh shows the new spawn values and
            // the next cost.
            GuildhallUIUpgradeView.SetSpawnValues();
        }
        public void OnUpgradeCapacity()
        {
            new UpgradeGuildhallCapacityCMD(GuildhallUIUpgradeView.guildhallModel).Execute();
            GuildhallUIUpgradeView.SetCapacityValues();
        }
        
        /// <summary>
        /// The check is skipped until ShowView has bound a model. Comparisons are strict: with a
        /// cost of 100 and gold of exactly 100, the button stays disabled.
        /// </summary>
        private void CheckIfEnoughMoneyToPurchase(double newCurrencyAmount)
        {
            if (GuildhallUIUpgradeView.guildhallModel != null)
            {
                if (GuildhallUIUpgradeView.guildhallModel.nextCapacityLevelCost < newCurrencyAmount)
                {
                    GuildhallUIUpgradeView.UpgradeCapacityButton.interactable = true;
                }
                else
                {
                    GuildhallUIUpgradeView.UpgradeCapacityButton.interactable = false;
                }
                if (GuildhallUIUpgradeView.guildhallModel.nextSpawnLevelCost < newCurrencyAmount)
                {
                    GuildhallUIUpgradeView.UpgradeSpawnTimeButton.interactable = true;
                }
                else
                {
                    GuildhallUIUpgradeView.UpgradeSpawnTimeButton.interactable = false;
                }
            }
        }
        
        /// <summary>
        /// Returns true when at least one of the two upgrades is affordable, using the same strict
        /// less-than rule as the button check.
        /// </summary>
        public bool CheckIfGuildhallCanUpgrade(GuildhallModel guildhallModel)
        {
            return guildhallModel.nextCapacityLevelCost < playerModel.InventoryModel.GoldCurrencyAmount ||
                guildhallModel.nextSpawnLevelCost < playerModel.InventoryModel.GoldCurrencyAmount;
        }
    }
}
