/*
 * Requests the catalog from the inventory service and, when it arrives, registers it in the
 * dependency container before running the completion callback.
 */
using DIFramework;

namespace Inventory.Commands
{
    public class LoadCatalogCMD
    {
        System.Action onCompleteHandler;
        Net.Services.Inventory.InventoryService inventoryService;

        public LoadCatalogCMD(System.Action onCompleteHandler)
        {
            this.onCompleteHandler = onCompleteHandler;
            this.inventoryService = AppContext.Instance.DependencyContainer.GetRegisteredInstance<Net.Services.Inventory.InventoryService>();
        }

        public void Execute()
        {
            inventoryService.CatalogReceived += onCatalogReceived;
            inventoryService.GetCatalog(null);
        }

        private void onCatalogReceived(CatalogModel catalogModel)
        {
            // Unsubscribe first so the handler runs once per Execute.
            inventoryService.CatalogReceived -= onCatalogReceived;
            // Commands that read CatalogModel from the container in their constructors must be
            // built after this point.
            AppContext.Instance.DependencyContainer.RegisterInstance<CatalogModel>(catalogModel);
            onCompleteHandler();
        }
    }
}
