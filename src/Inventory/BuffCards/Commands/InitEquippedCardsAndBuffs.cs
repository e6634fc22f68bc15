/*
 * Re-equips saved cards. It visits each slot in the player's inventory whose ActiveCardID is not
 * EMPTY_CARD_ID, looks the card up by ID, assigns it to the slot and then applies its buff through
 * EquipCardBuffCMD. A card missing from the inventory is logged and skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Inventory.BuffCards.Commands
{
    public class InitEquippedCardsAndBuffs
    {
        private Player.PlayerModel playerModel;

        public InitEquippedCardsAndBuffs()
        {
            this.playerModel = DIFramework.AppContext.Instance.DependencyContainer.GetRegisteredInstance<Player.PlayerModel>();
        }

        public void Execute()
        {
            List<ItemModel> cardItemModels = this.playerModel.InventoryModel.GetAllItemsOfType<BuffCardSlotItemModel>();
            if (cardItemModels != null)
            {
                for (int i = 0; i < cardItemModels.Count; i++)
                {
                    BuffCardSlotItemModel slotItemModel = (BuffCardSlotItemModel)cardItemModels[i];
                    if (slotItemModel.ActiveCardID != BuffCardSlotItemModel.EMPTY_CARD_ID)
                    {
                        BuffCardItemModel cardItemModel = (BuffCardItemModel)this.playerModel.InventoryModel.GetItemByID(slotItemModel.ActiveCardID);
                        if(cardItemModel == null)
                        {
                            UnityEngine.Debug.LogWarning("Slot ID " + slotItemModel.ID + " references a card which doesn't exist in player's inventory.  " +
                            "Was it revoked? (Card ID: " + slotItemModel.ActiveCardID + ") Ignoring.");
                            continue;
                        }
                        // The setter checks lock state and target types and copies the slot's
                        // zones to the buff. A locked slot throws here, which stops the loop for
                        // all remaining slots.
                        slotItemModel.CardItemModel = cardItemModel;
                        new EquipCardBuffCMD(cardItemModel).Execute();
                    }
                }
            }
        }
    }
}
