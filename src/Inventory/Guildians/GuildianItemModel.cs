/*
 * Models a companion card. The constructor parses string fields from JSON custom data into base
 * stats, each with a per-level scale. It then builds the ability object named by a type code and
 * passes the card's attack into the two attack abilities. Leveled stats are the base plus scale
 * times player level. The buffed totals are read from BuffQueryResult fields that this class
 * stores but never computes. CopyMainDataFrom gives each copy its own clone of the ability.
 */
using System;
using System.Globalization;
using Player;
using UnityEngine;
using Unlocks;
using Inventory.Cards.Guildians.Abilities;

namespace Inventory.Guildians
{
    /// <summary>
    /// All fields are strings; the constructor converts each one with int, double or float Parse.
    /// </summary>
    public class GuildianItemModelRaw
    {
        public string GuildianType;
        public string HitPoints;
        public string HitPointsLevelScale;
        public string Attack;
        public string AttackLevelScale;
        public string Defense;
        public string DefenseLevelScale;
        public string Exploration;
        public string ExplorationLevelScale;
        public string GuildianAbility;
        public string AbilityAmount;
        public string AbilityAmountLevelScale;
    }

    public class GuildianItemModel : ItemModel
    {
        public const string EQUIPMENT_DATA_KEY = "EquipmentData";
        public const string NUM_SPAWN_UPGRADES_KEY = "NumSpawnUpgrades";
        public const string NUM_SPAWN_MAX_KEY = "NumSpawnedMax";

        public GuildianType GuildianType;
        public double HitPoints;
        public float HitPointsLevelScale;
        public double Attack;
        public float AttackLevelScale;
        public double Defense;
        public float DefenseLevelScale;
        public double Exploration;
        public float ExplorationLevelScale;
        public GuildianAbilityBase GuildianAbility;
        /// <summary>
        /// How many copies out of StackedCount are currently equipped; CopyMainDataFrom does not
        /// copy it.
        /// </summary>
        public int NumEquipped;
        public BuffQueryResult AttackBuffQueryResult;
        public BuffQueryResult ExploreBuffQueryResult;

        public GuildianItemModel()
        {
            // For json serializer
        }

        public GuildianItemModel(string id, string name, string description,
            Rarity.RarityType rarityType, int stackedCount, string[] firstTimeRewardIDs, string customData = null)
            : base(id, name, description, ItemType.Guildian, rarityType, stackedCount, firstTimeRewardIDs)
        {
            // Without custom data every stat stays 0 and GuildianAbility stays null.
            if (customData != null)
            {
                // A field that is empty or not numeric makes its Parse call throw, and the
                // constructor fails. double.Parse and float.Parse read numbers in the invariant
                // culture, so the data uses a dot as decimal separator on every device.
                GuildianItemModelRaw raw = JsonUtility.FromJson<GuildianItemModelRaw>(customData);

                this.GuildianType = (GuildianType)int.Parse(raw.GuildianType);
                this.HitPoints = double.Parse(raw.HitPoints, CultureInfo.InvariantCulture);
                this.HitPointsLevelScale = float.Parse(raw.HitPointsLevelScale, CultureInfo.InvariantCulture);
                this.Attack = double.Parse(raw.Attack, CultureInfo.InvariantCulture);
                this.AttackLevelScale = float.Parse(raw.AttackLevelScale, CultureInfo.InvariantCulture);
                this.Defense = double.Parse(raw.Defense, CultureInfo.InvariantCulture);
                this.DefenseLevelScale = float.Parse(raw.DefenseLevelScale, CultureInfo.InvariantCulture);
                this.Exploration = double.Parse(raw.Exploration, CultureInfo.InvariantCulture);
                this.ExplorationLevelScale = float.Parse(raw.ExplorationLevelScale, CultureInfo.InvariantCulture);

                GuildianAbilityType ability = (GuildianAbilityType)int.Parse(raw.GuildianAbility);
                double amount = double.Parse(raw.AbilityAmount, CultureInfo.InvariantCulture);
                float amountLevelScale = float.Parse(raw.AbilityAmountLevelScale, CultureInfo.InvariantCulture);

                // Maps the type code to an ability. Only the two attack abilities receive Attack
                // and AttackLevelScale, and a code not listed here leaves GuildianAbility null.
                switch (ability)
                {
                    case GuildianAbilityType.BossAttack:
                        GuildianAbility = new BossAttackAbility(amount, amountLevelScale, Attack, AttackLevelScale);
                        break;
                    case GuildianAbilityType.NonBossAttack:
                        GuildianAbility = new NonBossAttackAbility(amount, amountLevelScale, Attack, AttackLevelScale);
                        break;
                    case GuildianAbilityType.DefendAll:
                        GuildianAbility = new DefendAllAbility(amount, amountLevelScale);
                        break;
                    case GuildianAbilityType.HealAll:
                        GuildianAbility = new HeallAllAbility(amount, amountLevelScale);
                        break;
                    case GuildianAbilityType.NodeGoldReward:
                        GuildianAbility = new NodeGoldRewardAbility(amount, amountLevelScale);
                        break;
                    case GuildianAbilityType.XpBoost:
                        GuildianAbility = new NodeXpBoostAbility(amount, amountLevelScale);
                        break;
                    default:
                        break;
                }
            }
        }

