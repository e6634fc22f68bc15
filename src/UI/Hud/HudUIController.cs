/*
 * Drives the main HUD. The constructor resolves shared services from the app container, subscribes
 * to save, currency, inventory and tutorial events, pushes current values into HudUIView, and
 * wires each button to a command or handler. It also creates the chest-popup and level-up
 * sub-controllers around the view's child views. Button availability follows tutorial progress
 * through OnTutorialStepComplete, which unsubscribes itself once CLOSE_CITY_16 is done. Save
 * feedback spans two events: the button is disabled and spun when a save starts, and re-enabled
 * five seconds after the save completes.
 */
using DIFramework;
using Inventory;
using Inventory.Chests;
using Tutorial;
using CoRoutine;
using SaveGame;
using System;
using System.Collections;
using UI.Commands;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ClientVersion;

namespace UI.Hud
{
    public class HudUIController : IUIController
    {
        /// <summary>
        /// PlayerPrefs key holding the title of the news panel last closed; the news is shown again
        /// only when the panel's title differs from it.
        /// </summary>
        private const string NEWS_VIEWED_TITLE_PROP = "NewsViewedVersion";

        public event Action<IUIController, bool> RequestFocus;
        public event Action<IUIController> ViewShown;
        public event Action<IUIController> ViewHidden;

        private const float SAVE_BUTTON_REFRESH_TIME_SEC = 5f;

        public HudUIView HudUIView;
        public HudUIChestController HudUIChestController;
        public HudUILevelUpController HudUILevelUpController;
        private CoRoutineRunner coRoutineRunner;
        private SaveGameController saveGameController;
        private Player.PlayerModel playerModel;
        private ClientVersionController clientVersionController;
        #region Public Properties
        public bool IsViewVisible => HudUIView.gameObject.activeSelf;

        public UIViewType UIViewType => UIViewType.Hud;
        #endregion

        public HudUIController(HudUIView hudUIView)
        {
            HudUIView = hudUIView;
            coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();
            saveGameController = AppContext.Container.GetRegisteredInstance<SaveGameController>();
            saveGameController.onSaveStarted += OnSaveStarted;
            saveGameController.onSaveCompleted += OnSaveCompleted;

            playerModel = AppContext.Container.GetRegisteredInstance<Player.PlayerModel>();
            playerModel.InventoryModel.GoldCurrencyAmountUpdated += onGoldAmountUpdated;
            // Calling the handlers directly after subscribing makes the view show the current
            // amounts before any update event arrives.
            onGoldAmountUpdated(playerModel.InventoryModel.GoldCurrencyAmount);
            playerModel.InventoryModel.GemsCurrencyAmountUpdated += onGemsAmountUpdated;
            onGemsAmountUpdated(playerModel.InventoryModel.GemsCurrencyAmount);
            // Both additions and removals go through onChestUpdated, which ignores items that are
            // not chests.
            playerModel.InventoryModel.ItemAdded += onChestUpdated;
            playerModel.InventoryModel.ItemRemoved += onChestUpdated;
            clientVersionController = AppContext.Container.GetRegisteredInstance<ClientVersionController>();

            hudUIView.SaveButton.onClick.AddListener(onSaveButtonClicked);
            hudUIView.CardCastleButton.onClick.AddListener(onCardCastleClicked);
            hudUIView.GoToWorldButton.onClick.AddListener(onGoToWorldMapClicked);
            hudUIView.GoToVaultButton.onClick.AddListener(onChestVaultClicked);
            hudUIView.ChestGoToVaultButton.onClick.AddListener(onChestVaultClicked);
            hudUIView.SettingsButton.onClick.AddListener(OpenSettingsClicked);
            // A null result is treated as owning no chests.
            var allChests = playerModel.InventoryModel.GetAllItemsOfType<ChestItemModel>();
            if (allChests != null)
            {
                UpdateChestCount(allChests);
            }
            else
            {
                hudUIView.SetPlayerChestCount(0);
            }
            HudUIChestController = new HudUIChestController();
            HudUIChestController.HudUIChestView = hudUIView.hudUIChestView;
            HudUILevelUpController = new HudUILevelUpController(HudUIView.HudUILevelUpView, hudUIView);
            playerModel.TutorialProgressData.CompletedStep += OnTutorialStepComplete;
            // Runs once now to apply the current tutorial state; if CLOSE_CITY_16 is already
            // complete, it unsubscribes immediately.
            OnTutorialStepComplete();
            HudUIView.ShopButton.onClick.AddListener(onShopClicked);
            HudUIView.GemAreaButton.onClick.AddListener(onShopClicked);
            // Must follow OnTutorialStepComplete, which always closes the news, so that setupNews
            // decides the final news visibility.
            setupNews();
            setupTransmute();
        }

        private void setupNews()
        {
            var newsTitle = PlayerPrefs.GetString(NEWS_VIEWED_TITLE_PROP, null);
            var currentNewsTitle = HudUIView.NewsPanel.NewsTitle;
            // News stays closed until the tutorial passes CLOSE_CITY_16, or when the stored title
            // equals the current one. With no stored title, or with a different one, the news is
            // shown.
            if(!playerModel.TutorialProgressData.IsStepComplete(TutorialStep.CLOSE_CITY_16) || (!string.IsNullOrEmpty(newsTitle) && newsTitle == currentNewsTitle))
            {
                HudUIView.CloseNews();
            }
            else
            {
                HudUIView.ShowNews();
            }

            // This listener runs alongside the view's own CloseNews listener, so one click both
            // hides the panel and records its title.
            this.HudUIView.CloseNewsButton.onClick.AddListener(onNewsClosed);
        }

