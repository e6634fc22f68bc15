using UnityEngine;

namespace World.Zones.Guildians
{
    public interface IGuildianDestinationProvider
    {
        Vector3 GetGuildianDestination();
    }
}
