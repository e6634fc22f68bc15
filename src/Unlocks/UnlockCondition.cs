/*
 * Parses unlock conditions from JSON. The text is first read into a string-only raw shape and then
 * converted to typed fields: an enum type, a numeric amount and comma-separated subtypes.
 */
using System;
using UnityEngine;

namespace Unlocks
{
    public class UnlockCoditionRaw
    {
        public string UnlockType;
        public string UnlockAmount;
        public string UnlockConditionSubTypes;
    }

    public class UnlockCondition
    {
        private const char ARRAY_SEPARATOR = ',';

        public UnlockType UnlockType;
        public double UnlockAmount;
        public ConditionSubType[] UnlockConditionSubTypes;

        public bool IsUnlocked;

        /// <summary>
        /// Returns null for null input, for JSON that yields no object, or when none of the three
        /// fields is present. Parse errors in a present field throw.
        /// </summary>
        public static UnlockCondition FromRaw(string rawJSON)
        {
            if(rawJSON == null)
            {
                return null;
            }

            UnlockCoditionRaw unlockCoditionRaw = JsonUtility.FromJson<UnlockCoditionRaw>(rawJSON);
            if(unlockCoditionRaw == null)
            {
                return null;
            }

            UnlockCondition unlockCondition = new UnlockCondition();
            bool exists = false;
            if(!string.IsNullOrEmpty(unlockCoditionRaw.UnlockType))
            {
                // The type is stored as an integer string and cast to the enum. A missing type
                // becomes UnlockType.None.
                unlockCondition.UnlockType = (UnlockType)int.Parse(unlockCoditionRaw.UnlockType);
                exists = true;
            }
            else
            {
                unlockCondition.UnlockType = Unlocks.UnlockType.None;
            }

            if (!string.IsNullOrEmpty(unlockCoditionRaw.UnlockAmount))
            {
                unlockCondition.UnlockAmount = double.Parse(unlockCoditionRaw.UnlockAmount);
                exists = true;
            }
            else
            {
                unlockCondition.UnlockAmount = 0;
            }

            if (!string.IsNullOrEmpty(unlockCoditionRaw.UnlockConditionSubTypes))
            {
                // Only the outer whitespace is trimmed before splitting. For example, "2,5" gives
                // two subtypes, "2" and "5".
                string[] UnlockConditionSubTypes = unlockCoditionRaw.UnlockConditionSubTypes.Trim().Split(ARRAY_SEPARATOR);
                unlockCondition.UnlockConditionSubTypes = new ConditionSubType[UnlockConditionSubTypes.Length];
                for(int i = 0; i < UnlockConditionSubTypes.Length; i++)
                {
                    unlockCondition.UnlockConditionSubTypes[i] = new ConditionSubType(UnlockConditionSubTypes[i]);
                }
                exists = true;
            }
            else
            {
                unlockCondition.UnlockConditionSubTypes = null;
            }

            // Any one present field is enough to return a condition. Fields that are absent keep
            // their defaults.
            if (exists)
            {
                return unlockCondition;
            }

            return null;
        }
    }
}
