/*
 * Boss-damage ability for a companion card. Its leveled value adds the card's own attack, scaled
 * by player level, to the ability amount, scaled the same way. It is applied additively to the
 * Attack effect.
 */
using Inventory.Guildians;
using Inventory.Guildians.Commands;
using Player;
using UnityEngine;
using Inventory.Buffs;

namespace Inventory.Cards.Guildians.Abilities
{
    public class BossAttackAbility : GuildianAbilityBase
    {
        private double guildianAttack;
        private float guildianAttackLevelScale;

        public BossAttackAbility(double amount, float amountLevelScale, double guildianAttack, float guildianAttackLevelScale)
            : base(amount, amountLevelScale)
        {
            this.guildianAttack = guildianAttack;
            this.guildianAttackLevelScale = guildianAttackLevelScale;
        }

        public override string Name
        {
            get
            {
                return "Boss Damage";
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
                return GuildianAbilityType.BossAttack;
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
        /// Both parts grow linearly with level. Example: attack 10 with scale 0.5 and amount 2 with
        /// scale 0.25, at level 20, give 10 + 10 + 2 + 5 = 27. GuildianItemModel passes in its
        /// Attack and AttackLevelScale, so the result equals GetLeveledAttack plus the leveled
        /// amount.
        /// </summary>
        public override double GetLeveledAmount(int playerLevel)
        {
            return this.guildianAttack + (this.guildianAttackLevelScale * playerLevel) 
                + this.amount + (this.amountLevelScale * playerLevel);
        }

        public override GuildianAbilityBase Clone()
        {
            return new BossAttackAbility(this.amount, this.amountLevelScale, this.guildianAttack, this.guildianAttackLevelScale);
        }
    }
}
