/*
 * Gold-bonus ability for a companion card. It reports a multiplicative application type, so its
 * leveled value is a fraction rather than a flat amount of gold.
 */
using Inventory.Guildians;
using UnityEngine;
using Inventory.Buffs;

namespace Inventory.Cards.Guildians.Abilities
{
    public class NodeGoldRewardAbility : GuildianAbilityBase
    {
        // NOTE: Multiplicative on 100 (0.05f >>> 5%)
        public NodeGoldRewardAbility(double amount, float amountLevelScale)
            : base(amount, amountLevelScale)
        {
            // Empty
        }

        public override string Name
        {
            get
            {
                return "Gold Bonus";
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
                return GuildianAbilityType.NodeGoldReward;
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
        /// Example: amount 0.05 with scale 0.005 at level 10 gives about 0.05 + 0.05 = 0.10, a 10%
        /// bonus by the ratio in the note above.
        /// </summary>
        public override double GetLeveledAmount(int playerLevel)
        {
            return this.amount + (this.amountLevelScale * playerLevel);
        }

        /// <summary>
        /// A clone keeps amount and scale, with BuffedAndLeveledAmount back at 0.
        /// </summary>
        public override GuildianAbilityBase Clone()
        {
            return new NodeGoldRewardAbility(this.amount, this.amountLevelScale);
        }
    }
}
