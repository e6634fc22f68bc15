/*
 * Packs quest-node state for all active zones into one byte section and reads it back as a map
 * from zone ID to node records. The section has a zone count byte, one byte per zone for the
 * numeric part of its ID, and one byte per zone for its node count. Then come the
 * QuestNodeSaveData records, one or three bytes each, grouped by zone. Because record lengths
 * vary, reading must walk every record in order, using each one's reported length to find the
 * next. Missing bytes decode to an empty map, which leaves every zone's quests untouched when
 * applied.
 */
using System;
using System.Collections.Generic;

using World;
using World.Zones;
using World.Zones.Quests;
using World.Zones.Cities;

namespace SaveGame
{
    public class ZoneQuestsSaveData
    {
        public byte[] Bytes;

        public ZoneQuestsSaveData()
        {
        }

        public Dictionary<string, QuestNodeSaveData[]> GetQuestNodeSavesByZone()
        {
            if(Bytes == null)
            {
                return new Dictionary<string, QuestNodeSaveData[]>();
            }

            int totalNumZones                           = Bytes[0];

            byte[] zoneBytes                            = new byte[totalNumZones];
            Array.Copy(Bytes, 1, zoneBytes, 0, zoneBytes.Length);

            byte[] zoneNumQuestsBytes                   = new byte[totalNumZones];
            Array.Copy(Bytes, 1 + zoneBytes.Length, zoneNumQuestsBytes, 0, zoneNumQuestsBytes.Length);

            byte[] questNodeBytes                       = new byte[Bytes.Length - (1 + zoneBytes.Length + zoneNumQuestsBytes.Length)];
            Array.Copy(Bytes, 1 + zoneBytes.Length + zoneNumQuestsBytes.Length, questNodeBytes, 0, questNodeBytes.Length);

            Dictionary<string, QuestNodeSaveData[]> result = new Dictionary<string, QuestNodeSaveData[]>();

            int currentOffset                           = 0;
            // The read offset carries across zones, so a wrong count for one zone shifts every
            // later zone's records.
            for(int i=0;i<totalNumZones;i++)
            {
                // Rebuilds the ID that FromWorldModel reduced to a number, so 7 becomes "zone7".
                string zoneID                           = "zone" + zoneBytes[i];
                int thisZoneNumQuests                   = zoneNumQuestsBytes[i];

                QuestNodeSaveData[] thisZoneQuests      = new QuestNodeSaveData[thisZoneNumQuests];
                result.Add(zoneID, thisZoneQuests);
                for(int j=0;j<thisZoneNumQuests;j++)
                {
                    int numBytesRead                    = 0;
                    QuestNodeSaveData questNodeData     = QuestNodeSaveData.FromBytes(questNodeBytes, currentOffset, out numBytesRead);
                    thisZoneQuests[j]                   = questNodeData;
                    currentOffset                      += numBytesRead;
                }
            }

            return result;
        }

        public static ZoneQuestsSaveData FromWorldModel(WorldModel worldModel)
        {
            // The zone count, like the per-zone node counts below, is cast to a byte, so values
            // above 255 wrap.
            byte zoneIDAmount                           = (byte) worldModel.ActiveZoneModels.Count;
            byte[] zoneIDs                              = new byte[zoneIDAmount];
            byte[] zoneQuestNodeAmountsArray            = new byte[zoneIDAmount];
            List<byte> questNodeBytesList               = new List<byte>();
            
            for(int i=0;i<zoneIDAmount;i++)
            {
                ZoneModel zoneModel                     = worldModel.ActiveZoneModels[i];

                List<QuestNodeModel> questNodeModels    = zoneModel.AllQuestNodeModelsInZone;

                zoneIDs[i]                              = byte.Parse(zoneModel.ID.Replace("zone", string.Empty));

                // Node records are written in AllQuestNodeModelsInZone order, which
                // ApplyQuestSaveDataCMD relies on when it matches entries to nodes by index.
                zoneQuestNodeAmountsArray[i]            = (byte) questNodeModels.Count;

                for(int j=0;j<questNodeModels.Count;j++)
                {
                    QuestNodeModel questNode            = questNodeModels[j];

                    byte[] questNodeBytes               = QuestNodeSaveData.FromQuestNodeModel(questNode).GetBytes();

                    for(int k = 0;k<questNodeBytes.Length;k++)
                    {
                        questNodeBytesList.Add(questNodeBytes[k]);
                    }
                }
            }

            byte[] questNodeBytesArray                  = questNodeBytesList.ToArray();
            
            // For example, one zone holding an empty node and a filled node gives 1 + 1 + 1 + (1 +
            // 3) = 7 bytes.
            byte[] resultBytes                          = new byte[1 + zoneIDs.Length + zoneQuestNodeAmountsArray.Length + questNodeBytesList.Count];

            resultBytes[0]                              = zoneIDAmount;
            Array.Copy(zoneIDs, 0, resultBytes, 1, zoneIDs.Length);
            Array.Copy(zoneQuestNodeAmountsArray, 0, resultBytes, 1 + zoneIDs.Length, zoneQuestNodeAmountsArray.Length);
            Array.Copy(questNodeBytesArray, 0, resultBytes, 1 + zoneIDs.Length + zoneQuestNodeAmountsArray.Length, questNodeBytesArray.Length);

            return new ZoneQuestsSaveData() {Bytes = resultBytes};
        }
    }
}
