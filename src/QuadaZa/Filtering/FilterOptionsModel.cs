using UnityEngine;
using System;
using Inventory.Buffs;
using Inventory.BuffCards;
using Unlocks;
using Rarity;

namespace QuadaZa.Filtering
{
    /// <summary>
    /// Model to support filtering in CardSlotGroups when usingBuffTargetSubTypes == true, each filter will only draw from card slots
    /// that have one of the specified subtypes OR if filter is set to null, all card slots.  Conversely, if using buff target
    /// subtypes == false, filter will only draw from slot groups that have one of the buff target types and all card slots within
    /// those groups that correspond to the buff target type (e.g., node1 and node3).  Since our Inventory data structure uses a 1:N
    /// Addto-Group relationship (group->slotIDs), it differs from the CardItemModels data structure that has Parent/ChildOf-array-of relationship
    /// (slotID->groupIDs), we have to traverse all groups to find out matches.
    /// </summary>
    public class FilterOptionsModel
    {
        public event Action Updated;

        private BuffTargetType[] buffTargetTypes;
        private bool usingSubTypes;
        private ConditionSubType[] buffTargetSubTypes;

        private RarityType[] rarityTypes;

        private BuffEffectType[] buffEffectTypes;

        private bool hideEquippedCards;

        private double amount;
        private string textSubString;

        public FilterOptionsModel()
        {
            amount = -1;
        }

        public BuffTargetType[] BuffTargtTypes
        {
            get { return buffTargetTypes; }
            set { buffTargetTypes = value; dispatchUpdate(); }
        }

        public bool UsingBuffTargetSubTypes
        {
            get { return usingSubTypes; }
            set { usingSubTypes = value; dispatchUpdate(); }
        }

        public ConditionSubType[] BuffTargetSubTypes
        {
            get { return buffTargetSubTypes; }
            set { buffTargetSubTypes = value; dispatchUpdate(); }
        }

        public RarityType[] RarityTypes
        {
            get { return rarityTypes; }
            set { rarityTypes = value; dispatchUpdate(); }
        }

        public BuffEffectType[] BuffEffectTypes
        {
            get { return buffEffectTypes; }
            set { buffEffectTypes = value; dispatchUpdate(); }
        }

        public bool HideEquippedCards
        {
            get { return hideEquippedCards; }
            set { hideEquippedCards = value; dispatchUpdate(); }
        }

        public double Amount
        {
            get { return amount; }
            set { amount = value; dispatchUpdate(); }
        }

        public string TextSubString
        {
            get { return textSubString; }
            set { textSubString = value; dispatchUpdate(); }
        }

        private void dispatchUpdate()
        {
            if (Updated != null)
            {
                Updated.Invoke();
            }
        }

        public bool IsBuffTargetTypeValid(BuffTargetType buffTargetType)
        {
            if (buffTargetTypes == null || buffTargetTypes.Length == 0)
            {
                return true;
            }

            return Array.IndexOf(buffTargetTypes, buffTargetType) != -1;
        }

        public bool IsBuffTargetSubTypeValid(ConditionSubType buffTargetSubType)
        {
            if (!usingSubTypes || buffTargetSubTypes == null || buffTargetSubTypes.Length == 0)
            {
                return true;
            }

            if (buffTargetSubType == null)
            {
                return false;
            }

            for (int i = 0; i < buffTargetSubTypes.Length; ++i)
            {
                if (buffTargetSubTypes[i].RawVal == buffTargetSubType.RawVal)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsRarityTypeValid(RarityType rarityType)
        {
            if (rarityTypes == null || rarityTypes.Length == 0)
            {
                return true;
            }

            return Array.IndexOf(rarityTypes, rarityType) != -1;
        }

        public bool IsBuffEffectTypeValid(BuffEffectType buffEffectType)
        {
            if (buffEffectTypes == null || buffEffectTypes.Length == 0)
            {
                return true;
            }

            return Array.IndexOf(buffEffectTypes, buffEffectType) != -1;
        }

        public bool IsAmountValid(double amount)
        {
            return this.amount == -1 || this.amount == amount;
        }

        public bool IsSubStringWithin(string name, string description)
        {
            if (string.IsNullOrEmpty(textSubString))
            {
                return true;
            }

            string textSubStringLower = textSubString.ToLower();

            return description.ToLower().IndexOf(textSubStringLower) != -1 ||
                    name.ToLower().IndexOf(textSubStringLower) != -1;
        }
    }
}
