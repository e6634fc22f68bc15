/*
 * Wraps the PlayFab client calls for the catalog, the player inventory, item grants and container
 * unlocks. Each call turns its asynchronous result into a typed model and raises a matching event,
 * so callers subscribe before calling the public methods. Catalog entries and owned items both
 * pass through parseItemModelFromType, which picks a concrete ItemModel subclass from the item
 * class string. Grants either call the "grantItems" cloud script at once or, when batching is on,
 * are queued and sent by onUpdated, which runs on every dispatcher update, in batches of up to
 * ITEM_BATCH_SIZE. onItemsGranted splits the script's reply into ItemGranted events.
 */
using System;
using System.Collections.Generic;
using Inventory;
using UnityEngine;
using PlayFab;
using UniRx;
using PlayFab.ClientModels;
using PlayFab.Json;
using PlayFab.SharedModels;
using Inventory.Bundle;

namespace Net.Services.Inventory
{
	public class InventoryService
	{
		/// <summary>
		/// Longest time a partial batch (fewer than ITEM_BATCH_SIZE IDs) waits before it is sent,
		/// measured in unscaled seconds from the moment the first item entered an empty queue.
		/// </summary>
		private const float GRANT_ITEMS_DELAY_SEC = 1f;
		/// <summary>
		/// Pause after each batch is sent before onUpdated starts timing the next one; it counts
		/// only on frames where the queue is non-empty and no response is awaited.
		/// </summary>
		private const float POST_ITEM_RESPONSE_DELAY_SEC = 0.5f;
		/// <summary>
		/// Largest number of IDs in one grantItems call; reaching this many queued IDs sends at
		/// once without waiting for GRANT_ITEMS_DELAY_SEC.
		/// </summary>
		private const int ITEM_BATCH_SIZE = 20;

		/// <summary>
		/// Keys read from the cloud script's JSON FunctionResult: "result" holds the payload
		/// string, and "error" is read for logging only when that payload is missing or empty.
		/// </summary>
		private const string CLOUD_SCRIPT_RESULT_PROPERTY = "result";
		private const string CLOUD_SCRIPT_ERROR_PROPERTY  = "error";
		/// <summary>
		/// The grant payload is a list of entries split on ',' whose two fields are split on ':';
		/// for example, "a:1,b:2" yields ItemGranted("a","1") and ItemGranted("b","2").
		/// </summary>
		private const char CLOUD_SCRIPT_ITEMS_SEPARATOR = ',';
		private const char CLOUD_SCRIPT_ITEM_PROPS_SEPARATOR = ':';

		// Events //
		public event Action<CatalogModel> CatalogReceived;
		public event Action<InventoryServiceError> CatalogFailed;
		public event Action<InventoryModel> InventoryReceived;
		public event Action<InventoryServiceError> InventoryFailed;
		public event Action<string, string> ItemGranted;
		/// <summary>
		/// The arguments are the granted items, then the "GM", "XP" and "GC" currency amounts, in
		/// that order.
		/// </summary>
		public event Action<List<ItemModel>, int, int, int> ContainerOpened;
		public event Action<InventoryServiceError> ContainerOpenFailed;

		// Instance Fields //
		private Connection.PlayFabConnection connection = null;
		/// <summary>
		/// Copied into RevisionSelection on every cloud script request.
		/// </summary>
		private PlayFab.ClientModels.CloudScriptRevisionOption cloudScriptRevision;
		private Platforms.Platform platform = null;
		private UpdateDispatch.UpdateDispatcher updateDispatcher = null;
        /// <summary>
        /// FIFO of item IDs waiting to be granted when batching is on; GrantItem fills it and
        /// onUpdated drains it.
        /// </summary>
        private Queue<string> queuedItems = new Queue<string>();
        /// <summary>
        /// Seconds accumulated toward GRANT_ITEMS_DELAY_SEC; GrantItem resets it only when the
        /// queue goes from empty to one item, and onUpdated sets it after each send.
        /// </summary>
        private float itemsQueueTimeElapsed = 0;
        /// <summary>
        /// Set only when a batch is sent while IDs are still queued, so the next batch waits for
        /// onItemsGranted to clear it.
        /// </summary>
        private bool isWaitingForGrantItemsResponse = false;
        /// <summary>
        /// Raised after every batch send and cleared once POST_ITEM_RESPONSE_DELAY_SEC has elapsed
        /// in onUpdated.
        /// </summary>
        private bool isWaitingPostResponse = false;
        private float postResponseTimeElapsed = 0;
        /// <summary>
        /// Fixed at construction; when false, GrantItem sends each ID in its own cloud script call
        /// and onUpdated returns at once.
        /// </summary>
        private bool batchGrantedItems = false;


