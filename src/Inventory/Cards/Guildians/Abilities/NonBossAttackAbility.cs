/*
 * Battle-damage ability for a companion card; it uses the same formula as the boss ability. Its
 * value combines the card's attack and the ability amount, each scaled by player level, and is
 * applied additively to the Attack effect.
 */
using Inventory.Guildians;
using Inventory.Guildians.Commands;
using Player;
using UnityEngine;
using Inventory.Buffs;

namespace Inventory.Cards.Guildians.Abilities
{
    public class NonBossAttackAbility : GuildianAbilityBase
    {
        private double guildianAttack;
        private float guildianAttackLevelScale;

        public NonBossAttackAbility(double amount, float amountLevelScale, double guildianAttack, float guildianAttackLevelScale)
            : base(amount, amountLevelScale)
        {
            this.guildianAttack = guildianAttack;
            this.guildianAttackLevelScale = guildianAttackLevelScale;
        }

        public override string Name
        {
            get
            {
                return "Battle Damage";
            }
        }

        public override BuffEffectType BuffEffectType
        {
            get
            {
                return BuffEffectType.Attack;
            }
        }

        public override GuildianAbilityType GuildianAbilityType
        {
            get
            {
                return GuildianAbilityType.NonBossAttack;
            }
        }

        public override GuildianAbilityApplicationType GuildianAbilityApplicationType
        {
            get
            {
                return GuildianAbilityApplicationType.Additive;
            }
        }

        /// <summary>
        /// Example: attack 8 with scale 1 and amount 3 with scale 0.5, at level 4, give 8 + 4 + 3 +
        /// 2 = 17. The attack part matches GuildianItemModel.GetLeveledAttack at the same level.
        /// </summary>
        public override double GetLeveledAmount(int playerLevel)
        {
            return this.guildianAttack + (this.guildianAttackLevelScale * playerLevel)
                + this.amount + (this.amountLevelScale * playerLevel);
        }

        public override GuildianAbilityBase Clone()
        {
            // The attack values are passed on too, so a clone computes the same totals.
            return new NonBossAttackAbility(this.amount, this.amountLevelScale, this.guildianAttack, this.guildianAttackLevelScale);
        }
    }
}
