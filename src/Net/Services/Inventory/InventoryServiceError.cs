namespace Net.Services.Inventory
{
	public enum InventoryServiceError
	{
		GetCatalogInvalidParams,
		GetInventoryInvalidParams,
		InternalServerError,
		ContainerNotOwned
	}
}
