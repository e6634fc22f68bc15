/*
 * Drives the quest panel for one quest node at a time. SetQuestNodeModel must be called before
 * ShowView, because every later handler reads the node and the visible zone controller that it
 * captures. ShowView picks the locked, purchase or upgrade panel from the node's state. Button
 * handlers run purchase, upgrade and prerequisite-update commands and then refresh the view.
 * Affordability of the purchase and upgrade buttons is recomputed whenever the player's gold
 * changes and after each panel change. HideView clears the node, so gold updates do nothing until
 * a node is set again.
 */
using DIFramework;
using Player;
using System;
using UI.Commands;
using UnityEngine;
using UnityEngine.UI;
using World;
using World.Zones.Quests;
using World.Zones;

namespace UI.Quests {
    public class QuestUIController : IUIController {
        /// <summary>
        /// Tint for the cost background of purchase buttons the player cannot afford; the
        /// background goes back to white once the quest becomes affordable.
        /// </summary>
        private static readonly Color DISABLED_BUTTON_COLOUR = new Color32(165, 141, 141, 255);

        public event Action<IUIController, bool> RequestFocus;

        public event Action<IUIController> ViewShown;

        public event Action<IUIController> ViewHidden;

        public bool IsViewVisible => questUIView.gameObject.activeSelf;

        public UIViewType UIViewType => UIViewType.Quest;

        public Vector3 OriginalCameraPosition;

        private QuestUIView questUIView;

        private QuestNodeModel questNodeModel;
        private ZoneController currentZoneController;
        private PlayerModel playerModel;

        /// <summary>
        /// Wires every button of the sub-views to this controller once. It also subscribes to gold
        /// changes, so affordability updates live while a node is set.
        /// </summary>
        public QuestUIController(QuestUIView questUIView) {
            this.questUIView = questUIView;

            this.questUIView.questUpgradeUIView.DestroyQuestButton.onClick.AddListener(OnQuestDestroyed);
            this.questUIView.questUpgradeUIView.UpgradeQuestButton.onClick.AddListener(OnQuestUpgraded);
            this.questUIView.CloseButton.onClick.AddListener(onQuestUIClosed);
            this.questUIView.PreviousQuestButton.onClick.AddListener(onPreviousQuest);
            this.questUIView.NextQuestButton.onClick.AddListener(onNextQuest);
            this.questUIView.QuestUIConfirmDestroyView.confirmButton.onClick.AddListener(OnConfirmDestroy);
            this.questUIView.QuestUIConfirmDestroyView.rejectButton.onClick.AddListener(OnRejectDestroy);
            // Each prerequisite row's go-to link jumps straight to the node at the index it
            // reports.
            for (int i = 0; i < questUIView.questUILockedView.unlockQuestViews.Length; i++) {
                questUIView.questUILockedView.unlockQuestViews[i].onGoToQuest += OnGoToQuest;
            }

            playerModel = AppContext.Container.GetRegisteredInstance<PlayerModel>();
            playerModel.InventoryModel.GoldCurrencyAmountUpdated += CheckIfEnoughMoneyToPurchase;
        }

        private void OnRejectDestroy() {
            questUIView.QuestUIConfirmDestroyView.gameObject.SetActive(false);
        }

        /// <summary>
        /// The current quest's level is reset to 0 and the slot is emptied before the purchase list
        /// is rebuilt. CurrentQuestModel is cleared first so that the affordability check takes its
        /// purchase-button branch.
        /// </summary>
        private void OnConfirmDestroy() {
            questNodeModel.CurrentQuestModel.SetLevel(0);
            questNodeModel.CurrentQuestModel = null;
            questUIView.ShowPurchaseQuestUIPanel();
            questUIView.questPurchaseUIView.SetupPurchaseView(questNodeModel.AvailableQuestModels, currentZoneController.TurnDispatcher);
            CheckIfEnoughMoneyToPurchase(playerModel.InventoryModel.GoldCurrencyAmount);
            questUIView.QuestUIConfirmDestroyView.gameObject.SetActive(false);
        }

