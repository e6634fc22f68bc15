/*
 * Buff definition and its activation state, parsed from item custom data JSON. Activate records
 * the start and expiry times, and IsActive compares the expiry with the current time. FromRaw
 * turns the string fields into typed values with defaults, and returns null when none of the
 * defining fields is present.
 */
using Unlocks;
using UnityEngine;

namespace Inventory.Buffs
{
    /// <summary>
    /// Every field is a string so that a missing or empty value can be told apart from zero.
    /// </summary>
    public class BuffModelRaw
    {
        public string BuffDurationSec;
        public string BuffTargetType;
        public string BuffEffectType;
        public string BuffTargetSubType;
        public string BuffAmount;
        public string BuffApplicationType;
    }

    public partial class BuffModel
    {
        public uint BuffDurationSec;
        public BuffTargetType BuffTargetType;
        public BuffEffectType BuffEffectType;
        public ConditionSubType BuffTargetSubType;
        public double BuffAmount;
        public BuffApplicationType BuffApplicationType;

        //Calculated when the buff is activated
        public uint ActivatedTimeSec;
        public uint ExpiryTimeSec;
        public bool IsEquipped;
        public string[] TargetZoneIDs;

        /// <summary>
        /// Must be called with a non-zero activatedTimeSec before IsActive, which throws on 0.
        /// </summary>
        public void Activate(uint activatedTimeSec, uint expiryTimeSec)
        {
            ActivatedTimeSec = activatedTimeSec;
            ExpiryTimeSec = expiryTimeSec;
        }

        public bool IsActive()
        {
            if (ActivatedTimeSec == 0)
            {
                throw new System.Exception("Buff ActivatedTimeSec can't be 0"); // this should never happen
            }

            // An expiry of 0 means the buff never expires.
            if (ExpiryTimeSec == 0)
            {
                return true;
            }
            System.DateTime currentTime = System.DateTime.Now;
            // The current local time is converted to whole seconds and cast to uint, and the buff
            // is active while ExpiryTimeSec is above that value.
            uint currentTimeSec = (uint)(currentTime.Ticks / System.TimeSpan.TicksPerSecond);
            return ExpiryTimeSec > currentTimeSec;
        }

        /// <summary>
        /// Null input or a null parse gives null. Each non-empty field is parsed and the others
        /// fall back to defaults. Enum fields are numeric, so "2" becomes (BuffTargetType)2 and
        /// "Attack" throws a FormatException.
        /// </summary>
        public static BuffModel FromRaw(string rawJSON)
        {
            if (rawJSON == null)
            {
                return null;
            }

            BuffModelRaw cardSlotItemModelRaw = JsonUtility.FromJson<BuffModelRaw>(rawJSON);

            if (cardSlotItemModelRaw == null)
            {
                return null;
            }

            BuffModel newBuffModel = new BuffModel();
            bool containsData = false;

            if (!string.IsNullOrEmpty(cardSlotItemModelRaw.BuffDurationSec))
            {
                newBuffModel.BuffDurationSec = uint.Parse(cardSlotItemModelRaw.BuffDurationSec);
                containsData = true;
            }
            else
            {
                newBuffModel.BuffDurationSec = 0;
            }

            if(!string.IsNullOrEmpty(cardSlotItemModelRaw.BuffTargetType))
            {
                newBuffModel.BuffTargetType = (BuffTargetType)int.Parse(cardSlotItemModelRaw.BuffTargetType);
                containsData = true;
            }
            else
            {
                newBuffModel.BuffTargetType = BuffTargetType.Default;
            }

            if (!string.IsNullOrEmpty(cardSlotItemModelRaw.BuffEffectType))
            {
                newBuffModel.BuffEffectType = (BuffEffectType) int.Parse(cardSlotItemModelRaw.BuffEffectType);
                containsData = true;
            }
            else
            {
                newBuffModel.BuffEffectType = BuffEffectType.Default;
            }

            if (!string.IsNullOrEmpty(cardSlotItemModelRaw.BuffTargetSubType))
            {
                newBuffModel.BuffTargetSubType = new ConditionSubType(cardSlotItemModelRaw.BuffTargetSubType);
                containsData = true;
            }
            else
            {
                newBuffModel.BuffTargetSubType = null;
            }

            if (!string.IsNullOrEmpty(cardSlotItemModelRaw.BuffAmount))
            {
                // InvariantCulture makes "1.5" parse the same on any locale.
                newBuffModel.BuffAmount = double.Parse(cardSlotItemModelRaw.BuffAmount, System.Globalization.CultureInfo.InvariantCulture);
                containsData = true;
            }
            else
            {
                newBuffModel.BuffAmount = 0;
            }

            // This field does not set containsData; JSON holding only BuffApplicationType still
            // returns null.
            if (!string.IsNullOrEmpty(cardSlotItemModelRaw.BuffApplicationType))
            {
                newBuffModel.BuffApplicationType = (BuffApplicationType)int.Parse(cardSlotItemModelRaw.BuffApplicationType);
            }
            else
            {
                newBuffModel.BuffApplicationType = global::Inventory.Buffs.BuffApplicationType.Multiplicative;
            }

            // No defining field present means the item has no buff, so the caller gets null
            // instead of an all-default model.
            if (containsData)
            {
                return newBuffModel;
            }
            else
            {
                return null;
            }
        }
    }
}
