/*
 * Item collection that also carries a numeric last-updated time.
 */
namespace Inventory
{
    public class CatalogModel : ItemCollection
    {
        public long LastUpdatedTime;
    }
}
