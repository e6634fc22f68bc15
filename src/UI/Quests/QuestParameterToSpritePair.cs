using System;
using UnityEngine;

namespace UI.Quests {
    [Serializable]
    public class QuestParameterToSpritePair {
        public Sprite QuestParametersIcon;
    }
}
