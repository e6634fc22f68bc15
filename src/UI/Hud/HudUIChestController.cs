/*
 * Makes chest-earned popups play one at a time. The first request shows a "+ 1" popup straight
 * away, and requests that arrive while it plays are queued. When the popup's completion callback
 * fires, the whole queue is drained into one popup showing the count and the highest rarity. If
 * the queue is empty at completion, showingText clears and the next request starts a new cycle.
 */
using System.Collections;
using System.Collections.Generic;

namespace UI.Hud
{
    public class HudUIChestController
    {
        /// <summary>
        /// The non-generic Queue stores boxed RarityType values, which are cast back when dequeued.
        /// </summary>
        private Queue waitingRarityTypes = new Queue();
        private bool showingText;
        private HudUIChestView hudUIChestView;
        public HudUIChestView HudUIChestView
        {
            get { return hudUIChestView; }
            set
            {
                if (value == this.hudUIChestView)
                {
                    return;
                }

                this.hudUIChestView = value;
            }
        }

        public void ShowChestEarnedText(Rarity.RarityType chestRarityType)
        {
            if (!showingText)
            {
                showingText = true;
                HudUIChestView.ShowChestTextDisplay(chestRarityType, 1, OnShowChestTextCompleted);
            }
            else
            {
                waitingRarityTypes.Enqueue(chestRarityType);
            }
        }

        public void OnShowChestTextCompleted()
        {
            if (waitingRarityTypes.Count > 0)
            {
                // Rarities are compared by their enum values starting from None; for example,
                // three queued chests produce a single "+ 3" popup tinted for the highest of the
                // three.
                var highestRarity = Rarity.RarityType.None;
                // The count is captured first because Count shrinks as the loop dequeues.
                var chestCount = waitingRarityTypes.Count;
                for (int i = 0; i < chestCount; i++)
                {
                    var rarity = (Rarity.RarityType)waitingRarityTypes.Dequeue();
                    if (rarity > highestRarity)
                    {
                        highestRarity = rarity;
                    }
                }
                HudUIChestView.ShowChestTextDisplay(highestRarity, chestCount, OnShowChestTextCompleted);
            }
            else
            {
                showingText = false;
            }
        }
    }
}
