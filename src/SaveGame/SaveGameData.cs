/*
 * Builds and parses the full save blob that SaveGameService stores. The layout is a 4-byte
 * version, a 4-byte Unix timestamp in seconds, the player record, a 4-byte big-endian length of
 * the quest section, the quest section, and finally the guildhall section filling the rest.
 * FromModels serializes the live models into that layout and keeps the section objects alongside
 * the bytes. FromBytes splits a blob back into sections but leaves the quest and guildhall bytes
 * undecoded for the apply commands. A blob whose sections fail to parse yields GetDefaultSave,
 * marked IsDefault.
 */
using UnityEngine;
using System;
using Net.Services.Title;
using Player;

namespace SaveGame
{
    public class SaveGameData
    {
        public const int                        CURRENT_VERSION             = 1;
        private const int                       NUM_VERSION_BYTES           = 4;
        private const int                       NUM_TIMESTAMP_BYTES         = 4;
        private const int                       NUM_ZONE_QUEST_SAVE_COUNT_BYTES = 4;

        public int                              Version;
        /// <summary>
        /// Seconds since the Unix epoch (UTC) of the server time the save was built with.
        /// </summary>
        public int                              Timestamp;

        public ZoneQuestsSaveData               ZoneQuestsSaveData;
        public ZoneGuildhallsSaveData           ZoneGuildhallsSaveData;
        public PlayerModelSaveData              PlayerModelSaveData;

        public byte[]                           Bytes;

        /// <summary>
        /// Set only by GetDefaultSave, marking data that came neither from a parsed blob nor from
        /// the live models.
        /// </summary>
        public bool                             IsDefault;

        public SaveGameData(){}

        public static SaveGameData FromModels(World.WorldModel worldModel, Player.PlayerModel playerModel, System.DateTime serverDateTime)
        {
            SaveGameData saveGameData                           = new SaveGameData();

            PlayerModelSaveData playerModelSaveData             = PlayerModelSaveData.FromPlayerModel(playerModel);
            ZoneQuestsSaveData zoneQuestSaveData                = ZoneQuestsSaveData.FromWorldModel(worldModel);
            ZoneGuildhallsSaveData zoneGuildhallSaveData        = ZoneGuildhallsSaveData.FromWorldModel(worldModel);

            saveGameData.Version                                = CURRENT_VERSION;

            DateTime epoch                                      = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Truncated to whole seconds and cast to int.
            saveGameData.Timestamp                              = (int)((serverDateTime - epoch).TotalSeconds);

            saveGameData.PlayerModelSaveData                    = playerModelSaveData;

            saveGameData.ZoneQuestsSaveData                     = zoneQuestSaveData;
            saveGameData.ZoneGuildhallsSaveData                 = zoneGuildhallSaveData;

            byte[] versionBytes                                 = BitConverter.GetBytes(CURRENT_VERSION);                   // 4
            
            int sizeQuestNodeBytes                              = zoneQuestSaveData.Bytes.Length;

            // The quest length is written most significant byte first, unlike the version and
            // timestamp, which use BitConverter's native order. FromBytes reads each value in its
            // matching order. For example, a 300-byte quest section writes 00 00 01 2C.
            byte[] sizeQuestNodesBytes                          = new byte[4] 
            {
                (byte)((sizeQuestNodeBytes >> 24) & 0xFF),
                (byte)((sizeQuestNodeBytes >> 16) & 0xFF),
                (byte)((sizeQuestNodeBytes >> 8) & 0xFF), 
                (byte)(sizeQuestNodeBytes & 0xFF)
            };          // 4

            // 8 covers version and timestamp, and 4 covers the quest length. For example, 24
            // player bytes, 50 quest bytes and 13 guildhall bytes give 99 bytes.
            byte[] result = new byte[8 + playerModelSaveData.Bytes.Length + 4 + zoneQuestSaveData.Bytes.Length + zoneGuildhallSaveData.Bytes.Length];

            System.Array.Copy(versionBytes, result, 4);                                                                         // 0 - 4
            System.Array.Copy(BitConverter.GetBytes(saveGameData.Timestamp), 0, result, 4, 4);                                  // 4 - 8
            Buffer.BlockCopy(playerModelSaveData.Bytes, 0, result, 8, playerModelSaveData.Bytes.Length);                        // 8 - ...
            result[(8 + playerModelSaveData.Bytes.Length)]                          = sizeQuestNodesBytes[0];
            result[(8 + playerModelSaveData.Bytes.Length + 1)]                      = sizeQuestNodesBytes[1];
            result[(8 + playerModelSaveData.Bytes.Length + 2)]                      = sizeQuestNodesBytes[2];
            result[(8 + playerModelSaveData.Bytes.Length + 3)]                      = sizeQuestNodesBytes[3];

            // The quest section starts after the header, player record and length. With 24 player
            // bytes, that is offset 36.
            int offsetQuestSaveStart                            = (8 + playerModelSaveData.Bytes.Length + 4);
            for(int i = 0;i < sizeQuestNodeBytes;i++)
            {
                result[offsetQuestSaveStart + i]                = zoneQuestSaveData.Bytes[i];
            }

            // The guildhall section runs from the end of the quest bytes to the end of the blob,
            // and its length is not stored.
            int offsetGuildhallStart                            = (8 + playerModelSaveData.Bytes.Length + 4 + zoneQuestSaveData.Bytes.Length);
            Buffer.BlockCopy(zoneGuildhallSaveData.Bytes, 0, result, offsetGuildhallStart, zoneGuildhallSaveData.Bytes.Length); 

            saveGameData.Bytes                                  = result;
            return saveGameData;
        }

