/*
 * Wraps one raw subtype token from an unlock condition. Typed enum values can be read from it.
 */
using System;
using UnityEngine;

namespace Unlocks
{
    public class ConditionSubType
    {
        public string RawVal;

        public ConditionSubType(string rawVal)
        {
            this.RawVal = rawVal;
        }

        public T GetSubTypeValue<T>()
        {
            // Accepts an enum member name or its number. Any other text makes it throw.
            return (T)Enum.Parse(typeof(T), RawVal);
        }

    }
}
