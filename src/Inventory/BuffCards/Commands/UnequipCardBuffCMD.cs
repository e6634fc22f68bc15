/*
 * Removes a card's buff from the player: Execute asks ActiveItemBuffsCollection to remove the buff
 * for the card's item ID, then logs. The slot's assignment is left as it is; a slot is cleared
 * through BuffCardSlotItemModel.CardItemModel.
 */
using System;
using UnityEngine;

namespace Inventory.BuffCards.Commands
{
    public class UnequipCardBuffCMD
    {
        private BuffCardItemModel cardItemModel;
        private Player.PlayerModel playerModel;

        public UnequipCardBuffCMD(BuffCardItemModel cardItemModel)
        {
            this.cardItemModel = cardItemModel;
            this.playerModel = DIFramework.AppContext.Instance.DependencyContainer.GetRegisteredInstance<Player.PlayerModel>();
        }

        public void Execute()
        {
            // Remove buff from player
            this.playerModel.ActiveItemBuffsCollection.RemoveBuffByItemID(this.cardItemModel.ID);
            UnityEngine.Debug.Log("Unequipped buff from card: " + this.cardItemModel.Name);
        }
    }
}