		// Init //
		public InventoryService(Connection.PlayFabConnection connection, PlayFab.ClientModels.CloudScriptRevisionOption cloudScriptRevision, Platforms.Platform platform, bool batchGrantedItems)
		{
			this.connection = connection;
			this.cloudScriptRevision = cloudScriptRevision;
			this.platform = platform;
			this.batchGrantedItems = batchGrantedItems;
			this.updateDispatcher = DIFramework.AppContext.Container.GetRegisteredInstance<UpdateDispatch.UpdateDispatcher>();
			// onUpdated is hooked for the service's lifetime whether or not batching is on, and it
			// exits early when batching is off.
			this.updateDispatcher.Updated += this.onUpdated;
		}

		// Public Methods //
		public void GetCatalog(string catalogVersionOverride = null)
		{
			// An explicit catalog version is fetched straight from PlayFab; otherwise the catalog
			// comes from the platform's OnCatalog stream, whose failures are not routed to
			// onCatalogItemsFailed.
			if (catalogVersionOverride != null)
			{
				GetCatalogItemsRequest getCatalogItemsRequest = new GetCatalogItemsRequest { CatalogVersion = catalogVersionOverride };
				PlayFabClientAPI.GetCatalogItems(getCatalogItemsRequest, result => this.onCatalogItemsReceived(result.Catalog), this.onCatalogItemsFailed);
			}
			else
			{
				this.platform.OnCatalog.Subscribe(this.onCatalogItemsReceived);
			}
		}

		private void onCatalogItemsReceived(List<CatalogItem> catalogItems)
		{
			// With no CatalogReceived listener the incoming list is not parsed at all.
			if (this.CatalogReceived != null)
			{
				CatalogModel catalog = new CatalogModel();
				catalog.LastUpdatedTime = DateTime.Now.Ticks;

				for (int i = 0; i < catalogItems.Count; ++i)
				{
					CatalogItem playFabCatalogItem = catalogItems[i];
					// Entries without an ItemClass are logged and skipped instead of failing the
					// whole catalog.
					if (string.IsNullOrEmpty(playFabCatalogItem.ItemClass))
					{
						Debug.LogWarning("Item with ID " + playFabCatalogItem.ItemId + " ItemClass was not specified. Ignoring.");
						continue;
					}

					// Enum.Parse throws if ItemClass is not an ItemType name;
					// parsePlayerOwnedItemByType handles unknown classes differently.
					ItemType itemType = (ItemType)Enum.Parse(typeof(ItemType), playFabCatalogItem.ItemClass);
					ItemModelRaw itemModelRaw = JsonUtility.FromJson<ItemModelRaw>(playFabCatalogItem.CustomData);
					Rarity.RarityType itemRarity = Rarity.RarityType.None;
					string[] firstTimeRewardIDs = null;
					// Bundles keep RarityType.None and no reward IDs. Every other entry must carry
					// RarityType as an integer string, so "2" becomes (RarityType)2 and
					// non-numeric text makes int.Parse throw.
					if (itemType != ItemType.Bundle)
					{
                        itemRarity = (Rarity.RarityType)int.Parse(itemModelRaw.RarityType);
						// Trim removes only outer whitespace, so " a,b " gives ["a","b"] but "a,
						// b" gives ["a"," b"].
						firstTimeRewardIDs = (itemModelRaw.FirstTimeRewardIDs != null) ? itemModelRaw.FirstTimeRewardIDs.Trim().Split(',') : null;
					}

                    // Catalog entries are built with zero remaining uses and the raw CustomData
                    // string, and they have no instance data; the bundle info is used only by the
                    // Bundle case.
                    ItemModel itemModel = parseItemModelFromType(
                        itemType, playFabCatalogItem.ItemId, playFabCatalogItem.DisplayName, playFabCatalogItem.Description, itemRarity, 0, firstTimeRewardIDs, playFabCatalogItem.CustomData, null, playFabCatalogItem.Bundle);

                    itemModel.IsCatalogItem = true;
					catalog.AddItem(itemModel, true);
				}

				CatalogReceived(catalog);
			}
		}

