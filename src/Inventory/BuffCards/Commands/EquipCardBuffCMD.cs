/*
 * Applies one card's buff to the player. The constructor gets the PlayerModel from the dependency
 * container, so that model must be registered first. Execute passes the whole card to
 * ActiveItemBuffsCollection.ApplyBuffFromItem.
 */
using System;
using Inventory.Buffs;
using UnityEngine;

namespace Inventory.BuffCards.Commands
{
    public class EquipCardBuffCMD
    {
        private BuffCardItemModel cardItemModel;
        private Player.PlayerModel playerModel;

        public EquipCardBuffCMD(BuffCardItemModel cardItemModel)
        {
            this.cardItemModel = cardItemModel;
            this.playerModel = DIFramework.AppContext.Instance.DependencyContainer.GetRegisteredInstance<Player.PlayerModel>();
        }

        public void Execute()
        {
            this.playerModel.ActiveItemBuffsCollection.ApplyBuffFromItem(cardItemModel);
        }
    }
}
