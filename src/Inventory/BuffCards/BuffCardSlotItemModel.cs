/*
 * Models a card slot that holds at most one buff card. The constructor parses the slot's accepted
 * target types and optional subtypes once, from comma-separated custom data. The CardItemModel
 * setter checks those and the slot's unlock state before it assigns a card, then records the
 * card's ID in ActiveCardID for saving. ParseActiveCard restores that ID from saved key-value
 * data, after which the card can be looked up and assigned again. The slot also hands its
 * TargetZoneIDs to each card it accepts.
 */
using System;
using System.Collections.Generic;
using Inventory.Buffs;
using UnityEngine;

namespace Inventory.BuffCards
{
    public class BuffCardSlotItemModel : ItemModel
    {
        // Json tries to parse a string, so make it for consistency
        // Use "-1" to represent no active card id on slot
        // Capture the ID of the active card in this key, so for json save
        public const string ACTIVE_CARD_ID_KEY = "ActiveCardID";
        /// <summary>
        /// ActiveCardID holds this value whenever no card is assigned, and
        /// InitEquippedCardsAndBuffs skips slots that hold it.
        /// </summary>
        public const string EMPTY_CARD_ID = "-1";

        public BuffTargetType[] BuffTargetTypes; // this is parsed out from customData on initial catalog load
        public Unlocks.ConditionSubType[] BuffTargetSubTypes; // this is parsed out from customData on initial catalog load
        public string ActiveCardID; // For json save - Just mirror the card assignment (for now)
        public string[] TargetZoneIDs;
        /// <summary>
        /// After a load this stays null until the matching card is assigned again through
        /// CardItemModel, because only ActiveCardID survives a save.
        /// </summary>
        private BuffCardItemModel cardItemModel; // runtime only - We don't save this

        /// <summary>
        /// Leaves ActiveCardID and the target arrays null, so Clone relies on CopyMainDataFrom to
        /// fill in the arrays.
        /// </summary>
        public BuffCardSlotItemModel()
        {
            // For json serializer
        }

        public BuffCardSlotItemModel(string id, string name, string description,
            Rarity.RarityType rarityType, int stackedCount, string[] firstTimeRewardIDs, string customData = null)
            : base(id, name, description, global::Inventory.ItemType.CardSlot, rarityType, stackedCount, firstTimeRewardIDs)
        {
            // default it
            this.ActiveCardID = BuffCardSlotItemModel.EMPTY_CARD_ID;

            // Custom Data
            if (customData != null)
            {
                this.UnlockCondition = Unlocks.UnlockCondition.FromRaw(customData);
                BuffCardSlotItemModelRaw raw = UnityEngine.JsonUtility.FromJson<BuffCardSlotItemModelRaw>(customData);

                // There is a custom BuffTargetType
                string[] tempBuffTargetTypesCSV = raw.BuffTargetTypes.Trim().Split(',');
                this.BuffTargetTypes = new BuffTargetType[tempBuffTargetTypesCSV.Length];
                for (int i = 0; i < tempBuffTargetTypesCSV.Length; i++)
                {
                    this.BuffTargetTypes[i] = (BuffTargetType)int.Parse(tempBuffTargetTypesCSV[i]);
                }

                // there is a custom BuffTargetSubType
                if(!string.IsNullOrEmpty(raw.BuffTargetSubTypes))
                {
                    string[] tempBuffTargetSubTypesCSV = raw.BuffTargetSubTypes.Trim().Split(',');
                    this.BuffTargetSubTypes = new global::Unlocks.ConditionSubType[tempBuffTargetSubTypesCSV.Length];
                    for(int i=0; i<tempBuffTargetSubTypesCSV.Length; i++)
                    {
                        // Each entry is passed on as it is, including any space left after a
                        // comma, because only the whole string was trimmed.
                        this.BuffTargetSubTypes[i] = new Unlocks.ConditionSubType(tempBuffTargetSubTypesCSV[i]);
                    }
                }
            }
        }