		private void onCatalogItemsFailed(PlayFabError playFabError)
		{
			Debug.LogError("Failed to get catalog from PlayFab.");
			if (this.CatalogFailed != null)
			{
				this.CatalogFailed(InventoryServiceError.GetCatalogInvalidParams);
			}
		}

		public void GetInventory()
		{
			GetUserInventoryRequest getUserInventoryRequest = new GetUserInventoryRequest();
			PlayFabClientAPI.GetUserInventory(getUserInventoryRequest, this.onInventoryReceived, this.onInventoryFailed);
		}

		private void onInventoryReceived(GetUserInventoryResult getUserInventoryResult)
		{
			if (this.InventoryReceived != null)
			{
				InventoryModel inventory = new InventoryModel();
				for (int i=0; i < getUserInventoryResult.Inventory.Count; ++i)
				{
					ItemInstance invItem = getUserInventoryResult.Inventory[i];

					ItemModel itemModel = this.parsePlayerOwnedItemByType(invItem);
					// The expiration is converted to local time and its ticks are divided by
					// TicksPerSecond, giving whole seconds counted from DateTime's tick origin,
					// then cast to uint; items without an expiration get 0.
					itemModel.PurchaseExpirySec = (uint) (invItem.Expiration.HasValue ? (invItem.Expiration.Value.ToLocalTime().Ticks / TimeSpan.TicksPerSecond) : 0);
					inventory.AddItem(itemModel, true);
				}

				// The gem amount is set only when the "GM" currency is present; otherwise it keeps
				// InventoryModel's default.
				if (getUserInventoryResult.VirtualCurrency.ContainsKey("GM"))
				{
					inventory.GemsCurrencyAmount = getUserInventoryResult.VirtualCurrency["GM"];
				}

				this.InventoryReceived(inventory);
			}
		}

		private ItemModel parsePlayerOwnedItemByType(ItemInstance itemInstance)
		{
			// A missing ItemClass throws. An ItemClass that is not an ItemType name is mapped to
			// (ItemType)(-1) instead of throwing in Enum.Parse, and is left for the switch in
			// parseItemModelFromType to handle.
			if (itemInstance.ItemClass == null)
			{
				throw new Exception("Inventory item with ID: " + itemInstance.ItemId + " doesn't have an ItemClass defined.");
			}

			ItemType itemType = (Enum.IsDefined(typeof(ItemType), itemInstance.ItemClass)) ? (ItemType)Enum.Parse(typeof(ItemType), itemInstance.ItemClass) : (ItemType)(-1);
			// Items that report no RemainingUses are treated as having one use.
			int remainingUses = itemInstance.RemainingUses ?? 1;
			Rarity.RarityType rarityType = Rarity.RarityType.None;
			string description = "TODO: insert description from catalog definition";
			// Owned items pass no catalog CustomData string or reward IDs but do pass the
			// instance's CustomData dictionary, which only the CardSlot case reads.
			ItemModel itemModel = parseItemModelFromType(itemType, itemInstance.ItemId, itemInstance.DisplayName, description, rarityType, remainingUses, null, null, itemInstance.CustomData, null);
			itemModel.InstanceID = itemInstance.ItemInstanceId;
			return itemModel;
		}

