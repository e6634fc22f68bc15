/*
 * Shows one first-time item at a time together with its first-time reward items.
 * SetupAndShowViewForItem queues the request if the panel is visible or views are still spawning;
 * otherwise it starts one spawn command per item. onItemViewSpawned places each view and shows the
 * panel with its animations once every expected view has arrived. Closing destroys the spawned
 * views, hides the panel and starts the next queued item, if there is one.
 */
using System;
using System.Collections.Generic;
using DIFramework;
using Inventory;
using Inventory.Commands;
using UnityEngine;

namespace UI.FirstTimeItem
{
	public class FirstTimeItemUIController : IUIController
	{
		public FirstTimeItemUIView firstTimeItemUIView;
		private CatalogModel catalogModel;
		private ItemModel mainItemModel;
		/// <summary>
		/// Number of views expected for the current item. It stays nonzero from the start of
		/// spawning until close, which makes new requests wait.
		/// </summary>
		private int numItemsToSpawn;
		private Queue<ItemModel> requestQueue = new Queue<ItemModel>();
		/// <summary>
		/// Spawned views for the current item, destroyed on close; when the count reaches
		/// numItemsToSpawn the panel is shown.
		/// </summary>
		private List<GameObject> allItemViews = new List<GameObject>();

		public FirstTimeItemUIController(FirstTimeItemUIView firstTimeItemUIView)
		{
			this.firstTimeItemUIView = firstTimeItemUIView;
			// Starts hidden so IsViewVisible stays false until the spawned views are ready.
			firstTimeItemUIView.gameObject.SetActive(false);
			firstTimeItemUIView.CloseButton.onClick.AddListener(onViewClosed);
			catalogModel = AppContext.Container.GetRegisteredInstance<CatalogModel>();
		}

		public event Action<IUIController, bool> RequestFocus;
		public event Action<IUIController> ViewHidden;
		public event Action<IUIController> ViewShown;

		public bool IsViewVisible
		{
			get { return firstTimeItemUIView.gameObject.activeSelf; }
		}

		public UIViewType UIViewType
		{
			get { return UIViewType.FirstTimeItem; }
		}
		
		private void onViewClosed()
		{
			destroyItems();
			HideView();
			
			// Only one queued item is started per close; the rest wait for later closes.
			if (requestQueue.Count != 0)
			{
				SetupAndShowViewForItem(requestQueue.Dequeue());
			}
		}

		private void destroyItems()
		{
			for (int i = 0; i < allItemViews.Count; i++)
			{
				UnityEngine.Object.Destroy(allItemViews[i]);
			}
			allItemViews.Clear();
			numItemsToSpawn = 0;
		}
		
		public void HideView()
		{
			firstTimeItemUIView.gameObject.SetActive(false);
			if (ViewHidden != null)
			{
				ViewHidden(this);
			}
		}

		public void ShowView()
		{
			firstTimeItemUIView.gameObject.SetActive(true);
			if (ViewShown != null)
			{
				ViewShown(this);
			}
		}

		public void SetupAndShowViewForItem(ItemModel mainItemModel)
		{
			// Checking numItemsToSpawn as well covers the time between starting the spawns and the
			// panel becoming visible.
			if (IsViewVisible || numItemsToSpawn > 0)
			{
				requestQueue.Enqueue(mainItemModel);
				return;
			}
			this.mainItemModel = mainItemModel;
			
			// Spawn the main item view, plus the views of any other additional items being awarded.
			numItemsToSpawn = 1;
			// Example: an item with two reward IDs expects 3 views. The total is set before any
			// spawn starts, so a spawn that calls back at once cannot show the panel early.
			if (mainItemModel.FirstTimeRewardIDs != null && mainItemModel.FirstTimeRewardIDs.Length > 0)
			{
				numItemsToSpawn += mainItemModel.FirstTimeRewardIDs.Length;
				for (int i = 0; i < mainItemModel.FirstTimeRewardIDs.Length; i++)
				{
					ItemModel itemModel = catalogModel.GetItemByID(mainItemModel.FirstTimeRewardIDs[i]);
					new SpawnItemViewFromTypeCMD(itemModel, "FirstTimeItemsUIViewMeshes", onItemViewSpawned).Execute();
				}				
			}
			new SpawnItemViewFromTypeCMD(mainItemModel, "FirstTimeItemsUIViewMeshes", onItemViewSpawned).Execute();
		}
		
		private void onItemViewSpawned(GameObject itemView, ItemModel itemModel)
		{
			// Each view is routed by comparing its item's ID with the main item's ID.
			if (itemModel.ID == mainItemModel.ID)
			{
				firstTimeItemUIView.SetMainItemView(itemView);
				firstTimeItemUIView.MainItemNameText.text = itemModel.Name;
			}
			else
			{
				firstTimeItemUIView.AddAdditionalItemView(itemView);
			}

			allItemViews.Add(itemView.gameObject);
			
			// Views are counted in whatever order the callbacks come, and the panel opens on the
			// last one.
			if (allItemViews.Count == numItemsToSpawn)
			{
				showAndPlayAnimations();
			}
		}

		private void showAndPlayAnimations()
		{
			ShowView();
			firstTimeItemUIView.PlayAnimations();
		}
	}
}
