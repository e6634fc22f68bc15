/*
 * Base for companion-card abilities. Subclasses report a name and type codes and compute a
 * level-scaled value from amount and amountLevelScale. Clone must return an independent object,
 * because GuildianItemModel.CopyMainDataFrom clones abilities rather than sharing them.
 */
using Inventory.Buffs;
using Inventory.Guildians;

namespace Inventory.Cards.Guildians.Abilities
{
    public abstract class GuildianAbilityBase
    {
        public double BuffedAndLeveledAmount;
        protected double amount;
        protected float amountLevelScale;

        public GuildianAbilityBase(double amount, float amountLevelScale)
        {
            this.amount = amount;
            this.amountLevelScale = amountLevelScale;
        }

        public abstract string Name { get; }
        public abstract GuildianAbilityType GuildianAbilityType { get; }
        public abstract GuildianAbilityApplicationType GuildianAbilityApplicationType { get; }
        public abstract BuffEffectType BuffEffectType { get; }

        public abstract double GetLeveledAmount(int playerLevel);
        public abstract GuildianAbilityBase Clone();
    }
}