        /// <summary>
        /// Maps each handled ItemType to its concrete model subclass, passing the same common
        /// arguments; any other value, including the -1 fallback, ends in the default branch, which
        /// throws with the type name.
        /// </summary>
        private ItemModel parseItemModelFromType(ItemType itemType, string ID, string displayName, string description,
            Rarity.RarityType rarityType, int remainingUses, string[] firstTimeRewardIDs, string customData = null, Dictionary<string, string> instanceCustomData = null, CatalogItemBundleInfo bundleInfo = null)
        {
            ItemModel itemModel = null;
            switch (itemType)
            {
                case ItemType.AccountBuff:
					itemModel = new global::Inventory.AccountBuffs.AccountBuffItemModel(ID, displayName, description, rarityType, remainingUses, firstTimeRewardIDs, customData);
                    break;
                case ItemType.Card:
					itemModel = new global::Inventory.BuffCards.BuffCardItemModel(ID, displayName, description, rarityType, remainingUses, firstTimeRewardIDs, customData);
                    break;
                case ItemType.CardSlot:
                    itemModel = new global::Inventory.BuffCards.BuffCardSlotItemModel(ID, displayName, description, rarityType, remainingUses, firstTimeRewardIDs, customData);
                    // The CardSlot case is the only one that uses per-instance data, which it
                    // hands to ParseActiveCard after construction.
                    if (instanceCustomData != null)
                    {
                        (itemModel as global::Inventory.BuffCards.BuffCardSlotItemModel).ParseActiveCard(instanceCustomData);
                    }
                    break;
                case ItemType.CardSlotGroup:
					itemModel = new global::Inventory.BuffCards.BuffCardSlotGroupItemModel(ID, displayName, description, rarityType, remainingUses, firstTimeRewardIDs, customData);
                    break;
                case ItemType.CardsContainer:
					itemModel = new global::Inventory.Chests.ChestItemModel(ID, displayName, description, rarityType, remainingUses, firstTimeRewardIDs, customData);
                    break;
                case ItemType.Guildian:
					itemModel = new global::Inventory.Guildians.GuildianItemModel(ID, displayName, description, rarityType, remainingUses, firstTimeRewardIDs, customData);
                    break;
                case ItemType.ZoneKey:
					itemModel = new global::Inventory.ZoneKeys.ZoneKeyItemModel(ID, displayName, description, rarityType, remainingUses, firstTimeRewardIDs, customData);
                    break;
                case ItemType.Bundle:
                    // The Bundle case is the only one that receives the catalog bundle info.
                    itemModel = new global::Inventory.Bundle.BundleItemModel(ID, displayName, description, rarityType, remainingUses, firstTimeRewardIDs, customData, bundleInfo);
                    break;
                default:
                    throw new Exception("Unhandled ItemModel type found: " + itemType.ToString());
            }

            return itemModel;
        }

		private void onInventoryFailed(PlayFabError playFabError)
		{
			Debug.LogError("Failed to get user Inventory from PlayFab");
			if (this.InventoryFailed != null)
			{
				this.InventoryFailed(InventoryServiceError.GetInventoryInvalidParams);
			}
		}

        public void GrantItem(string itemID)
        {
            if (this.batchGrantedItems)
            {
                this.queuedItems.Enqueue(itemID);

                // Timing starts only when the queue goes from empty to one item, so later items
                // join the pending batch without extending its wait; for example, items queued at
                // 0 s and 0.8 s are both sent at about 1.0 s.
                if (this.queuedItems.Count == 1)
                {
                    this.itemsQueueTimeElapsed = 0;
                }
            }
            else
            {
                this.execGrantItemsCloudScript(new string[] { itemID });
            }
        }