        private void setupTransmute()
        {
            // The info panel starts hidden; the two buttons below only show and hide it.
            HudUIView.TransmuteInfo.gameObject.SetActive(false);
            this.HudUIView.TransmuteButton.onClick.AddListener(() =>
            {
                this.HudUIView.TransmuteInfo.gameObject.SetActive(true);
            });
            this.HudUIView.CloseTransmuteButton.onClick.AddListener(() => 
            {
                this.HudUIView.TransmuteInfo.gameObject.SetActive(false);
            });
        }
      

        private void onShopClicked()
        {
            (new ShowStoreUICMD()).Execute();
        }


        private void OpenSettingsClicked()
        {
            new ShowSettingsUICMD().Execute();
        }

        private void onCardCastleClicked()
        {
            (new QuadaZa.Commands.ShowCardCastleSceneCMD()).Execute();
        }

        private void onChestVaultClicked()
        {
            new ChestInventory.Commands.ShowChestInventorySceneCMD(null).Execute();
        }

        private void onGoToWorldMapClicked()
        {
            (new ShowWorldMapUICMD()).Execute();
        }

        private void onGemsAmountUpdated(int gemsAmount)
        {
            HudUIView.SetGemAmount(gemsAmount);
        }

        public void ShowView()
        {
            HudUIView.gameObject.SetActive(true);

            if(ViewShown != null)
            {
                ViewShown(this);
            }
        }

        public void HideView()
        {
            HudUIView.gameObject.SetActive(false);

            if(ViewHidden != null)
            {
                ViewHidden(this);
            }
        }

        private void onNewsClosed()
        {
            PlayerPrefs.SetString(NEWS_VIEWED_TITLE_PROP, HudUIView.NewsPanel.NewsTitle);
        }

        private void onSaveButtonClicked()
        {
            // The button is disabled and the disk spun before the save call, so the feedback
            // appears as soon as it is clicked.
            OnSaveStarted();
            saveGameController.SaveGame();
        }

        private void OnSaveStarted()
        {
            HudUIView.SaveButton.interactable = false;
            HudUIView.SpinDiskToShowSaving();
        }

        private void OnSaveCompleted()
        {
            // The delay runs on the shared coroutine runner rather than on the view.
            coRoutineRunner.StartCoroutine(enableSaveButtonAfterDelay());
        }

        private IEnumerator enableSaveButtonAfterDelay()
        {
            yield return new WaitForSeconds(SAVE_BUTTON_REFRESH_TIME_SEC);

            HudUIView.SaveButton.interactable = true;
            // The spin tween itself lasts five seconds, and here it is stopped five seconds after
            // completion, so the disk keeps turning or stays stopped until the button comes back.
            HudUIView.FinishSaveRotation();
        }

        private void onGoldAmountUpdated(double goldAmount)
        {
            HudUIView.SetGoldAmount(goldAmount);
        }

        private void onChestUpdated(ItemModel itemModel)
        {
            if(itemModel is ChestItemModel)
            {
                var chestTypes = playerModel.InventoryModel.GetAllItemsOfType<ChestItemModel>();
                UpdateChestCount(chestTypes);
            }
        }

        /// <summary>
        /// Sums StackedCount so stacked chests count individually; for example, two chest items
        /// stacked 3 and 2 show 5, and a null list shows 0.
        /// </summary>
        private void UpdateChestCount(System.Collections.Generic.List<ItemModel> allChestTypes)
        {
            int allChestsCount = 0;
            for (int i = 0; allChestTypes != null && i < allChestTypes.Count; i++)
            {
                allChestsCount += allChestTypes[i].StackedCount;
            }
            HudUIView.SetPlayerChestCount(allChestsCount);
        }

        /// <summary>
        /// Each button unlocks at its tutorial step. News and transmute stay locked, and news stays
        /// closed on every step, until CLOSE_CITY_16 is complete.
        /// </summary>
        private void OnTutorialStepComplete()
        {
            var tp = playerModel.TutorialProgressData;
            HudUIView.GoToVaultButton.interactable = tp.IsStepComplete(TutorialStep.DEFEAT_BOSS_4);
            HudUIView.ChestGoToVaultButton.interactable = tp.IsStepComplete(TutorialStep.DEFEAT_BOSS_4);
            HudUIView.CardCastleButton.interactable = tp.IsStepComplete(TutorialStep.OPEN_CHEST_5);
            HudUIView.GoToWorldButton.interactable = tp.IsStepComplete(TutorialStep.EQUIPED_CARD_IN_CASTLE_7);
            HudUIView.ShopButton.interactable = tp.IsStepComplete(TutorialStep.OPEN_CHEST_5);
            HudUIView.GemAreaButton.interactable = tp.IsStepComplete(TutorialStep.OPEN_CHEST_5);
            HudUIView.CloseNews();
            HudUIView.NewsButton.interactable = false;
            HudUIView.TransmuteButton.interactable = false;

            if (tp.IsStepComplete(TutorialStep.CLOSE_CITY_16))
            {
                HudUIView.NewsButton.interactable = true;
                HudUIView.TransmuteButton.interactable = true;
                // After the last gating step, later step completions no longer re-close the news.
                playerModel.TutorialProgressData.CompletedStep -= OnTutorialStepComplete;
            }
        }
    }
}