        /// <summary>
        /// Upgrade and purchase both need the cost to be strictly below the gold amount, so a cost
        /// equal to the player's gold counts as unaffordable. A purchase button is only toggled
        /// when its state actually changes, and buttons with a cleared QuestModel are skipped.
        /// </summary>
        private void CheckIfEnoughMoneyToPurchase(double newCurrencyAmount) {
            if (questNodeModel != null) {
                if (questNodeModel.CurrentQuestModel != null) {
                    if (questNodeModel.CurrentQuestModel.NextLevelCost < newCurrencyAmount) {
                        questUIView.questUpgradeUIView.UpgradeQuestButton.interactable = true;
                    } else {
                        questUIView.questUpgradeUIView.UpgradeQuestButton.interactable = false;
                    }
                } else {
                    for (int i = 0; i < questUIView.questPurchaseUIView.createdSelectQuestButtons.Count; i++) {
                        SelectQuestButton selectQuestButton = questUIView.questPurchaseUIView.createdSelectQuestButtons[i];
                        if (selectQuestButton.QuestModel != null) {
                            if (selectQuestButton.QuestModel.InitialCost < newCurrencyAmount && !selectQuestButton.selectQuestButton.interactable) {
                                selectQuestButton.selectQuestButton.interactable = true;
                                selectQuestButton.costImageBackground.color = Color.white;
                            } else if (selectQuestButton.QuestModel.InitialCost >= newCurrencyAmount && selectQuestButton.selectQuestButton.interactable) {
                                selectQuestButton.selectQuestButton.interactable = false;
                                selectQuestButton.costImageBackground.color = DISABLED_BUTTON_COLOUR;
                            }
                        }
                    }
                }
            }
        }

        private void onQuestUIClosed() {
            questUIView.HideView();
            new HideQuestUICMD(this).Execute();
        }

        /// <summary>
        /// Wraps to the last node in the zone: with 5 nodes, index 0 goes to 4.
        /// </summary>
        private void onPreviousQuest() {
            int questZoneIndex = questNodeModel.ZoneBasedIndex - 1;
            if (questZoneIndex < 0) {
                questZoneIndex = currentZoneController.AllQuestNodeControllersInZone.Count - 1;
            }

            OnGoToQuest(questZoneIndex);
        }

        /// <summary>
        /// Wraps to the first node: with 5 nodes, index 4 goes to 0.
        /// </summary>
        private void onNextQuest() {
            int questZoneIndex = questNodeModel.ZoneBasedIndex + 1;
            if (questZoneIndex > currentZoneController.AllQuestNodeControllersInZone.Count - 1) {
                questZoneIndex = 0;
            }

            OnGoToQuest(questZoneIndex);
        }

        /// <summary>
        /// Also captures the currently visible zone, whose turn dispatcher and node list later
        /// handlers use. It then rebuilds the purchase buttons for the node's available quests.
        /// </summary>
        public void SetQuestNodeModel(QuestNodeModel questNodeModel) {
            this.questNodeModel = questNodeModel;
            currentZoneController = AppContext.Container.GetRegisteredInstance<WorldController>().VisibleZoneController;

            QuestUIPurchaseView questPurchaseUIView = questUIView.questPurchaseUIView;
            questPurchaseUIView.SetupPurchaseView(this.questNodeModel.AvailableQuestModels, currentZoneController.TurnDispatcher);

            // Only buttons that have no handler get one. Calling this for many nodes therefore
            // never stacks handlers on the pooled buttons, and newly created buttons are wired on
            // their first pass.
            for (int i = 0; i < questPurchaseUIView.createdSelectQuestButtons.Count; i++) {
                if (questPurchaseUIView.createdSelectQuestButtons[i].onQuestSelected == null) {
                    questPurchaseUIView.createdSelectQuestButtons[i].onQuestSelected += OnQuestSelected;
                }
            }
        }

