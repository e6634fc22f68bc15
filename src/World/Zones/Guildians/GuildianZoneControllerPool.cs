/*
 * Pools GuildianZoneController instances. Freeing one clears its model, view, completion
 * subscribers and dispatcher and marks it despawned, and getting one marks it live again.
 */
using Utils;

namespace World.Zones.Guildians
{
    public class GuildianZoneControllerPool : ObjectPool<GuildianZoneController>
    {
        protected override GuildianZoneController instantiate()
        {
            return new GuildianZoneController();
        }

        protected override void onFreed(GuildianZoneController instance)
        {
            instance.ResetAndRemoveListeners();
        }

        protected override void onGet(GuildianZoneController instance)
        {
            instance.IsDespawned = false;
        }
    }
}
