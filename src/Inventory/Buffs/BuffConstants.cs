/*
 * Maps display labels to BuffEffectType values.
 */
using System.Collections.Generic;
using Unlocks;

namespace Inventory.Buffs
{
    public static class BuffConstants
    {
        /// <summary>
        /// Lookups use the default exact, case-sensitive string comparison. readonly only fixes the
        /// field; entries can still be added or removed at runtime.
        /// </summary>
        public static readonly Dictionary<string, BuffEffectType> BUFF_EFFECT_LABEL_TO_ENUM_MAP = new Dictionary<string, BuffEffectType>
        {
            {"All Buff Targets" , BuffEffectType.Default },
            {"Attack" , BuffEffectType.Attack},
            {"Defense" , BuffEffectType.Defense},
            {"Explore" , BuffEffectType.Explore},
            {"Heal" , BuffEffectType.Heal},
            {"Max HP" , BuffEffectType.MaxHitPoints},
            {"Gold" , BuffEffectType.GoldCurrency},
            {"Prestige" , BuffEffectType.PrestigeCurrency},
            {"Damage" , BuffEffectType.DirectDamage},
            {"Experience" , BuffEffectType.Experience}
        };
    }
}
