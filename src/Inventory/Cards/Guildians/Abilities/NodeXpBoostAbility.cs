/*
 * XP-boost ability for a companion card. Like the gold bonus, it reports a multiplicative
 * application type and the default effect type, so its value is a fraction of the base reward.
 */
using Inventory.Guildians;
using Inventory.Guildians.Commands;
using Player;
using UnityEngine;
using Inventory.Buffs;

namespace Inventory.Cards.Guildians.Abilities
{
    public class NodeXpBoostAbility : GuildianAbilityBase
    {
        // NOTE: Multiplicative on 100 (0.05f >>> 5%)
        public NodeXpBoostAbility(double amount, float amountLevelScale)
            : base(amount, amountLevelScale)
        {
            // Empty
        }

        public override string Name
        {
            get
            {
                return "XP Boost";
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
                return GuildianAbilityType.XpBoost;
            }
        }

        public override GuildianAbilityApplicationType GuildianAbilityApplicationType
        {
            get
            {
                return GuildianAbilityApplicationType.Multiplicative;
            }
        }

        /// <summary>
        /// Example: amount 0.1 with scale 0.01 at level 5 gives about 0.1 + 0.05 = 0.15, a 15%
        /// boost.
        /// </summary>
        public override double GetLeveledAmount(int playerLevel)
        {
            return this.amount + (this.amountLevelScale * playerLevel);
        }

        /// <summary>
        /// The clone gets amount and scale only, and its BuffedAndLeveledAmount starts at 0.
        /// </summary>
        public override GuildianAbilityBase Clone()
        {
            return new NodeXpBoostAbility(this.amount, this.amountLevelScale);
        }
    }
}