        private void onUpdated()
        {
            // Nothing is sent while a previous batch's response is outstanding or when the queue
            // is empty.
            if (!this.batchGrantedItems || this.isWaitingForGrantItemsResponse || this.queuedItems.Count == 0)
            {
                return;
            }

            // Wait for PostItemResponse delay to slow down item granting.
            if (this.isWaitingPostResponse)
            {
                // Unscaled time keeps the delays independent of Time.timeScale.
                this.postResponseTimeElapsed += Time.unscaledDeltaTime;
                if (this.postResponseTimeElapsed < POST_ITEM_RESPONSE_DELAY_SEC)
                {
                    return;
                }

                this.postResponseTimeElapsed = 0;
                this.isWaitingPostResponse = false;
            }

            this.itemsQueueTimeElapsed += Time.unscaledDeltaTime;
            // A batch goes out when ITEM_BATCH_SIZE IDs are queued or when GRANT_ITEMS_DELAY_SEC
            // has passed; for example, 25 queued IDs send 20 immediately.
            if (this.queuedItems.Count < ITEM_BATCH_SIZE && this.itemsQueueTimeElapsed < GRANT_ITEMS_DELAY_SEC)
            {
                return;
            }

            // Queue up the ItemIDs to grant.
            string[] itemIDs = (this.queuedItems.Count < ITEM_BATCH_SIZE) ? new string[this.queuedItems.Count] : new string[ITEM_BATCH_SIZE];
            for (int i = 0; i < itemIDs.Length; ++i)
            {
                itemIDs[i] = this.queuedItems.Dequeue();
            }

            // When IDs are left over, the next send waits for onItemsGranted, and the timer is
            // preset to the full delay so the leftover partial batch goes out right after the
            // post-response pause. In the 25-ID example, the remaining 5 are sent 0.5 s after the
            // reply.
            if (this.queuedItems.Count > 0)
            {
                this.isWaitingForGrantItemsResponse = true;
                this.itemsQueueTimeElapsed = GRANT_ITEMS_DELAY_SEC;
            }
            else
            {
                // An emptied queue resets the timer so the next GrantItem starts a fresh delay.
                this.isWaitingForGrantItemsResponse = false;
                this.itemsQueueTimeElapsed = 0;
            }

            // Every send, batched or final, starts the post-response pause.
            this.isWaitingPostResponse = true;
            this.postResponseTimeElapsed = 0;
            this.execGrantItemsCloudScript(itemIDs);
        }

        private void execGrantItemsCloudScript(string[] itemIDs)
        {
            // The anonymous FunctionParameter is serialized with the ID array and the platform's
            // default catalog version; GeneratePlayStreamEvent asks PlayFab to log the call as a
            // PlayStream event.
            ExecuteCloudScriptRequest executeCloudScriptRequest = new ExecuteCloudScriptRequest
            {
                FunctionName = "grantItems",
                FunctionParameter = new {
                    ItemIDs = itemIDs,
					CatalogVersion = platform.DefaultCatalogVersion
                },
                GeneratePlayStreamEvent = true
            };
			executeCloudScriptRequest.RevisionSelection = this.cloudScriptRevision;
            PlayFabClientAPI.ExecuteCloudScript(executeCloudScriptRequest, this.onItemsGranted, this.onItemsGrantFailed);
        }

        private void onItemsGranted(ExecuteCloudScriptResult result)
        {
            // Cleared before the listener check so the batch queue resumes even when nobody
            // handles ItemGranted.
            this.isWaitingForGrantItemsResponse = false;
            if (this.ItemGranted != null)
            {
                string itemResult = this.parseCloudScriptResult(result);
                // A null result means parseCloudScriptResult has already logged the error.
                if (itemResult == null) { return; }
                string[] itemGrants = itemResult.Trim().Split(CLOUD_SCRIPT_ITEMS_SEPARATOR);
                if (itemGrants == null) { return; }

                for (int i = 0; i < itemGrants.Length; ++i)
                {
                    string[] itemProps = itemGrants[i].Split(CLOUD_SCRIPT_ITEM_PROPS_SEPARATOR);
                    // Entries without exactly one ':' separator, such as "a" or "a:b:c", are
                    // logged and skipped while the rest are still raised.
                    if (itemProps.Length != 2)
                    {
                        Debug.LogError("Invalid data: " + itemGrants[i]);
                        continue;
                    }

                    this.ItemGranted(itemProps[0], itemProps[1]);
                }
            }
        }

