/*
 * Packs guildhall state for all active zones into one byte section and reads it back as a map from
 * zone ID to guildhall records. The section is a zone count byte, then one byte per zone with the
 * numeric part of its ID, then one byte per zone with its guildhall count. After those come
 * four-byte GuildhallSaveData records, grouped by zone in the same zone order. Without bytes,
 * reads return DEFAULT_SAVE, a single Explorer guildhall in zone0 with city index 0, capacity 1
 * and 10 spawn turns.
 */
using System.Collections.Generic;
using System;

using Inventory.Guildians;
using World.Zones.Guildhalls;
using World.Zones.Cities;

namespace SaveGame
{
    public class ZoneGuildhallsSaveData
    {
        public byte[] Bytes;

        public ZoneGuildhallsSaveData()
        {
        }

        /// <summary>
        /// The same static instance is handed to every caller, so changes to its arrays affect
        /// later default reads.
        /// </summary>
        public static readonly Dictionary<string, GuildhallSaveData[]> DEFAULT_SAVE = new Dictionary<string, GuildhallSaveData[]>()
        {
            { 
                "zone" + 0, 
                new GuildhallSaveData[]
                { 
                    new GuildhallSaveData(0, GuildianType.Explorer, 1, 10)
                }
            }
        };

        public Dictionary<string, GuildhallSaveData[]> GetGuildhallSavesByZone()
        {
            if(Bytes == null)
            {
                return DEFAULT_SAVE;
            }

            // Counts and IDs are single bytes, so up to 255 zones, zone numbers 0–255 and 255
            // guildhalls per zone fit.
            int totalNumZones                           = Bytes[0];

            byte[] zoneBytes                            = new byte[totalNumZones];
            Array.Copy(Bytes, 1, zoneBytes, 0, zoneBytes.Length);

            byte[] zoneNumGuildhallBytes                = new byte[totalNumZones];
            Array.Copy(Bytes, 1 + zoneBytes.Length, zoneNumGuildhallBytes, 0, zoneNumGuildhallBytes.Length);

            // Everything after the two per-zone tables is record data, read in sequence.
            byte[] guildhallBytes                       = new byte[Bytes.Length - (1 + zoneBytes.Length + zoneNumGuildhallBytes.Length)];
            Array.Copy(Bytes, 1 + zoneBytes.Length + zoneNumGuildhallBytes.Length, guildhallBytes, 0, guildhallBytes.Length);

            Dictionary<string, GuildhallSaveData[]> result = new Dictionary<string, GuildhallSaveData[]>();

            int currentOffset                           = 0;
            for(int i=0;i<totalNumZones;i++)
            {
                // Rebuilds IDs as "zone" plus the stored number, so byte 3 gives "zone3". A
                // duplicate zone number makes Add throw.
                string zoneID                           = "zone" + zoneBytes[i];
                int thisZoneNumGuildhall                = zoneNumGuildhallBytes[i];

                GuildhallSaveData[] guildhallDatas      = new GuildhallSaveData[thisZoneNumGuildhall];
                result.Add(zoneID, guildhallDatas);

                for(int j=0;j<thisZoneNumGuildhall;j++)
                {
                    int numBytesRead                    = 0;
                    GuildhallSaveData guildhallData     = GuildhallSaveData.FromBytes(guildhallBytes, currentOffset, out numBytesRead);
                    guildhallDatas[j]                   = guildhallData;
                    // Records are not split by city, because each one carries its own city index.
                    currentOffset                      += numBytesRead;
                }
            }

            return result;
        }

        public static ZoneGuildhallsSaveData FromWorldModel(World.WorldModel worldModel)
        {
            // The zone count is cast to a byte, so counts above 255 wrap.
            byte zoneIDAmount                           = (byte) worldModel.ActiveZoneModels.Count;

            byte[] zoneIDs                              = new byte[zoneIDAmount];

            byte[] zoneNumGuildhallArray                = new byte[zoneIDAmount];

            List<byte> guildhallBytesList               = new List<byte>();
            
            for(int i=0;i<zoneIDAmount;i++)
            {
                World.Zones.ZoneModel zoneModel         = worldModel.ActiveZoneModels[i];

                // Zone IDs must be "zone" followed by a number that fits a byte, or Parse throws.
                // For example, "zone12" stores 12.
                zoneIDs[i]                              = byte.Parse(zoneModel.ID.Replace("zone", string.Empty));

                CityModel[] cityModels                  = zoneModel.CityModels;

                zoneNumGuildhallArray[i]                = 0;

                for(int j=0;j<cityModels.Length;j++)
                {
                    CityModel cityModel                 = cityModels[j];
                    // The per-zone count sums guildhalls across all of the zone's cities, matching
                    // the records appended in the inner loop.
                    zoneNumGuildhallArray[i]           += (byte) cityModel.GuildhallModels.Length;

                    for(int k=0;k<cityModel.GuildhallModels.Length;k++)
                    {
                        // The record stores the city's ZoneBasedIndex, identifying its city within
                        // the zone.
                        byte[] guildhallBytes           = GuildhallSaveData.FromGuildhallModel(cityModel.GuildhallModels[k], cityModel.ZoneBasedIndex).GetBytes();

                        for(int l = 0;l<guildhallBytes.Length;l++)
                        {
                            guildhallBytesList.Add(guildhallBytes[l]);
                        }
                    }
                }
            }

            byte[] guildhallBytesArray                  = guildhallBytesList.ToArray();
                
            // For example, two zones with 1 and 2 guildhalls give 1 + 2 + 2 + 12 = 17 bytes.
            byte[] resultBytes                          = new byte[1 + zoneIDs.Length + zoneNumGuildhallArray.Length + guildhallBytesList.Count];

            resultBytes[0]                              = zoneIDAmount;
            Array.Copy(zoneIDs, 0, resultBytes, 1, zoneIDs.Length);
            Array.Copy(zoneNumGuildhallArray, 0, resultBytes, 1 + zoneIDs.Length, zoneNumGuildhallArray.Length);
            Array.Copy(guildhallBytesArray, 0, resultBytes, 1 + zoneIDs.Length + zoneNumGuildhallArray.Length, guildhallBytesArray.Length);

            return new ZoneGuildhallsSaveData() {Bytes = resultBytes};
        }
    }
}
