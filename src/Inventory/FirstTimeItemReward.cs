/*
 * Grants an item's first-time rewards once that item first enters the player's inventory, with a
 * stack count of 1. onItemAdded records a pending batch and asks the inventory service to grant
 * each reward ID. onItemGranted then matches each incoming grant to an open slot in the pending
 * batches. When every slot of a batch holds an instance ID, clones of the catalog items for those
 * rewards are added to the inventory, and the batch is dropped. The first-time view command then
 * runs and FirstTimeItemsGranted fires. The pending list is the only state shared between the two
 * handlers.
 */
using Player;
using System;
using System.Collections.Generic;
using DIFramework;

namespace Inventory
{
    /// <summary>
    /// One pending batch of first-time rewards: InstanceIDs runs parallel to FirstTimeItemIDs, a
    /// null or empty slot means that reward hasn't been granted yet, and NumGranted counts the
    /// filled slots.
    /// </summary>
    class FirstTimeItemsCollection
    {
        public string OriginalItemID;
        public string[] FirstTimeItemIDs;
        public string[] InstanceIDs;
        public int NumGranted;

        public FirstTimeItemsCollection (string originalItemID, string[] firstTimeItemIDs)
        {
            OriginalItemID = originalItemID;
            FirstTimeItemIDs = firstTimeItemIDs;
            InstanceIDs = new string[firstTimeItemIDs.Length];
            NumGranted = 0;
        }
    }

    public class FirstTimeItemRewardsController
    {
        /// <summary>
        /// Raised once per finished batch, with the original item ID, the reward IDs, and the
        /// instance IDs in the same order.
        /// </summary>
        public event Action<string, string[], string[]> FirstTimeItemsGranted;

        private Net.Services.Inventory.InventoryService inventoryService;
        private InventoryModel playerInventoryModel;
        private CatalogModel catalogModel;

        /// <summary>
        /// Batches whose grants are still arriving; onItemAdded appends to this list, and
        /// onItemGranted fills and removes entries.
        /// </summary>
        private List<FirstTimeItemsCollection> firstTimeItemCollections = new List<FirstTimeItemsCollection>();

        public FirstTimeItemRewardsController ()
        {
            // Needs the inventory service, player model and catalog already registered in the
            // container.
            inventoryService = AppContext.Container.GetRegisteredInstance<Net.Services.Inventory.InventoryService>();
            inventoryService.ItemGranted += onItemGranted;
            playerInventoryModel = AppContext.Container.GetRegisteredInstance<PlayerModel>().InventoryModel;
            playerInventoryModel.ItemAdded += onItemAdded;
            catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
        }

        private void onItemAdded (ItemModel itemModel)
        {
            //We only want to process if this is the first time the item has been added and it has FirstTimeRewardIDs.  Nested rewards are not supported right now, hence the StackedCount
            if (itemModel.FirstTimeRewardIDs != null && itemModel.StackedCount == 1)
            {
                // The batch is recorded before any grant is requested, so it is already in place
                // for any grant event raised before the loop ends.
                firstTimeItemCollections.Add(new FirstTimeItemsCollection(itemModel.ID, itemModel.FirstTimeRewardIDs));
                for (int i = 0; i < itemModel.FirstTimeRewardIDs.Length; i++)
                {
                    inventoryService.GrantItem(itemModel.FirstTimeRewardIDs[i]);
                }
            }
        }

        private void onItemGranted(string itemID, string instanceID)
        {
            // With no pending batches, grants of other items are ignored.
            if (firstTimeItemCollections.Count == 0)
            {
                return;
            }

            List<FirstTimeItemsCollection> firstTimeItemsCollectionsCompleted = null;
            // The loop doesn't stop at the first match, so one grant can fill a matching slot in
            // every pending batch that still has one open.
            for (int i = 0; i < firstTimeItemCollections.Count; i++)
            {
                FirstTimeItemsCollection firstTimeItemsCollection = firstTimeItemCollections[i];
                // Find the first unfilled slot for this ID: for rewards ["a","b","a"], a first
                // grant of "a" takes slot 0, a second skips the filled slot 0 and takes slot 2,
                // and a third finds none.
                int currIndex = Array.IndexOf(firstTimeItemsCollection.FirstTimeItemIDs, itemID);
                while (currIndex != -1 && !string.IsNullOrEmpty(firstTimeItemsCollection.InstanceIDs[currIndex]))
                {
                    currIndex = Array.IndexOf(firstTimeItemsCollection.FirstTimeItemIDs, itemID, currIndex + 1);
                }

                //Ensure result was contained in FirstTimeItemIDs IDs and not yet granted.  
                //we are also breaking from our assumption that we can't give out more than one first time item...hopefully not going to come back and bite me someday with that
                if (currIndex != -1 && string.IsNullOrEmpty(firstTimeItemsCollection.InstanceIDs[currIndex]))
                {
                    firstTimeItemsCollection.NumGranted++;
                    firstTimeItemsCollection.InstanceIDs[currIndex] = instanceID;
                    //Track collection of all granted 
                    if (firstTimeItemsCollection.NumGranted == firstTimeItemsCollection.FirstTimeItemIDs.Length)
                    {
                        if (firstTimeItemsCollectionsCompleted == null)
                        {
                            firstTimeItemsCollectionsCompleted = new List<FirstTimeItemsCollection>();
                        }
                        firstTimeItemsCollectionsCompleted.Add(firstTimeItemsCollection);
                    }
                }
            }

            // Completed batches are handled after the scan so the pending list isn't changed while
            // it is being looped over.
            if (firstTimeItemsCollectionsCompleted != null)
            {
                for (int i = 0; i < firstTimeItemsCollectionsCompleted.Count; i++)
                {
                    //Now we add them to the player model
                    for (int k = 0; k < firstTimeItemsCollectionsCompleted[i].FirstTimeItemIDs.Length; k++)
                    {
                        // Catalog entries are cloned because InventoryModel.AddItem refuses
                        // catalog-referenced models; each add raises ItemAdded, which re-enters
                        // onItemAdded.
                        playerInventoryModel.AddItem(catalogModel.GetItemByID(firstTimeItemsCollectionsCompleted[i].FirstTimeItemIDs[k]).Clone());
                    }
                    // Once the batch is dropped, later grants of the same IDs no longer match it.
                    firstTimeItemCollections.Remove(firstTimeItemsCollectionsCompleted[i]);
                    new UI.Commands.ShowFirstTimeItemViewCMD(firstTimeItemsCollectionsCompleted[i].OriginalItemID).Execute();
                    if (FirstTimeItemsGranted != null)
                    {
                        FirstTimeItemsGranted(firstTimeItemsCollectionsCompleted[i].OriginalItemID, firstTimeItemsCollectionsCompleted[i].FirstTimeItemIDs, firstTimeItemsCollectionsCompleted[i].InstanceIDs);
                    }
                }
            }
        }
    }
}
