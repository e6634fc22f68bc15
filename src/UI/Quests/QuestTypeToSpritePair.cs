using System;
using UnityEngine;
using World.Zones.Quests;

namespace UI.Quests {
    [Serializable]
    public class QuestTypeToSpritePair {
        public QuestType QuestType;
        public Sprite QuestTypeIcon;
    }
}
