/*
 * Items kept by ID, in the order they were first added. Adding an ID that is already kept adds
 * the new StackedCount to the kept model; removing takes one off the kept stack (or all of it) and
 * drops the model once its stack is empty. The queries by type give null when nothing matches.
 */
using System.Collections.Generic;
using System.Linq;

namespace Inventory
{
    public class ItemCollection
    {
        public List<ItemModel> AllItems = new List<ItemModel>();

        public virtual void AddItem(ItemModel itemModel, bool addStackedCount = true)
        {
            ItemModel storedItem = GetItemByID(itemModel.ID);
            if (storedItem == null)
            {
                AllItems.Add(itemModel);
            }
            else if (addStackedCount)
            {
                storedItem.StackedCount += itemModel.StackedCount;
            }
        }

        public virtual void RemoveItem(ItemModel itemModel, bool removeAllFromStack = false)
        {
            ItemModel storedItem = GetItemByID(itemModel.ID);
            if (storedItem == null)
            {
                return;
            }

            storedItem.StackedCount = removeAllFromStack ? 0 : storedItem.StackedCount - 1;
            if (storedItem.StackedCount <= 0)
            {
                AllItems.Remove(storedItem);
            }
        }

        public ItemModel GetItemByID(string id)
        {
            for (int i = 0; i < AllItems.Count; i++)
            {
                if (AllItems[i].ID == id)
                {
                    return AllItems[i];
                }
            }
            return null;
        }

        public List<ItemModel> GetAllItemsOfType<T>() where T : ItemModel
        {
            List<ItemModel> items = new List<ItemModel>();
            for (int i = 0; i < AllItems.Count; i++)
            {
                if (AllItems[i] is T)
                {
                    items.Add(AllItems[i]);
                }
            }
            return (items.Count > 0) ? items : null;
        }

        public List<ItemModel> GetAllItemsOfTypeSortByRarity<T>() where T : ItemModel
        {
            List<ItemModel> items = GetAllItemsOfType<T>();
            if (items == null)
            {
                return null;
            }
            return items.OrderBy(item => item.RarityType).ToList();
        }
    }
}
