/*
 * Equips cards into slots by running the server cloud script function equipCardToSlot, raising an
 * event when each call returns or fails. Removal calls the same function with the card ID passed
 * as emptyCardID. Equipping and removing are therefore one server operation that differ only in
 * the card sent and the events raised.
 */
using System;
using Net.Connection;
using PlayFab;
using PlayFab.Internal;
using PlayFab.ClientModels;
using Utils;

namespace Services.Equipment
{
    public class EquipmentService
    {
        private PlayFabConnection connection;

        public event Action CardEquippedToSlot;
        public event Action CardEquipToSlotFailed;

        public event Action CardRemovedFromSlot;
        public event Action CardRemoveFromSlotFailed;

        public EquipmentService(PlayFabConnection connection)
        {
            this.connection = connection;
        }

        public void EquipCardToSlot(string slotInstanceID, string cardID)
        {
            // The parameters go as an anonymous object serialized to JSON with fields
            // SlotInstanceID and CardID, and the request also generates a PlayStream event.
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
                FunctionName = "equipCardToSlot",
                FunctionParameter = new {
                    SlotInstanceID = slotInstanceID,
                    CardID = cardID
                },
                GeneratePlayStreamEvent = true
            };

            PlayFabClientAPI.ExecuteCloudScript(request, onCardEquippedToSlot, onCardEquipToSlotFailed, null);
        }

        /// <summary>
        /// Fires for any cloud script call that returns a result; the result is not inspected.
        /// </summary>
        private void onCardEquippedToSlot(ExecuteCloudScriptResult result)
        {
            if (CardEquippedToSlot != null)
                CardEquippedToSlot();
        }

        private void onCardEquipToSlotFailed(PlayFabError obj)
        {
            if (CardEquipToSlotFailed != null)
                CardEquipToSlotFailed();
        }

        /// <summary>
        /// Sends the same request as EquipCardToSlot with different callbacks, so an equip and a
        /// removal in flight at once raise separate events.
        /// </summary>
        public void RemoveCardFromSlot(string slotInstanceID, string emptyCardID)
        {
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
                FunctionName = "equipCardToSlot",
                FunctionParameter = new {
                    SlotInstanceID = slotInstanceID,
                    CardID = emptyCardID
                },
                GeneratePlayStreamEvent = true
            };
            PlayFabClientAPI.ExecuteCloudScript(request, onCardRemovedFromSlot, onCardRemoveFailed, null);
        }

        private void onCardRemovedFromSlot(ExecuteCloudScriptResult obj)
        {
            if (CardRemovedFromSlot != null)
                CardRemovedFromSlot();
        }

        private void onCardRemoveFailed(PlayFabError obj)
        {
            if (CardRemoveFromSlotFailed != null)
                CardRemoveFromSlotFailed();
        }
    }
}
