// The zone scenes (zone0, zone1, ...) as the host builds them.
namespace Host
{
	public static partial class SceneBuilders
	{
		static void RegisterZones()
		{
		}
	}
}
