/*
 * Converts the player's gold, level, experience and tutorial progress mask to and from one byte
 * record: gold as an 8-byte double, level as a 4-byte int, experience as an 8-byte double and the
 * mask as a 4-byte int. Both directions also keep the raw record in Bytes, which SaveGameData uses
 * to place and measure the player section of the full save. Encoding and decoding both use
 * BitConverter, so byte order is the machine's native order on each end.
 */
using Player;
using System;

namespace SaveGame
{
    public struct PlayerModelSaveData
    {
        /// <summary>
        /// Raw record bytes. SaveGameData takes the player section length from this array, so it
        /// must be set before the struct is serialized.
        /// </summary>
        public byte[]                                                           Bytes;

        public double                                                           GoldCurrencyAmount;

        public int                                                              Level;
        public double                                                           Experience;

        public int                                                              TutorialProgressMask;

        /// <summary>
        /// Reads 24 bytes starting at startOffset, and Array.Copy throws if fewer remain. Each
        /// field is copied twice: once into a scratch array for BitConverter, and once into Bytes
        /// at the same relative offset. As a result, Bytes ends up an exact copy of the source
        /// slice.
        /// </summary>
        public static PlayerModelSaveData FromBytes(byte[] bytes, int startOffset)
        {
            PlayerModelSaveData resultData              = new PlayerModelSaveData();
            // copyOffset is each field's start within the record: gold at 0, level at 8,
            // experience at 12 and the mask at 20, ending at 24.
            int copyOffset                              = 0;

            byte[] bytesGoldCurrency                    = new byte[8];
            byte[] bytesLevel                           = new byte[4];
            byte[] bytesExperience                      = new byte[8];
            byte[] bytesTutorialProgress                = new byte[4];

            resultData.Bytes = new byte[bytesGoldCurrency.Length + bytesLevel.Length + bytesExperience.Length + bytesTutorialProgress.Length];

            Array.Copy(bytes, startOffset, bytesGoldCurrency, 0, bytesGoldCurrency.Length);
            Array.Copy(bytes, startOffset, resultData.Bytes, 0, bytesGoldCurrency.Length);
            resultData.GoldCurrencyAmount = BitConverter.ToDouble(bytesGoldCurrency, 0);
            copyOffset += bytesGoldCurrency.Length;        // 8

            Array.Copy(bytes, startOffset + copyOffset, bytesLevel, 0, bytesLevel.Length);
            Array.Copy(bytes, startOffset + copyOffset, resultData.Bytes, copyOffset, bytesLevel.Length);
            resultData.Level = BitConverter.ToInt32(bytesLevel, 0);
            copyOffset += bytesLevel.Length;              // 4

            Array.Copy(bytes, startOffset + copyOffset, bytesExperience, 0, bytesExperience.Length);
            Array.Copy(bytes, startOffset + copyOffset, resultData.Bytes, copyOffset, bytesExperience.Length);
            resultData.Experience = BitConverter.ToDouble(bytesExperience, 0);
            copyOffset += bytesExperience.Length;          // 8

            Array.Copy(bytes, startOffset + copyOffset, bytesTutorialProgress, 0, bytesTutorialProgress.Length);
            Array.Copy(bytes, startOffset + copyOffset, resultData.Bytes, copyOffset, bytesTutorialProgress.Length);
            resultData.TutorialProgressMask = BitConverter.ToInt32(bytesTutorialProgress, 0);

            return resultData;
        }

        /// <summary>
        /// Reads the current values from the player model. The record length is the sum of the
        /// BitConverter outputs, so it matches the 24 bytes FromBytes reads only while gold and
        /// experience are doubles and level and mask are ints.
        /// </summary>
        public static PlayerModelSaveData FromPlayerModel(PlayerModel playerModel)
        {
            PlayerModelSaveData resultData              = new PlayerModelSaveData();

            resultData.GoldCurrencyAmount               = playerModel.InventoryModel.GoldCurrencyAmount;

            resultData.Level                            = playerModel.PlayerLevelModel.Level;
            resultData.Experience                       = playerModel.PlayerLevelModel.ExperienceAmount;

            resultData.TutorialProgressMask             = playerModel.TutorialProgressData.ProgressMask;

            byte[] bytesGoldCurrencyAmount              = BitConverter.GetBytes(playerModel.InventoryModel.GoldCurrencyAmount);
            byte[] bytesLevel                           = BitConverter.GetBytes(playerModel.PlayerLevelModel.Level);
            byte[] bytesExperience                      = BitConverter.GetBytes(playerModel.PlayerLevelModel.ExperienceAmount);
            byte[] bytesTutorialProgress                = BitConverter.GetBytes(playerModel.TutorialProgressData.ProgressMask);

            // Fields are laid out back to back in the same order FromBytes reads them, each at the
            // summed length of the fields before it.
            resultData.Bytes = new byte[bytesGoldCurrencyAmount.Length + bytesLevel.Length + bytesExperience.Length + bytesTutorialProgress.Length];

            Array.Copy(bytesGoldCurrencyAmount, 0, resultData.Bytes, 0, bytesGoldCurrencyAmount.Length);
            Array.Copy(bytesLevel, 0, resultData.Bytes, bytesGoldCurrencyAmount.Length, bytesLevel.Length);
            Array.Copy(bytesExperience, 0, resultData.Bytes, bytesGoldCurrencyAmount.Length + bytesLevel.Length, bytesExperience.Length);
            Array.Copy(bytesTutorialProgress, 0, resultData.Bytes, bytesGoldCurrencyAmount.Length + bytesLevel.Length + bytesExperience.Length, bytesTutorialProgress.Length);

            return resultData;
        }
    }
}
