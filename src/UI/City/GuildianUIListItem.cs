/*
 * Shows one guildian's name, sprite, stats, special ability and remaining count as a selectable
 * list row. Hit points and defense scale with the player level, while attack and exploration come
 * from buff query results. Level changes and completed buff updates both trigger refreshes.
 * Selecting the row raises an event that passes the row itself, so listeners can read its
 * guildianItemModel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System;
using DIFramework;
using Inventory.Guildians;
using Utils;
using Player;

namespace UI.City
{
    public class GuildianUIListItem : MonoBehaviour
    {

        /// <summary>
        /// Set by SetupItemView; the selection list compares its type when searching for a row.
        /// </summary>
        [HideInInspector]
        public GuildianItemModel guildianItemModel;

        public Image backgroundImage;

        [SerializeField] private TextMeshProUGUI guildianNameTitle;
        [SerializeField] private Image guildianImage;
        [SerializeField] private TextMeshProUGUI hitpointsValue;
        [SerializeField] private TextMeshProUGUI attackValue;
        [SerializeField] private TextMeshProUGUI defenseValue;
        [SerializeField] private TextMeshProUGUI explorationValue;
        [SerializeField] private TextMeshProUGUI specialAbilityName;
        [SerializeField] private TextMeshProUGUI specialAbilityValue;
        [SerializeField] private TextMeshProUGUI numberRemaining;
        [SerializeField] private Button guildianSelectbutton;

        private PlayerLevelModel playerLevelModel;
        private GuildianItemStatsUpdateController guildianItemStatsUpdateController;

        public event Action<GuildianUIListItem> onGuildianSelected;

        /// <summary>
        /// The stats controller subscription made here is removed in OnDestroy, so a destroyed row
        /// gets no further buff callbacks.
        /// </summary>
        void Awake() {
            guildianSelectbutton.onClick.AddListener(OnGuildianSelected);
            guildianItemStatsUpdateController = AppContext.Container.GetRegisteredInstance<GuildianItemStatsUpdateController>();
            guildianItemStatsUpdateController.UpdateStatsComplete += onBuffsUpdated;
        }

        void OnDestroy() {
            guildianItemStatsUpdateController.UpdateStatsComplete -= onBuffsUpdated;
            // The level model is only fetched on the first SetupItemView, so a row that was never
            // set up has nothing to unsubscribe.
            if (playerLevelModel != null)
            {
                playerLevelModel.LevelUpdated -= OnLevelUpdated;
            }
        }

        public void SetupItemView(GuildianItemModel guildianItemModel, Sprite guildianSprite)
        {
            // The level subscription is made once per row; later rebinds reuse it.
            if (playerLevelModel == null)
            {
                playerLevelModel = AppContext.Container.GetRegisteredInstance<PlayerModel>().PlayerLevelModel;
                playerLevelModel.LevelUpdated += OnLevelUpdated;
            }

            this.guildianItemModel = guildianItemModel;
            guildianNameTitle.text = guildianItemModel.Name;
            guildianImage.overrideSprite = guildianSprite;

            UpdateGuildiansRemaining();
            // The double level is truncated by the cast: 3.7 becomes 3.
            SetGuildianValues((int)playerLevelModel.Level);
        }

        private void onBuffsUpdated()
        {
            UpdateAttackValues();
            UpdateExploreValues();
        }


        private void OnLevelUpdated(double newLevel)
        {
            SetGuildianValues((int)newLevel);
        }

        private void SetGuildianValues(int level)
        {
            // Value = base plus per-level scale times level. Example: HitPoints 10,
            // HitPointsLevelScale 2, level 3 shows 16. Defense uses the same formula.
            hitpointsValue.text = NumberUtils.GetSuffixedStringFromNumber(guildianItemModel.HitPoints + (guildianItemModel.HitPointsLevelScale * level));
            UpdateAttackValues();
            defenseValue.text = NumberUtils.GetSuffixedStringFromNumber(guildianItemModel.Defense + (guildianItemModel.DefenseLevelScale * level));
            UpdateExploreValues();

            if (guildianItemModel.GuildianAbility == null)
            {
                // The parent object is hidden so the whole ability row disappears, not just its
                // name.
                specialAbilityName.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                specialAbilityName.transform.parent.gameObject.SetActive(true);
                specialAbilityName.text = guildianItemModel.GuildianAbility.Name + ":";

                string specialAbilityNumberText = null;

                if(guildianItemModel.GuildianAbility.GuildianAbilityApplicationType == GuildianAbilityApplicationType.Multiplicative)
                {
                    // A multiplicative amount is shown as a percentage with one decimal: 0.125
                    // shows "+12.5%". The "n1" format follows the current culture's separators.
                    specialAbilityNumberText = "+" + (guildianItemModel.GuildianAbility.BuffedAndLeveledAmount * 100).ToString("n1") + "%";
                }
                else
                {
                    // Any other application type is shown as a suffixed plain number without a
                    // sign.
                    specialAbilityNumberText = NumberUtils.GetSuffixedStringFromNumber(guildianItemModel.GuildianAbility.BuffedAndLeveledAmount);
                }

                specialAbilityValue.text = specialAbilityNumberText;
            }
        }

        private void UpdateAttackValues()
        {
            attackValue.text = NumberUtils.GetSuffixedStringFromNumber(guildianItemModel.AttackBuffQueryResult.BaseAndBuffsTotal);

            // Text turns bold and golden only when buffs push the total above the base. Both style
            // and colour are reset otherwise, because rows are reused across guildians.
            if (guildianItemModel.AttackBuffQueryResult.BaseAndBuffsTotal > guildianItemModel.AttackBuffQueryResult.BaseAmount)
            {
                attackValue.fontStyle = TMPro.FontStyles.Bold;
                attackValue.color = RootUIController.GOLDEN_TEXT_COLOUR;
            }
            else
            {
                attackValue.fontStyle = TMPro.FontStyles.Normal;
                attackValue.color = RootUIController.BASE_NUMBER_COLOUR;
            }
        }

        private void UpdateExploreValues()
        {
            explorationValue.text = NumberUtils.GetSuffixedStringFromNumber(guildianItemModel.ExploreBuffQueryResult.BaseAndBuffsTotal);

            if (guildianItemModel.ExploreBuffQueryResult.BaseAndBuffsTotal > guildianItemModel.ExploreBuffQueryResult.BaseAmount)
            {
                explorationValue.fontStyle = TMPro.FontStyles.Bold;
                explorationValue.color = RootUIController.GOLDEN_TEXT_COLOUR;
            }
            else
            {
                explorationValue.fontStyle = TMPro.FontStyles.Normal;
                explorationValue.color = RootUIController.BASE_NUMBER_COLOUR;
            }
        }

        /// <summary>
        /// Zero remaining disables selection; the returned value is the button's new interactable
        /// state.
        /// </summary>
        public bool UpdateGuildiansRemaining()
        {
            numberRemaining.text = guildianItemModel.NumEquipableRemaining.ToString();
            guildianSelectbutton.interactable = guildianItemModel.NumEquipableRemaining != 0;
            return guildianSelectbutton.interactable;
        }
        
        public void OnGuildianSelected()
        {
            if (onGuildianSelected != null)
            {
                onGuildianSelected(this);
            }
        }

        /// <summary>
        /// Reports whether any handler is attached to onGuildianSelected.
        /// </summary>
        public bool HasListeners()
        {
            return onGuildianSelected != null;
        }
    }
}
