/*
 * Heal-all ability for a companion card: a flat amount that rises linearly with player level,
 * applied additively under the default buff effect type.
 */
using Inventory.Guildians;
using Inventory.Guildians.Commands;
using Player;
using UnityEngine;
using Inventory.Buffs;

namespace Inventory.Cards.Guildians.Abilities
{
    public class HeallAllAbility : GuildianAbilityBase
    {
        public HeallAllAbility(double amount, float amountLevelScale)
            : base(amount, amountLevelScale)
        {
            // Empty
        }

        public override string Name
        {
            get
            {
                return "Heal All";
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
                return GuildianAbilityType.HealAll;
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
        /// Example: amount 20 with scale 2 at level 15 gives 20 + 30 = 50. The scale is a float, so
        /// the product is computed as a float before it is widened to double.
        /// </summary>
        public override double GetLeveledAmount(int playerLevel)
        {
            return this.amount + (this.amountLevelScale * playerLevel);
        }

        /// <summary>
        /// A clone starts with BuffedAndLeveledAmount at 0.
        /// </summary>
        public override GuildianAbilityBase Clone()
        {
            return new HeallAllAbility(this.amount, this.amountLevelScale);
        }
    }
}
