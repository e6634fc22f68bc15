/*
 * Describes one quest node's saved state and packs it into one byte for an empty node, or three
 * bytes otherwise. The header byte holds the unlocked flag in bit 7, the available-quest index
 * plus one in bits 4–6, the recharging flag in bit 3, and level bits 8–10 in bits 0–2. The next
 * two bytes hold the low eight level bits and the progress scaled to 0–255. A zero index field
 * marks an empty node, so a reader can tell one-byte records from three-byte ones by the header
 * alone.
 */
using UnityEngine;


using World;
using World.Zones.Quests;

namespace SaveGame
{
    public struct QuestNodeSaveData
    {
        public bool IsQuestEmpty;
        public bool Unlocked;
        public int AvailableQuestsIndex;
        public bool IsRecharging;
        public int Level;
        public float NormalizedProgress;

        public QuestNodeSaveData(bool isEmpty, bool unlocked, int availableQuestsIndex, bool isRecharging, int level, float normalizedProgress)
        {
            IsQuestEmpty                = isEmpty;
            Unlocked                    = unlocked;
            AvailableQuestsIndex        = availableQuestsIndex;
            IsRecharging                = isRecharging;
            Level                       = level;
            NormalizedProgress          = normalizedProgress;
        }

        public byte[] GetBytes()
        {
            int offsetUnlocked = Unlocked ? 1 << 7 : 0;

            if(IsQuestEmpty)
            {
                return new byte[] {(byte) offsetUnlocked};
            }

            // The +1 keeps index 0 distinct from the empty marker, and only indices 0–6 fit. For
            // example, index 2 stores 3 in bits 4–6, which is 48.
            int offsetIndex = (AvailableQuestsIndex + 1 & 7) << 4;
            int offsetRecharging = IsRecharging ? 1 << 3 : 0;
            // Keeps level bits 8–10 (mask 1792) and moves them to bits 0–2, so levels up to 2047
            // round-trip. For example, level 300 gives header bits 001 and a level byte of 44.
            int offsetLevel = (Level & 1792) >> 8;

            byte header = (byte)(offsetUnlocked | offsetIndex | offsetRecharging | offsetLevel);

            byte levelByte = (byte)(Level & 255);

            // Progress is expected in 0–1. For example, 0.5 becomes 128 (127.5 rounded), which
            // reads back as about 0.502.
            float rounded = Mathf.Round(NormalizedProgress * 255.0f);
            byte progressByte = (byte)rounded;

            return new byte[] {header, levelByte, progressByte};
        }

        public static QuestNodeSaveData FromQuestNodeModel(QuestNodeModel questNodeModel)
        {
            QuestNodeSaveData result = new QuestNodeSaveData();

            QuestModel questModel = questNodeModel.CurrentQuestModel;

            result.Unlocked = questNodeModel.Unlocked;

            if(questModel == null)
            {
                result.IsQuestEmpty = true;
                return result;
            }

            // IndexOf returns -1 when the current quest is not among the node's available quests.
            // GetBytes then writes 0 in the index field, which reads back as an empty node.
            result.AvailableQuestsIndex = System.Array.IndexOf(questNodeModel.AvailableQuestModels, questModel);
            result.IsRecharging = questModel.IsRecharging;
            result.Level = questModel.Level;
            // Recharging quests store their recharge fraction and other quests store their
            // progress, both in the same field, and IsRecharging tells them apart on load.
            result.NormalizedProgress = questModel.IsRecharging ? questModel.GetCurrentNormalizedRecharge() : questModel.GetNormalizedProgress();

            return result;
        }

        public static QuestNodeSaveData FromBytes(byte[] bytes, int startIndex, out int numBytesRead)
        {
            QuestNodeSaveData questNodeSaveData = new QuestNodeSaveData();

            // Emptiness is decided from the index field alone, so the unlocked bit does not affect
            // it.
            bool isEmpty = ((bytes[startIndex] >> 4) & 7) == 0;

            byte header = bytes[startIndex];
            questNodeSaveData.Unlocked = (header & (1 << 7)) > 0;

            if(isEmpty)
            {
                questNodeSaveData.IsQuestEmpty = true;
                numBytesRead = 1;
                return questNodeSaveData;
            }

            byte levelByte                              = bytes[startIndex + 1];
            byte progressByte                           = bytes[startIndex + 2];

            questNodeSaveData.AvailableQuestsIndex      = ((header >> 4) & 7) - 1;
            questNodeSaveData.IsRecharging              = ((header >> 3) & 1) == 1;
            // Shifting the header left by 8 and masking with 1792 moves header bits 0–2 back to
            // level bits 8–10.
            int levelHigher                             = header << 8 & 1792;
            questNodeSaveData.Level                     = levelHigher | levelByte;
            questNodeSaveData.NormalizedProgress        = (progressByte) / 255.0f;

            numBytesRead                                = 3;
            return questNodeSaveData;
        }
    }
}
