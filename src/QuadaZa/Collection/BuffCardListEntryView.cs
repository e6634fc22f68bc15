/*
 * Displays one card in the collection list with its name and rarity gem, and forwards its spawn
 * area's drag as CardSpawned with the card ID. Two flags gate that event: IsSpawningEnabled here,
 * which the list clears during a drag, and the spawn area's IsDispatching, which SetEnabled clears
 * while the card is equipped.
 */
using DG.Tweening;
using Inventory.BuffCards;
using Rarity;
using System;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace QuadaZa.Collection
{
    public class BuffCardListEntryView : MonoBehaviour
    {
        public event Action<string> CardSpawned;

        [HideInInspector]
        public string CardID;

        /// <summary>
        /// Setting the name also updates the on-screen text.
        /// </summary>
        public string CardName
        {
            get { return cardName; }
            set
            {
                cardName = value;
                CardNameText.text = cardName;
            }
        }

        [SerializeField]
        private TextMeshProUGUI CardNameText;
        [SerializeField]
        private BuffCardCollectionSpawnArea BuffCardCollectionSpawnArea;
        [SerializeField]
        private Image RarityImage;

        [SerializeField]
        private Sprite CommonGemSprite;
        [SerializeField]
        private Sprite UncommonGemSprite;
        [SerializeField]
        private Sprite RareGemSprite;
        [SerializeField]
        private Sprite EpicGemSprite;
        [SerializeField]
        private Sprite LegendaryGemSprite;

        private string cardName;

        public bool IsSpawningEnabled = true;

        private void Awake()
        {
            BuffCardCollectionSpawnArea.CardSpawned += onCardSpawned;
        }

        public void SetRarity(RarityType rarityType)
        {
            // A rarity not listed leaves the sprite null, and a null overrideSprite makes the
            // Image show its own sprite.
            Sprite sprite = null;
            switch (rarityType)
            {
                case RarityType.Common:
                    sprite = CommonGemSprite;
                    break;
                case RarityType.Uncommon:
                    sprite = UncommonGemSprite;
                    break;
                case RarityType.Rare:
                    sprite = RareGemSprite;
                    break;
                case RarityType.Epic:
                    sprite = EpicGemSprite;
                    break;
                case RarityType.Legendary:
                    sprite = LegendaryGemSprite;
                    break;
            }

            RarityImage.overrideSprite = sprite;
        }

        public void SetEnabled(bool enabled)
        {
            // Disabled entries get grey text (0.66 per channel) and stop dispatching drags, so
            // equipped cards can't be dragged out again.
            CardNameText.color = enabled ? Color.white : new Color(0.66f, 0.66f, 0.66f);
            BuffCardCollectionSpawnArea.IsDispatching = enabled;
        }

        private void onCardSpawned()
        {
            if (CardSpawned != null && IsSpawningEnabled)
            {
                CardSpawned(CardID);
            }
        }
    }
}
