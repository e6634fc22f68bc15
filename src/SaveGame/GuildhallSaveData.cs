/*
 * Holds one guildhall's saved city index, guildian type, capacity and spawn turns, and packs them
 * into a fixed four-byte record with one byte per field. The guildian type is stored shifted up by
 * one, so the -1 used for a guildhall with no guildian item encodes as 0. Each field is truncated
 * to a byte, so values above 255 wrap on save.
 */
using Inventory.Guildians;
using World.Zones.Cities;
using World.Zones.Guildhalls;

namespace SaveGame
{
    public struct GuildhallSaveData
    {
        public int                      CityIndex;
        public GuildianType             GuildianType;
        public int                      Capacity;
        public int                      SpawnTurns;

        public GuildhallSaveData(int cityIndex, GuildianType guildianType, int capacity, int spawnTurns)
        {
            CityIndex                   = cityIndex;
            GuildianType                = guildianType;
            Capacity                    = capacity;
            SpawnTurns                  = spawnTurns;
        }

        public byte[] GetBytes()
        {
            // For example, a missing guildian (-1) writes 0, and enum value 2 writes 3.
            int offsetGuildianType      = ((int)GuildianType) + 1;

            return new byte[]
            {
                (byte) CityIndex,
                (byte) offsetGuildianType,
                (byte) Capacity,
                (byte) SpawnTurns
            };
        }

        public static GuildhallSaveData FromGuildhallModel(GuildhallModel guildhallModel, int parentCityZoneBasedIndex)
        {
            return new GuildhallSaveData()
            {
                CityIndex           = parentCityZoneBasedIndex,
                GuildianType        = guildhallModel.GuildianItemModel == null ? (GuildianType) (-1) : guildhallModel.GuildianItemModel.GuildianType,
                Capacity            = guildhallModel.CurrentCapacity,
                SpawnTurns          = guildhallModel.SpawnTurns
            };
        }

        public static GuildhallSaveData FromBytes(byte[] bytes, int startIndex, out int numBytesRead)
        {
            GuildhallSaveData data = new GuildhallSaveData();

            data.CityIndex              = bytes[startIndex];
            // Reverses the +1 offset, so a stored 0 reads back as GuildianType -1.
            data.GuildianType           = ((GuildianType) bytes[startIndex + 1]) - 1;
            data.Capacity               = bytes[startIndex + 2];
            data.SpawnTurns             = bytes[startIndex + 3];

            // Records are always four bytes, so callers advance their read offset by this amount.
            numBytesRead                = 4;

            return data;
        }
    }
}