        /// <summary>
        /// Note: PlayerModelSaveData Bytes: V1 : 24 bytes // Instead of padding bytes in middle for future changes we want to add in the future, add to END of ZoneQuestSaveData.
        /// </summary>
        public static SaveGameData FromBytes(byte[] bytes)
        {
            SaveGameData result = new SaveGameData();
            // Version and timestamp are read least significant byte first. These two reads sit
            // outside the try, so a blob shorter than 8 bytes throws to the caller instead of
            // falling back to the default save.
            result.Version = (bytes[0 + 3] << 24) | (bytes[0 + 2] << 16) | (bytes[0 + 1] << 8) | bytes[0 + 0];
            result.Timestamp = (bytes[4 + 3] << 24) | (bytes[4 + 2] << 16) | (bytes[4 + 1] << 8) | bytes[4 + 0];
            try
            {
                // The player record is always 24 bytes, so the player section's length comes from
                // this parse, not from the blob.
                PlayerModelSaveData playerModelSaveData = PlayerModelSaveData.FromBytes(bytes, 8);

                result.PlayerModelSaveData = playerModelSaveData;

                // Big-endian, matching how FromModels writes it.
                int questNodeBytesCount = (bytes[8 + playerModelSaveData.Bytes.Length] << 24) | (bytes[8 + playerModelSaveData.Bytes.Length + 1] << 16) | (bytes[8 + playerModelSaveData.Bytes.Length + 2] << 8) | bytes[8 + playerModelSaveData.Bytes.Length + 3];

                // A length larger than the remaining bytes makes the following copies throw. That
                // lands in the catch, which returns the default save.
                byte[] questNodeSaveBytes = new byte[questNodeBytesCount];

                System.Array.Copy(bytes, 8 + playerModelSaveData.Bytes.Length + 4, questNodeSaveBytes, 0, questNodeBytesCount);

                ZoneQuestsSaveData questSaveData = new ZoneQuestsSaveData();
                questSaveData.Bytes = questNodeSaveBytes;

                result.ZoneQuestsSaveData = questSaveData;

                //Create Guildhall Data
                byte[] guildhallBytes = new byte[bytes.Length - (8 + playerModelSaveData.Bytes.Length + 4 + questNodeBytesCount)];

                System.Array.Copy(bytes, 8 + playerModelSaveData.Bytes.Length + 4 + questNodeBytesCount, guildhallBytes, 0, guildhallBytes.Length);

                ZoneGuildhallsSaveData guildhallSaveData = new ZoneGuildhallsSaveData();
                guildhallSaveData.Bytes = guildhallBytes;
                result.ZoneGuildhallsSaveData = guildhallSaveData;
            }
            catch(System.Exception e)
            {
                Debug.LogWarning("Couldn't parse SaveGameData. Version: " + result.Version + "\n" + e.Message + "\n" + e.StackTrace);
                // Any exception here discards the partly parsed data, including version and
                // timestamp, in favour of a default save.
                return GetDefaultSave();
            }
           
            return result;
        }

        public static SaveGameData GetDefaultSave()
        {
            // Section objects have null Bytes, which their decoders treat as no data: quests
            // decode to an empty map, guildhalls to DEFAULT_SAVE. The player record is all zeros
            // with null Bytes, and Timestamp is 0.
            return new SaveGameData() {ZoneGuildhallsSaveData = new ZoneGuildhallsSaveData(), ZoneQuestsSaveData = new ZoneQuestsSaveData(), PlayerModelSaveData = new PlayerModelSaveData(), Version = CURRENT_VERSION, IsDefault = true};
        }
    }
}