        /// <summary>
        /// Fails with a null reference if SetQuestNodeModel has not been called since the last
        /// HideView, because questNodeModel is null then.
        /// </summary>
        public void ShowView() {
            if (questNodeModel.CurrentQuestModel == null) {
                if (questNodeModel.Unlocked) {
                    questUIView.ShowPurchaseQuestUIPanel();
                } else {
                    questUIView.ShowLockedQuestUIPanel(questNodeModel);
                }
            } else {
                questUIView.ShowUpgradeQuestUIPanel(questNodeModel.CurrentQuestModel, currentZoneController.TurnDispatcher.TurnDelaySec);
                CheckUpgradeButtonState();
            }

            // Runs for every panel, so the visible buttons reflect the current gold straight away.
            CheckIfEnoughMoneyToPurchase(playerModel.InventoryModel.GoldCurrencyAmount);

            ViewShown?.Invoke(this);
            RequestFocus?.Invoke(this, true);
        }

        public void HideView() {
            questNodeModel = null;
            questUIView.HideView();
            ViewHidden?.Invoke(this);
        }

        public int GetQuestNodeIndex() {
            return questNodeModel.ZoneBasedIndex;
        }

        /// <summary>
        /// Buying the quest and refreshing the zone's prerequisites come first. The upgrade panel
        /// is then built from the node's CurrentQuestModel as the purchase command left it.
        /// </summary>
        private void OnQuestSelected(QuestModel questModel) {
            new PurchaseQuestCMD(questNodeModel, questModel).Execute();
            new UpdateQuestNodePrereqsCMD(currentZoneController, questNodeModel).Execute();

            questUIView.ShowUpgradeQuestUIPanel(questNodeModel.CurrentQuestModel, currentZoneController.TurnDispatcher.TurnDelaySec);
            CheckUpgradeButtonState();
        }

        /// <summary>
        /// Buys one level, updates prerequisites that may depend on it, then rebuilds the upgrade
        /// rows with the new level's values.
        /// </summary>
        private void OnQuestUpgraded() {
            new PurchaseQuestUpgradeCMD(questNodeModel.CurrentQuestModel, 1).Execute();
            new UpdateQuestNodePrereqsCMD(currentZoneController, questNodeModel).Execute();

            questUIView.questUpgradeUIView.SetupUpgradeView(questNodeModel.CurrentQuestModel, currentZoneController.TurnDispatcher.TurnDelaySec);
            CheckUpgradeButtonState();
        }

        private void OnQuestDestroyed() {
            questUIView.ShowConfirmDestroyUIPanel();
        }

        /// <summary>
        /// Clears the three sub-panels, then hands the target node to ShowQuestUICMD to open it
        /// afresh.
        /// </summary>
        private void OnGoToQuest(int zoneBasedIndex) {
            questUIView.HideUIChildren();
            QuestNodeController questNodeController = currentZoneController.AllQuestNodeControllersInZone[zoneBasedIndex];
            new ShowQuestUICMD(questNodeController.QuestNodeModel, questNodeController.QuestNodeZoneView, true).Execute();
        }

        /// <summary>
        /// Level is zero-based and shown as Level + 1 out of MaxLevel, so the last level is
        /// MaxLevel - 1. With MaxLevel 10, level 9 hides the upgrade button and shows the max-level
        /// marker.
        /// </summary>
        private void CheckUpgradeButtonState() {
            if (questNodeModel.CurrentQuestModel.Level >= questNodeModel.CurrentQuestModel.MaxLevel - 1) {
                questUIView.questUpgradeUIView.UpgradeQuestButton.gameObject.SetActive(false);
                questUIView.questUpgradeUIView.maxLevelReached.SetActive(true);
            } else {
                questUIView.questUpgradeUIView.UpgradeQuestButton.gameObject.SetActive(true);
                questUIView.questUpgradeUIView.maxLevelReached.SetActive(false);
            }
        }
    }
}
