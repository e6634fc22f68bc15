/*
 * Reveals a chest's rewards one at a time and hands back the gold owed for duplicate cards.
 * Execute hides the dismiss button, then starts one spawn command for each positive currency
 * amount and for each buff or guildian card. Each spawn calls back later; the callback wraps the
 * spawned object in a hidden RewardView on the rewards grid and listens for its Selected event.
 * Each selection reveals that view and bumps a shared counter, and when the counter reaches the
 * reward count the dismiss button appears, followed by the continue text after a delay. Dismissing
 * clears the grid and passes the summed duplicate gold to the completion handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoRoutine;
using DIFramework;
using Inventory;
using Inventory.BuffCards;
using Inventory.BuffCards.Commands;
using Inventory.Buffs;
using Inventory.Guildians;
using Inventory.Guildians.Commands;
using Player;
using Sounds;
using UnityEngine;
using UnityEngine.UI;
using Rarity;
using Utils;
using Currency.Commands;
using Currency;

namespace ChestInventory.Commands
{
    public class ShowAndClaimRewardsCMD
    {
        private List<ItemModel> chestRewardItemModels;
        private int gemsCurrency;
        private double xpBoostAmount;
        private double goldCurrencyAmount;
        private ChestInventorySceneView chestInventorySceneView;
        private CoRoutineRunner coRoutineRunner;
        private InventoryModel playerInventoryModel;

        /// <summary>
        /// Counts views revealed so far and is compared against cards plus nonzero currencies to
        /// detect the end of the reveal.
        /// </summary>
        private int numRewardsRevealed = 0;

        /// <summary>
        /// Set on dismiss so the delayed continue-text coroutine does not show text on a grid that
        /// has already been cleared.
        /// </summary>
        private bool completed = false;

        private event Action<double> onCompleteHandler;

        /// <summary>
        /// Gold accumulated from buff cards the player already owned, summed by rarity in
        /// onCardSpawned and reported through onCompleteHandler.
        /// </summary>
        private double duplicateGold = 0;

        private const float CONTINUE_TEXT_DELAY_SEC = 2f;

        private const string CHEST_INVENTORY_LAYER = "ChestInventory";

        public ShowAndClaimRewardsCMD(List<ItemModel> chestRewardItemModels, int gemsCurrency, 
            double xpBoostAmount, double goldCurrency, ChestInventorySceneView chestInventorySceneView, 
            Action<double> onCompleteHandler)
        {
            this.chestRewardItemModels = chestRewardItemModels;
            this.gemsCurrency = gemsCurrency;
            this.xpBoostAmount = xpBoostAmount;
            this.goldCurrencyAmount = goldCurrency;

            this.chestInventorySceneView = chestInventorySceneView;
            this.onCompleteHandler = onCompleteHandler;

            this.coRoutineRunner = AppContext.Instance.DependencyContainer.GetRegisteredInstance<CoRoutineRunner>();
            this.playerInventoryModel = AppContext.Instance.DependencyContainer.GetRegisteredInstance<PlayerModel>().InventoryModel;
        }

        public void Execute()
        {
            // Dismiss stays hidden until every reward is revealed; allRewardsReveled turns it back
            // on.
            chestInventorySceneView.RewardsGridView.DismissButton.gameObject.SetActive(false);

            // Only positive amounts get a view, and onRewardSelected counts currencies with the
            // same positive tests.
            if(gemsCurrency > 0)
            {
                new SpawnCurrencyViewCMD(CurrencyConstants.GEMS_CURRENCY_CODE, 
                    CHEST_INVENTORY_LAYER, onCurrencyMeshSpawned).Execute();
            }
            if (xpBoostAmount > 0)
            {
                new SpawnCurrencyViewCMD(CurrencyConstants.XP_CURRENCY_CODE, 
                    CHEST_INVENTORY_LAYER, onCurrencyMeshSpawned).Execute();
            }
            if (goldCurrencyAmount > 0)
            {
                new SpawnCurrencyViewCMD(CurrencyConstants.GOLD_CURRENCY_CODE, 
                    CHEST_INVENTORY_LAYER, onCurrencyMeshSpawned).Execute();
            }

            for (int i = 0; i < chestRewardItemModels.Count; i++)
            {
                ItemModel itemModel = chestRewardItemModels[i];
                // Only buff cards and guildians are spawned, and both spawn commands report back
                // through onCardSpawned.
                if(itemModel is BuffCardItemModel)
                {
                    new SpawnBuffCardViewCMD(chestRewardItemModels[i] as BuffCardItemModel, 
                        CHEST_INVENTORY_LAYER, 0, null, onCardSpawned).Execute();
                }
                else if(itemModel is GuildianItemModel)
                {
                    new SpawnGuildianCardViewCMD(chestRewardItemModels[i] as GuildianItemModel, 
                        CHEST_INVENTORY_LAYER, 0, null, onCardSpawned).Execute();
                }
            }
        }

        /// <summary>
        /// Maps the currency code back to its amount and glyph, and any code other than gems or XP
        /// is treated as gold.
        /// </summary>
        private void onCurrencyMeshSpawned(CurrencyView currencyView, string currencyCode)
        {
            string currencyGlyph = null;
            double amount = 0;
            if (currencyCode == CurrencyConstants.GEMS_CURRENCY_CODE)
            {
                currencyGlyph = CurrencyConstants.GEMS_GLYPH_TAG;
                amount = gemsCurrency;
            }
            else if(currencyCode == CurrencyConstants.XP_CURRENCY_CODE)
            {
                currencyGlyph = CurrencyConstants.XP_GLYPH_TAG;
                amount = xpBoostAmount;
            }
            else // gold
            {
                currencyGlyph = CurrencyConstants.GOLD_GLYPH_TAG;
                amount = goldCurrencyAmount;
            }

            // With gold, for example, the text is the suffixed amount followed by the gold sprite
            // tag, so TextMeshPro draws the icon after the number.
            string rewardText = NumberUtils.GetSuffixedStringFromNumber(amount) + " " + currencyGlyph;
            RewardView rewardView = chestInventorySceneView.RewardsGridView.AddRewardView(currencyView.gameObject, rewardText);
            // The currency object is parented inside the view and stays hidden until the player
            // selects it.
            rewardView.Selected += onRewardSelected;
        }

        private void onCardSpawned(ItemCardView itemCardView, ItemModel itemModel)
        {
            itemCardView.SetRimEffectEnabled(true);
            itemCardView.PlayRevealAnimOnEnable = true;

            // Checked before the AddItem call below, so the card being added does not count as its
            // own duplicate, and guildians are never treated as duplicates.
            bool isDuplicate = itemModel is BuffCardItemModel 
                && playerInventoryModel.GetItemByID(itemModel.ID) != null;

            string duplicateCurrencyText = null;
            if(isDuplicate)
            {
                // The bonus for the card's rarity labels the view and is added to the running
                // duplicate gold total.
                DuplicateGoldData goldBonus = RarityConstants.RARITY_TO_DUPE_GOLD[itemModel.RarityType];
                duplicateCurrencyText = goldBonus.DuplicateGoldText + "<sprite name=\"" + BuffEffectType.GoldCurrency + "\">";
                duplicateGold += goldBonus.DuplicateGold;
            }

            RewardView rewardView = chestInventorySceneView.RewardsGridView.AddRewardView(itemCardView.gameObject,
                null,
                duplicateCurrencyText);

            // The coin sound plays when the view shows its duplicate message, not at spawn time.
            if (isDuplicate)
            {
                rewardView.DuplicateMessageShown += onDuplicateMessageShown;
            }

            rewardView.Selected += onRewardSelected;
            // The inventory receives the clone rather than the entry from the chest's reward list.
            playerInventoryModel.AddItem(itemModel.Clone(), true);
        }

        private void onDuplicateMessageShown(RewardView rewardView)
        {
            // One-shot: unsubscribing keeps the sound from playing again for this view.
            rewardView.DuplicateMessageShown -= onDuplicateMessageShown;
            SoundController.PlaySoundClip("Coin Earned");
        }

        private void onRewardSelected(RewardView rewardView)
        {
            // Selected fires on pointer hover, so unsubscribing makes each view count toward
            // numRewardsRevealed only once.
            rewardView.Selected -= onRewardSelected;
            rewardView.RevealReward();

            Sounds.SoundController.PlaySoundClip("Reward Revealed");

            numRewardsRevealed++;

            // Two cards with gems 50, XP 0 and gold 120 give 1 + 0 + 1 = 2 currency rewards, so
            // the reveal ends on the fourth selection.
            int numCurrencyRewards = (gemsCurrency > 0 ? 1 : 0) 
                + (xpBoostAmount > 0 ? 1 : 0) + (goldCurrencyAmount > 0 ? 1 : 0);

            if (numRewardsRevealed == chestRewardItemModels.Count + numCurrencyRewards)
            {
                allRewardsReveled();
            }
        }

        private void allRewardsReveled()
        {
            // This listener is removed in onDismissClicked through RemoveAllListeners.
            this.chestInventorySceneView.RewardsGridView.DismissButton.gameObject.SetActive(true);
            this.chestInventorySceneView.RewardsGridView.DismissButton.onClick.AddListener(onDismissClicked);

            // Runs on the shared CoRoutineRunner because this command is not a MonoBehaviour.
            this.coRoutineRunner.StartCoroutine(showContinueTextAfterDelay());
        }

        private IEnumerator showContinueTextAfterDelay()
        {
            yield return new WaitForSeconds(CONTINUE_TEXT_DELAY_SEC);
            // If dismiss was clicked within the two-second delay, the text stays hidden.
            if(!completed)
            {
                this.chestInventorySceneView.RewardsGridView.ContinueText.gameObject.SetActive(true);
            }
        }

        private void onDismissClicked()
        {
            completed = true;
            this.chestInventorySceneView.RewardsGridView.ContinueText.gameObject.SetActive(false);

            // Clear destroys each RewardView, taking the card and currency objects parented under
            // it along with it.
            this.chestInventorySceneView.RewardsGridView.Clear();
            this.chestInventorySceneView.RewardsGridView.DismissButton.onClick.RemoveAllListeners();

            // Duplicate gold is not added here; the handler receives the total, which is zero when
            // no duplicates were found.
            this.onCompleteHandler(duplicateGold);
        }
    }
}
