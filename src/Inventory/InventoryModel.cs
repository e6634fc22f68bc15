/*
 * Extends the item collection with add and remove events and two currency balances that raise
 * change events. AddItem refuses catalog-referenced models and reports the entry that the
 * collection holds for the ID. The first-time reward controller and the guildian stats controller
 * both test that entry for StackedCount == 1.
 */
namespace Inventory
{
    /// <summary>
    /// Base model for noting what an in-game account owns.  Should never be destroyed, eventhough game can go from active to inactive states.
    /// </summary>
    public class InventoryModel : ItemCollection
    {
        public event System.Action<ItemModel> ItemAdded;
        public event System.Action<ItemModel> ItemRemoved;

        public event System.Action<double> GoldCurrencyAmountUpdated;
        public event System.Action<int> GemsCurrencyAmountUpdated;

        double goldCurrencyAmount;
        public double GoldCurrencyAmount
        {
            get
            {
                return goldCurrencyAmount;
            }
            set
            {
                // Equal values return early, so setting 100 when the balance is already 100 raises
                // no event; gold is a double and is compared exactly.
                if (value == goldCurrencyAmount)
                {
                    return;
                }

                goldCurrencyAmount = value;
                if (GoldCurrencyAmountUpdated != null)
                {
                    GoldCurrencyAmountUpdated(goldCurrencyAmount);
                }
            }
        }

        int gemsCurrencyAmount;
        public int GemsCurrencyAmount
        {
            get
            {
                return gemsCurrencyAmount;
            }
            set
            {
                if (value == gemsCurrencyAmount)
                {
                    return;
                }

                gemsCurrencyAmount = value;
                if (GemsCurrencyAmountUpdated != null)
                {
                    GemsCurrencyAmountUpdated(gemsCurrencyAmount);
                }
            }
        }

        public override void AddItem(ItemModel itemModel, bool addStackedCount = true)
        {
            if (itemModel.IsCatalogItem)
            {
                // Callers must add a copy, such as one from Clone(); a catalog-referenced model is
                // refused before anything changes.
                throw new System.Exception("Can't add ItemModels referenced by catalog.  Please clone item or manually make a copy.");
            }
            base.AddItem(itemModel, addStackedCount);
            // Handlers receive the model looked up by ID after the add, which is the one whose
            // StackedCount the listeners test.
            ItemModel result = GetItemByID(itemModel.ID);
            if (ItemAdded != null)
            {
                ItemAdded(result);
            }
        }

        public override void RemoveItem(ItemModel itemModel, bool removeAllFromStack = false)
        {
            base.RemoveItem(itemModel, removeAllFromStack);
            if (ItemRemoved != null)
            {
                // Unlike ItemAdded, this reports the argument itself rather than a lookup, and it
                // fires whether one item or the whole stack was removed.
                ItemRemoved(itemModel);
            }
        }
    }
}
