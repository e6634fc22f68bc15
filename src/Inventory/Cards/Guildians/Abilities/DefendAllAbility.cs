/*
 * Defend-all ability for a companion card: a flat amount plus a per-level increase, applied
 * additively under the default buff effect type. Unlike the two attack abilities, it ignores the
 * card's attack stat.
 */
using Inventory.Guildians;
using Inventory.Guildians.Commands;
using Player;
using UnityEngine;
using Inventory.Buffs;

namespace Inventory.Cards.Guildians.Abilities
{
    public class DefendAllAbility : GuildianAbilityBase
    {
        public DefendAllAbility(double amount, float amountLevelScale)
            : base(amount, amountLevelScale)
        {
            // Empty
        }

        public override string Name
        {
            get
            {
                return "Defend All";
            }
        }

        public override BuffEffectType BuffEffectType
        {
            get
            {
                return BuffEffectType.Default;
            }
        }

        public override GuildianAbilityType GuildianAbilityType
        {
            get
            {
                return GuildianAbilityType.DefendAll;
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
        /// Example: amount 5 with scale 0.5 at level 10 gives 5 + 5 = 10.
        /// </summary>
        public override double GetLeveledAmount(int playerLevel)
        {
            return this.amount + (this.amountLevelScale * playerLevel);
        }

        /// <summary>
        /// The clone keeps amount and scale but not BuffedAndLeveledAmount, which starts at 0 in a
        /// new instance.
        /// </summary>
        public override GuildianAbilityBase Clone()
        {
            return new DefendAllAbility(this.amount, this.amountLevelScale);
        }
    }
}
