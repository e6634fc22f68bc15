// The ChestInventory and CardCastle scenes as the host builds them.
namespace Host
{
	public static partial class SceneBuilders
	{
		static void RegisterVaultAndCastle()
		{
		}
	}
}