        public BuffCardItemModel CardItemModel
        {
            get
            {
                return this.cardItemModel;
            }
            set
            {
                // A locked slot throws, and assigning null clears the slot. The setter only
                // records the assignment; adding or removing the player's buff is done by
                // EquipCardBuffCMD and UnequipCardBuffCMD.
                if (value != null)
                {
                    // A slot with no UnlockCondition counts as unlocked.
                    if (this.UnlockCondition != null && !this.UnlockCondition.IsUnlocked)
                    {
                        throw new Exception("Can't add card to locked slot.");
                    }

                    if (!AcceptsBuffTargetType(value.BuffModel.BuffTargetType) ||
                        !AcceptsBuffTargetSubType(value.BuffModel.BuffTargetSubType))
                    {
                        // Joins the accepted types with ", " for the warning message only.
                        string expectedBuffTargetTypes = string.Empty;
                        for(int i=0; i<this.BuffTargetTypes.Length; i++)
                        {
                            if(i > 0) { expectedBuffTargetTypes += ", "; }
                            expectedBuffTargetTypes += BuffTargetTypes[i].ToString();
                        }

                        if (!AcceptsBuffTargetType(value.BuffModel.BuffTargetType))
                        {
                            UnityEngine.Debug.LogWarning("Can't add Card of BuffTargetType " + value.BuffModel.BuffTargetType +
                            " to this slot.  Expected: " + expectedBuffTargetTypes + ". Ignoring.");
                        }
                        else
                        {
                            UnityEngine.Debug.LogWarning("Can't add Card of BuffTargetSubType " + value.BuffModel.BuffTargetSubType.RawVal +
                            " to this slot.");
                        }
                        // Returning here skips the assignment below, so a rejected card leaves the
                        // previous card and ActiveCardID unchanged.
                        return;
                    }

                    this.ActiveCardID = value.ID;
                    // The card's buff takes the slot's zone array by reference, so later changes
                    // to that array show through in the card.
                    value.BuffModel.TargetZoneIDs = this.TargetZoneIDs;
                }
                else
                {
                    this.ActiveCardID = EMPTY_CARD_ID;
                }

                this.cardItemModel = value;
            }
        }

        /// <summary>
        /// Linear scan over BuffTargetTypes, which must be non-null. A slot built without custom
        /// data only gets the array from CopyMainDataFrom.
        /// </summary>
        public bool AcceptsBuffTargetType(BuffTargetType buffTargetType)
        {
            for (int i = 0; i < BuffTargetTypes.Length; i++)
            {
                if(this.BuffTargetTypes[i] == buffTargetType)
                {
                    return true;
                }
            }

            return false;
        }

        public bool AcceptsBuffTargetSubType(Unlocks.ConditionSubType conditionSubType)
        {
            if(this.BuffTargetSubTypes == null) // slot can accept all BuffTargets or any given BuffTargetType
            {
                return true;
            }

            if(conditionSubType == null) // slot accepts certain BuffTargetSubTypes, but the given BuffTarget is untargeted
            {
                return false;
            }
            
            // Compares RawVal values, not the ConditionSubType objects themselves; the first match
            // returns true.
            for(int i=0; i<this.BuffTargetSubTypes.Length; i++)
            {
                if(this.BuffTargetSubTypes[i].RawVal == conditionSubType.RawVal)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null dictionary, or one without ACTIVE_CARD_ID_KEY, gives EMPTY_CARD_ID. Only the ID
        /// is set here; the card itself is assigned later, as InitEquippedCardsAndBuffs does.
        /// </summary>
        public void ParseActiveCard(Dictionary<string, string> customData)
        {
            this.ActiveCardID = customData != null && customData.ContainsKey(ACTIVE_CARD_ID_KEY) ?
                customData[ACTIVE_CARD_ID_KEY] : EMPTY_CARD_ID;
        }

        /// <summary>
        /// Copies the base data and shares the source's type, subtype and zone arrays by reference.
        /// ActiveCardID and the assigned card are not copied.
        /// </summary>
        public override void CopyMainDataFrom(ItemModel source)
        {
            if (!(source is BuffCardSlotItemModel))
            {
                throw new System.Exception("Must be CardSlotItemModel");
            }

            // base
            base.CopyMainDataFrom(source); 

            // specific
            this.BuffTargetTypes = (source as BuffCardSlotItemModel).BuffTargetTypes;
            this.BuffTargetSubTypes = (source as BuffCardSlotItemModel).BuffTargetSubTypes;
            this.TargetZoneIDs = (source as BuffCardSlotItemModel).TargetZoneIDs;
        }

        /// <summary>
        /// A clone carries the slot's rules but no active card.
        /// </summary>
        public override ItemModel Clone()
        {
            BuffCardSlotItemModel clone = new BuffCardSlotItemModel();
            clone.CopyMainDataFrom(this);
            return clone;
        }
    }
}
