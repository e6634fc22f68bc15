/*
 * Fills the guildhall upgrade overlay with current, next and limit values for spawn time and
 * capacity. SetupOverlayValues binds the model and resets the limit labels, then calls the two
 * section refreshers. Each refresher switches its section into a maxed state that hides the button
 * and arrow and shows a golden "Fully Upgraded" label. The controller calls the refreshers again
 * after each upgrade.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using World.Zones.Guildhalls;

namespace UI.City
{
	public class GuildhallUIUpgradeView : MonoBehaviour
    {
        private const string MAXIMUM_UPGRADE_REACHED_TEXT = "Fully Upgraded";
        private const string MAXIMUM_GUILDIAN_COUNT_TEXT = "Maximum : ";
        private const string MINIMUM_SPAWN_TIME_TEXT = "Minimum : ";
        
        public Button UpgradeSpawnTimeButton;
        public Button UpgradeCapacityButton;
        
        /// <summary>
        /// The controller reads this model to build upgrade commands and to check costs.
        /// </summary>
        [HideInInspector] public GuildhallModel guildhallModel;

        [SerializeField] private TextMeshProUGUI minimumSpawnTime;
        [SerializeField] private TextMeshProUGUI currentSpawnTime;
        [SerializeField] private GameObject spawnUpgradeArrow;
        [SerializeField] private TextMeshProUGUI upgradedSpawnTime;
        [SerializeField] private TextMeshProUGUI upgradeSpawnTimeCost;
        [SerializeField] private GameObject SpawnTimeMaxLevelText;

        [SerializeField] private TextMeshProUGUI highestGuildianCount;
        [SerializeField] private TextMeshProUGUI currentMaxGuildians;
        [SerializeField] private GameObject capacityUpgradeArrow;
        [SerializeField] private TextMeshProUGUI upgradedMaxGuildians;
        [SerializeField] private TextMeshProUGUI upgradeMaxGuildianCost;
        [SerializeField] private GameObject CapacityMaxLevelText;

        public void SetupOverlayValues(GuildhallModel guildhallModel)
        {
            this.guildhallModel = guildhallModel;
            // The maxed state may have turned these labels bold and golden for an earlier model,
            // so their style and text are restored before the refreshers run.
            minimumSpawnTime.fontStyle = TMPro.FontStyles.Normal;
            minimumSpawnTime.color = RootUIController.BASE_NUMBER_COLOUR;
            minimumSpawnTime.text = MINIMUM_SPAWN_TIME_TEXT + guildhallModel.MinSpawnTurns;
            highestGuildianCount.fontStyle = TMPro.FontStyles.Normal;
            highestGuildianCount.color = RootUIController.BASE_NUMBER_COLOUR;
            highestGuildianCount.text = MAXIMUM_GUILDIAN_COUNT_TEXT + guildhallModel.MaxCapacity;
            SetSpawnValues();
            SetCapacityValues();
        }

        public void SetSpawnValues()
        {
            currentSpawnTime.text = guildhallModel.SpawnTurns.ToString();
            // A section counts as maxed only on exact equality with the limit.
            if(guildhallModel.SpawnTurns == guildhallModel.MinSpawnTurns)
            {
                UpgradeSpawnTimeButton.gameObject.SetActive(false);
                spawnUpgradeArrow.SetActive(false);
                SpawnTimeMaxLevelText.SetActive(true);
                // The preview shows "--" because no further level exists.
                upgradedSpawnTime.text = "--";
                minimumSpawnTime.text = MAXIMUM_UPGRADE_REACHED_TEXT;
                minimumSpawnTime.fontStyle = TMPro.FontStyles.Bold;
                minimumSpawnTime.color = RootUIController.GOLDEN_TEXT_COLOUR;
            }
            else
            {
                UpgradeSpawnTimeButton.gameObject.SetActive(true);
                spawnUpgradeArrow.SetActive(true);
                SpawnTimeMaxLevelText.SetActive(false);
                // The preview is one turn shorter: SpawnTurns 5 shows "4".
                upgradedSpawnTime.text = (guildhallModel.SpawnTurns - 1).ToString();
                // The cost label is only rewritten while an upgrade remains.
                upgradeSpawnTimeCost.text = NumberUtils.GetSuffixedStringFromNumber(guildhallModel.nextSpawnLevelCost);
            }
        }

        public void SetCapacityValues()
        {
            currentMaxGuildians.text = guildhallModel.CurrentCapacity.ToString();
            // Maxed only when the current capacity equals the limit exactly.
            if (guildhallModel.CurrentCapacity == guildhallModel.MaxCapacity)
            {
                UpgradeCapacityButton.gameObject.SetActive(false);
                capacityUpgradeArrow.SetActive(false);
                CapacityMaxLevelText.SetActive(true);
                upgradedMaxGuildians.text = "--";
                // This overwrites the "Maximum :" text, and only SetupOverlayValues restores it.
                highestGuildianCount.text = MAXIMUM_UPGRADE_REACHED_TEXT;
                highestGuildianCount.fontStyle = TMPro.FontStyles.Bold;
                highestGuildianCount.color = RootUIController.GOLDEN_TEXT_COLOUR;
            }
            else
            {
                UpgradeCapacityButton.gameObject.SetActive(true);
                capacityUpgradeArrow.SetActive(true);
                CapacityMaxLevelText.SetActive(false);
                // The preview is one slot larger: CurrentCapacity 3 shows "4".
                upgradedMaxGuildians.text = (guildhallModel.CurrentCapacity + 1).ToString();
                upgradeMaxGuildianCost.text = NumberUtils.GetSuffixedStringFromNumber(guildhallModel.nextCapacityLevelCost);
            }
        }
    }
}
