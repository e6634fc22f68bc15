/*
 * Links catalog card-slot groups to their slots. It indexes every catalog slot by ID, then for
 * each group pushes the group's TargetZoneIDs onto the slots it lists. It also stores on the group
 * the union of those slots' BuffTargetTypes. Zones set here reach a copied slot only if it is
 * copied through CopyMainDataFrom after this runs.
 */
using System;
using System.Collections.Generic;
using Inventory.Buffs;

namespace Inventory.BuffCards.Commands
{
    public class SetupBuffCardSlotGroupsCMD
    {
        private CatalogModel catalogModel;
        
        public SetupBuffCardSlotGroupsCMD()
        {
            this.catalogModel = DIFramework.AppContext.Instance.DependencyContainer.GetRegisteredInstance<CatalogModel>();
        }

        public void Execute()
        {
            List<ItemModel> buffCardSlotItemModels = this.catalogModel.GetAllItemsOfType<BuffCardSlotItemModel>();
            List<ItemModel> buffCardSlotGroupItemModels = this.catalogModel.GetAllItemsOfType<BuffCardSlotGroupItemModel>();

            Dictionary<string, BuffCardSlotItemModel> cachedSlotItemModels = new Dictionary<string, BuffCardSlotItemModel>();
            for (int i = 0; i < buffCardSlotItemModels.Count; i++)
            {
                // Dictionary.Add throws on a duplicate ID, so catalog slot IDs must be unique.
                cachedSlotItemModels.Add(buffCardSlotItemModels[i].ID, buffCardSlotItemModels[i] as BuffCardSlotItemModel);
            }

            for (int i = 0; buffCardSlotGroupItemModels != null && i < buffCardSlotGroupItemModels.Count; i++)
            {
                BuffCardSlotGroupItemModel groupItemModel = (BuffCardSlotGroupItemModel)buffCardSlotGroupItemModels[i];
                List<BuffTargetType> buffTargetTypes = new List<BuffTargetType>();
                for (int j = 0; j < groupItemModel.CardSlotIDs.Length; j++)
                {
                    if (!cachedSlotItemModels.ContainsKey(groupItemModel.CardSlotIDs[j]))
                    {
                        UnityEngine.Debug.LogWarning("Slot group " + groupItemModel.ID + " refers to invalid slot: " + 
                            groupItemModel.CardSlotIDs[j] + ". Ignoring.");
                        continue;
                    }

                    BuffCardSlotItemModel buffCardSlotItemModel = cachedSlotItemModels[groupItemModel.CardSlotIDs[j]];

                    // Apply Target Zones
                    buffCardSlotItemModel.TargetZoneIDs = groupItemModel.TargetZoneIDs;

                    // Collate Card Slot target types
                    for (int k = 0; k < buffCardSlotItemModel.BuffTargetTypes.Length; k++)
                    {
                        // Builds the union in first-seen order: slots with types [A, B] and [B, C]
                        // give the group [A, B, C].
                        if (buffTargetTypes.IndexOf(buffCardSlotItemModel.BuffTargetTypes[k]) == -1)
                        {
                            buffTargetTypes.Add(buffCardSlotItemModel.BuffTargetTypes[k]);
                        }
                    }
                }

                // Set BuffTargetTypes
                groupItemModel.BuffTargetTypes = buffTargetTypes.ToArray();
            }
        }
    }
}