        private void onItemsGrantFailed(PlayFabError playFabError)
        {
            throw new System.NotImplementedException("onItemRewardFailed");
        }

        public void UnlockContainer(string containerItemID)
        {
            UnlockContainerItemRequest unlockContainerItemRequest = new UnlockContainerItemRequest
            {
                ContainerItemId = containerItemID,
                CatalogVersion = this.platform.DefaultCatalogVersion
            };
            // The container is unlocked against the platform's default catalog version, the same
            // version used for grants.
            PlayFabClientAPI.UnlockContainerItem(unlockContainerItemRequest, this.onContainerUnlocked, this.onContainerUnlockFailed);
        }

        private void onContainerUnlocked(UnlockContainerItemResult result)
        {
            // Each currency is read separately, defaults to 0 when absent, and is cast from
            // PlayFab's value to int.
            int gemsResultCount = 0;
            if (result.VirtualCurrency != null && result.VirtualCurrency.ContainsKey("GM"))
            {
                gemsResultCount = (int)result.VirtualCurrency["GM"];
            }

            int xpResultCount = 0;
            if (result.VirtualCurrency != null && result.VirtualCurrency.ContainsKey("XP"))
            {
                xpResultCount = (int)result.VirtualCurrency["XP"];
            }

            int goldResultCount = 0;
            if (result.VirtualCurrency != null && result.VirtualCurrency.ContainsKey("GC"))
            {
                goldResultCount = (int)result.VirtualCurrency["GC"];
            }

            List<ItemModel> itemResults = new List<ItemModel>();
            if (result.GrantedItems != null && result.GrantedItems.Count > 0)
            {
                for (int i = 0; i < result.GrantedItems.Count; ++i)
                {
                    ItemModel resultModel = this.parsePlayerOwnedItemByType(result.GrantedItems[i]);
                    // StackedCount comes from UsesIncrementedBy and falls back to 1 when PlayFab
                    // omits it.
                    resultModel.StackedCount = result.GrantedItems[i].UsesIncrementedBy ?? 1;
                    itemResults.Add(resultModel);
                }
            }

            // The granted items are parsed even when there is no listener, unlike the catalog and
            // inventory paths.
            if (this.ContainerOpened != null)
            {
                this.ContainerOpened(itemResults, gemsResultCount, xpResultCount, goldResultCount);
            }
        }

        private void onContainerUnlockFailed(PlayFabError playFabError)
        {
            if (this.ContainerOpenFailed != null)
            {
                // Every PlayFab error except ContainerNotOwned is reported as InternalServerError.
                InventoryServiceError error = InventoryServiceError.InternalServerError;
                if (playFabError.Error == PlayFabErrorCode.ContainerNotOwned)
                {
                    // This is the error returned if the player doesn't own the container.
                    error = InventoryServiceError.ContainerNotOwned;
                }

                this.ContainerOpenFailed(error);
            }
        }

        private string parseCloudScriptResult(ExecuteCloudScriptResult result)
        {
            // A set Error means the script itself failed to run, so there is no FunctionResult to
            // read.
            if (result.Error != null)
            {
                Debug.LogError("Cloud script javascript error.");
                return null;
            }

            // The cast assumes the script returned a JSON object; the "result" value counts only
            // if it is a string.
            JsonObject jsonResult = (JsonObject)result.FunctionResult;
            object callResult;
            jsonResult.TryGetValue(CLOUD_SCRIPT_RESULT_PROPERTY, out callResult);
            string data = callResult as string;
            string errorMessage = string.Empty;
            // A missing, non-string or empty "result" is treated as failure: the "error" property
            // is logged and null is returned.
            if (string.IsNullOrEmpty(data))
            {
                object resultError;
                jsonResult.TryGetValue(CLOUD_SCRIPT_ERROR_PROPERTY, out resultError);
                errorMessage = resultError as string;
                Debug.LogError("Cloud script error: " + errorMessage);
                return null;
            }
            else
            {
                return data;
            }
        }
	}
}
