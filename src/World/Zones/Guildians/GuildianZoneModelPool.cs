/*
 * Pools GuildianZoneModel instances built with 3 walk turns. Each model is Reset when handed out
 * rather than when returned, so a freed model keeps its data until it is reused.
 */
using Utils;

namespace World.Zones.Guildians
{
    public class GuildianZoneModelPool : ObjectPool<GuildianZoneModel>
    {
        protected override void onGet(GuildianZoneModel instance)
        {
            instance.Reset();
        }

        protected override GuildianZoneModel instantiate()
        {
            return new GuildianZoneModel(3);
        }

        protected override void onFreed(GuildianZoneModel instance)
        {
        }
    }
}