        public int NumEquipableRemaining
        {
            get
            {
                // Example: 3 stacked copies with 1 equipped leave 2.
                return StackedCount - NumEquipped;
            }
        }

        public double GetLeveledAttack(int playerLevel)
        {
            // Example: Attack 10 with scale 0.5 at level 20 gives 20. No buffs are included here,
            // unlike GetAttackWithBuffsAndLevel.
            return this.Attack + (playerLevel * this.AttackLevelScale);
        }

        public double GetLeveledExplore(int playerLevel)
        {
            // Example: Exploration 4 with scale 0.25 at level 8 gives 6.
            return this.Exploration + (playerLevel * this.ExplorationLevelScale);
        }

        public double GetAttackWithBuffsAndLevel()
        {
            // Returns the total last stored in AttackBuffQueryResult without recomputing it, so it
            // reflects buffs and level only as of that update.
            return AttackBuffQueryResult.BaseAndBuffsTotal;
        }

        public double GetExploreWithBuffsAndLevel()
        {
            // Reads the stored explore total from ExploreBuffQueryResult in the same way.
            return ExploreBuffQueryResult.BaseAndBuffsTotal;
        }

        public override void CopyMainDataFrom(ItemModel source)
        {
            GuildianItemModel guildianItemModel = source as GuildianItemModel;
            if (guildianItemModel == null)
            {
                throw new System.Exception("Must be GuildianItemModel");
            }

            // base
            base.CopyMainDataFrom(source);

            // specific
            this.GuildianType = guildianItemModel.GuildianType;
            this.HitPoints = guildianItemModel.HitPoints;
            this.HitPointsLevelScale = guildianItemModel.HitPointsLevelScale;
            this.Attack = guildianItemModel.Attack;
            this.AttackLevelScale = guildianItemModel.AttackLevelScale;
            this.Defense = guildianItemModel.Defense;
            this.DefenseLevelScale = guildianItemModel.DefenseLevelScale;
            this.Exploration = guildianItemModel.Exploration;
            this.ExplorationLevelScale = guildianItemModel.ExplorationLevelScale;
            // Cloning the ability gives the copy its own instance, so BuffedAndLeveledAmount on
            // one doesn't affect the other. NumEquipped and both BuffQueryResult fields are not
            // copied.
            this.GuildianAbility = guildianItemModel.GuildianAbility != null ?
                guildianItemModel.GuildianAbility.Clone() : null;
        }

        public override ItemModel Clone()
        {
            GuildianItemModel clone = new GuildianItemModel();
            clone.CopyMainDataFrom(this);
            return clone;
        }
    }
}
