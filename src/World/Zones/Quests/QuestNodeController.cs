/*
 * Drives one quest node by linking its QuestNodeModel, the optional QuestNodeZoneView in the
 * scene, the zone's TurnDispatcher, the player's buffs and the guildians sent to it. The
 * constructor subscribes to model and buff events and takes shared services from the DI container.
 * When a quest is added, the controller caches it and restores any recharge carried over from the
 * destroyed quest. It then recomputes gold and XP bonuses and refreshes the data view, mesh and
 * enemies. While registered as a turn listener, each turn either advances the recharge or applies
 * guildian progress and damage. On completion it raises QuestCompleted, grants the reward and
 * releases the guildians. isProcessingTurns tracks whether this controller is currently registered
 * with the dispatcher.
 */
namespace World.Zones.Quests
{
	using Player;
	using System;
	using TurnBased;
	using UI.Commands;
	using UI.Quests;
	using UnityEngine;
	using Utils;
	using World.Commands;
	using World.Zones.Guildians;

    public class QuestNodeController : ITurnListener, IGuildianDestinationProvider
    {
        private QuestNodeZoneView questNodeZoneView;
        /// <summary>
        /// Mirrors whether questNodeZoneView is null, and is only updated in the QuestNodeZoneView
        /// setter; most view updates test this flag rather than the reference.
        /// </summary>
        private bool isQuestNodeZoneViewNull = true;
        // Maintaining a current QuestModel variable reduces aggregated object reference costs caused by calling accessing the get operation.
        private QuestModel currentQuestModelQuickReference;
        /// <summary>
        /// True whenever currentQuestModelQuickReference is null; onQuestAdded and onQuestDestroyed
        /// keep both in step.
        /// </summary>
        public bool IsQuestModelNull = true;

        public QuestNodeModel QuestNodeModel;
        public BuffQueryResult GoldBuffsQueryResult = default(BuffQueryResult);
        public BuffQueryResult XpBuffsQueryResult = default(BuffQueryResult);
        public GuildianCollection GuildianCollection;

        public event Action<QuestNodeController, GuildianZoneController[], int, bool> QuestCompleted;

        /// <summary>
        /// Set when this controller is added to zoneTurnDispatcher and cleared when it stops
        /// processing turns, so it is not added as a listener twice.
        /// </summary>
        private bool isProcessingTurns = false;
        private TurnDispatcher zoneTurnDispatcher;

        private PlayerModel playerModel;
        private BuffQueryController buffQueryController;
        private WorldModel worldModel;
        private ActiveItemBuffsCollection playerActiveBuffs;
        /// <summary>
        /// Recharge turns already elapsed on a quest that was destroyed while recharging, or -1 for
        /// none; the next added quest takes it over.
        /// </summary>
        private int previousQuestRechargeTurnsElapsed = -1;

        private QuestEnemyController questEnemyController;

        // QuestNodeZoneView has a dynamic number of children and it's dependencies might not always be null
        // due to being tied to Unity's garbage collection system.
        public QuestNodeZoneView QuestNodeZoneView
        {
            get { return questNodeZoneView; }
            // Changing the view moves the button subscription to the new view and then redraws
            // everything that depends on the view.
            set
            {
                if (value == questNodeZoneView)
                {
                    return;
                }

                // A null value only gets here when the current view is non-null, because the
                // equality check above returns when both are null, so the unsubscribe below has a
                // target.
                if (value == null)
                {
                    isQuestNodeZoneViewNull = true;
                    questNodeZoneView.QuestNodeUIButton.Clicked -= onQuestNodeUIButtonClicked;
                }
                else
                {
                    if (questNodeZoneView != null)
                    {
                        // Unsubscribing from the old view first keeps the old button from still
                        // opening this node's quest UI after the swap.
                        questNodeZoneView.QuestNodeUIButton.Clicked -= onQuestNodeUIButtonClicked;
                    }
                    isQuestNodeZoneViewNull = false;
                    value.QuestNodeUIButton.Clicked += onQuestNodeUIButtonClicked;
                }

                questNodeZoneView = value;
                showAndUpdateDataView();
                updateAndShowQuestMesh();
                updateEditorGizmos();
                updateEnemyControllerQuestModel();
            }
        }

        public QuestNodeController(QuestNodeModel questNodeModel, TurnDispatcher zoneTurnDispatcher)
        {
            // The model events drive the controller's reactions, and the player buff events
            // trigger a recalculation of bonuses.
            QuestNodeModel = questNodeModel;
            QuestNodeModel.QuestDestroyed += onQuestDestroyed;
            QuestNodeModel.QuestAdded += onQuestAdded;
            QuestNodeModel.QuestLevelChanged += onQuestLevelChanged;
            QuestNodeModel.QuestNodeUnlocked += onQuestNodeUnlocked;
            this.zoneTurnDispatcher = zoneTurnDispatcher;

            playerModel = DIFramework.AppContext.Container.GetRegisteredInstance<PlayerModel>();
            buffQueryController = DIFramework.AppContext.Container.GetRegisteredInstance<BuffQueryController>();
            worldModel = DIFramework.AppContext.Container.GetRegisteredInstance<WorldModel>();
            playerActiveBuffs = DIFramework.AppContext.Container.GetRegisteredInstance<PlayerModel>().ActiveItemBuffsCollection;
            playerActiveBuffs.BuffApplied += onPlayerBuffsAddedOrRemoved;
            playerActiveBuffs.BuffRemoved += onPlayerBuffsAddedOrRemoved;

            questEnemyController = new QuestEnemyController();

            GuildianCollection = new GuildianCollection();

            // If the model already holds a quest, no QuestAdded event will fire for it, so the
            // same setup runs here directly.
            if (QuestNodeModel.CurrentQuestModel != null)
            {
                onQuestAdded(QuestNodeModel);
            }
        }

        /// <summary>
        /// Called for a new quest on the node, and once from the constructor for a quest that
        /// already exists.
        /// </summary>
        private void onQuestAdded(QuestNodeModel questNodeModel)
        {
            currentQuestModelQuickReference = questNodeModel.CurrentQuestModel;
            IsQuestModelNull = false;

            // Example: a quest destroyed after 12 of its recharge turns makes the new quest start
            // recharging with 12 turns elapsed, and the sentinel is reset so the carry-over is
            // used only once.
            if (previousQuestRechargeTurnsElapsed != -1)
            {
                currentQuestModelQuickReference.SetRechargeTurnsElapsed(previousQuestRechargeTurnsElapsed);
                currentQuestModelQuickReference.IsRecharging = true;
                previousQuestRechargeTurnsElapsed = -1;
            }

            // A recharging quest needs turns even with no guildians present; a quest that is not
            // recharging waits until RegisterGuildianController adds the first guildian.
            if (!isProcessingTurns && currentQuestModelQuickReference.IsRecharging)
            {
                zoneTurnDispatcher.AddListener(this);
                isProcessingTurns = true;
            }

            recalculateBuffBonuses();
            showAndUpdateDataView();
            updateAndShowQuestMesh();
            updateEditorGizmos();
            updateEnemyControllerQuestModel();
        }

        /// <summary>
        /// With both a view and a quest, this places the enemies at the node and spawns them unless
        /// the quest is recharging, in which case doRechargeTurn spawns them when the recharge
        /// ends. Without a view or a quest, it clears the enemies.
        /// </summary>
        private void updateEnemyControllerQuestModel()
        {
            if (questNodeZoneView != null && !IsQuestModelNull)
            {
                questEnemyController.SetQuestModel(currentQuestModelQuickReference, questNodeZoneView.GetWorldPosition());

                if (!currentQuestModelQuickReference.IsRecharging)
                {
                    questEnemyController.SpawnAll();
                }
            }
            else
            {
                questEnemyController.Clear();
            }
        }

        private void onQuestLevelChanged(QuestNodeModel questNodeModel, int newLevel)
        {
            recalculateBuffBonuses();
            showAndUpdateDataView();
            updateAndShowQuestMesh();
        }

        private void onQuestNodeUnlocked()
        {
            updateAndShowQuestMesh();
        }

        private void onPlayerBuffsAddedOrRemoved(Inventory.Buffs.BuffModel buffModel)
        {
            if (!IsQuestModelNull)
            {
                recalculateBuffBonuses();
                showAndUpdateDataView();
            }
        }

        /// <summary>
        /// Builds two buff queries scoped to the node's parent zone. Each query has three
        /// conditions, for buffs that target all quest types, buffs for this quest's type, and
        /// buffs for this node's index. The gold query is applied to the quest's CurrencyOutput and
        /// the XP query to ExperienceGained. It throws if there is no current quest.
        /// </summary>
        private void recalculateBuffBonuses()
        {
            if (IsQuestModelNull)
            {
                throw new Exception("QuestNodeModel.CurrentQuestModel must be defined before calculating buff bonuses.");
            }

            QuestType questType = currentQuestModelQuickReference.QuestType;

            var goldBuffsQuery = new BuffsQuery(this.QuestNodeModel.ParentZoneID);
            goldBuffsQuery.AddCondition(Inventory.Buffs.BuffTargetType.QuestType, Inventory.Buffs.BuffEffectType.GoldCurrency, QuestType.All);
            goldBuffsQuery.AddCondition(Inventory.Buffs.BuffTargetType.QuestType, Inventory.Buffs.BuffEffectType.GoldCurrency,
                        questType);
            goldBuffsQuery.AddCondition(Inventory.Buffs.BuffTargetType.Node, Inventory.Buffs.BuffEffectType.GoldCurrency,
                new Unlocks.ConditionSubType(this.QuestNodeModel.ZoneBasedIndex.ToString()));
            GoldBuffsQueryResult = buffQueryController.GetBonusAmountFromAllBuffs(currentQuestModelQuickReference.CurrencyOutput, goldBuffsQuery);

            var xpBuffsQuery = new BuffsQuery(this.QuestNodeModel.ParentZoneID);
            xpBuffsQuery.AddCondition(Inventory.Buffs.BuffTargetType.QuestType, Inventory.Buffs.BuffEffectType.Experience, QuestType.All);
            xpBuffsQuery.AddCondition(Inventory.Buffs.BuffTargetType.QuestType, Inventory.Buffs.BuffEffectType.Experience,
                        questType);
            xpBuffsQuery.AddCondition(Inventory.Buffs.BuffTargetType.Node, Inventory.Buffs.BuffEffectType.Experience,
                new Unlocks.ConditionSubType(this.QuestNodeModel.ZoneBasedIndex.ToString()));
            XpBuffsQueryResult = buffQueryController.GetBonusAmountFromAllBuffs(currentQuestModelQuickReference.ExperienceGained, xpBuffsQuery);
        }

        private void updateEditorGizmos()
        {
            // Nothing.
        }

        /// <summary>
        /// Runs when the node's quest is set to null. It hides the data view and clears the
        /// enemies. It releases the guildians through dispatchCompletion(true), which raises
        /// QuestCompleted but grants no reward. It then stops turn processing and saves any
        /// recharge progress for the next quest.
        /// </summary>
        private void onQuestDestroyed(QuestModel previousQuestModel)
        {
            currentQuestModelQuickReference = null;
            IsQuestModelNull = true;

            if (!isQuestNodeZoneViewNull)
            {
                questNodeZoneView.QuestNodeDataView.gameObject.SetActive(false);
                updateAndShowQuestMesh();
            }

            updateEnemyControllerQuestModel();
            dispatchCompletion(true);

            isProcessingTurns = false;
            zoneTurnDispatcher.RemoveListener(this);

            previousQuestRechargeTurnsElapsed = previousQuestModel != null && previousQuestModel.IsRecharging ? previousQuestModel.GetRechargeTurnsElapsed() : -1;
        }

        /// <summary>
        /// Does nothing unless both a view and a quest exist. The multipliers are truncated to int,
        /// so 2.9 shows as 2, and QuestNodeDataView hides a badge for values of 1 or less.
        /// </summary>
        private void showAndUpdateDataView()
        {
            if (!isQuestNodeZoneViewNull && !IsQuestModelNull)
            {
                QuestNodeDataView questNodeDataView = questNodeZoneView.QuestNodeDataView;
                QuestModel questModel = currentQuestModelQuickReference;

                questNodeDataView.SetQuestIndex(this.QuestNodeModel.ZoneBasedIndex);
                questNodeDataView.SetQuestType(questModel.QuestType);
                questNodeDataView.SetLevel(questModel.Level, questModel.MaxLevel);
                questNodeDataView.SetCardGoldMultiplier((int)GoldBuffsQueryResult.Multiplier);
                questNodeDataView.SetCardXpMultiplier((int)XpBuffsQueryResult.Multiplier);

                if (questModel.IsRecharging)
                {
                    // Remaining time is remaining turns times the turn delay, truncated to whole
                    // seconds, for example 7 turns at 1.5 s gives 10.
                    questNodeDataView.SetNormalizedRecharge(questModel.GetCurrentNormalizedRecharge(),
                        NumberUtils.GetSuffixedStringTime((int)(currentQuestModelQuickReference.GetRemainingRechargeTurns() * zoneTurnDispatcher.TurnDelaySec)));
                    questNodeDataView.SetRecharging();
                }
                else
                {
                    questNodeDataView.SetNormalizedProgress(questModel.GetNormalizedProgress());
                    questNodeDataView.SetProgressing();
                }

                questNodeDataView.gameObject.SetActive(true);
            }
        }

        private void updateAndShowQuestMesh()
        {
            if (!isQuestNodeZoneViewNull)
            {
                SetQuestNodeMeshAndParticlesSCMD.Execute(questNodeZoneView, QuestNodeModel);
            }
        }

        /// <summary>
        /// Does nothing without a view.
        /// </summary>
        public void ShowCompletionCelebration()
        {
            if (questNodeZoneView != null)
            {
                questNodeZoneView.EmitCompletionParticles();
            }
        }

        /// <summary>
        /// Returns the node's world position, or the origin without a view, plus a random local
        /// offset from the quest when one exists, so guildians spread around the node.
        /// </summary>
        public Vector3 GetGuildianDestination()
        {
            Vector3 worldPosition = isQuestNodeZoneViewNull ? Vector3.zero : questNodeZoneView.GetWorldPosition();

            if (!IsQuestModelNull)
            {
                worldPosition += currentQuestModelQuickReference.GetRandomGuildianDestinationLocal();
            }

            return worldPosition;
        }

        /// <summary>
        /// Returns false to turn the guildian away when the quest is recharging and marked
        /// SkipOnRecharge, or when it is a Boss quest during offline progress. Otherwise the
        /// guildian is added to the collection and returns true. It throws if there is no quest.
        /// </summary>
        public bool RegisterGuildianController(GuildianZoneController guildianZoneController)
        {
            if (IsQuestModelNull)
            {
                throw new Exception("Can't register guildians when QuestModel is null.");
            }

            if ((currentQuestModelQuickReference.IsRecharging && currentQuestModelQuickReference.SkipOnRecharge) ||
                (worldModel.IsApplyingOfflineProgress && currentQuestModelQuickReference.QuestType == QuestType.Boss))
            {
                return false;
            }

            Vector3 worldPosition = questNodeZoneView == null ? Vector3.zero : questNodeZoneView.GetWorldPosition();

            // A guildian that arrives during a recharge idles at the node. Otherwise it plays the
            // progress animation for the quest type, but only when a view exists.
            if (currentQuestModelQuickReference.IsRecharging)
            {
                guildianZoneController.Idle(worldPosition);
            }
            else if (!isQuestNodeZoneViewNull)
            {
                GuildianCollection.PlayGuildianProgressAnimation(guildianZoneController, worldPosition, currentQuestModelQuickReference.QuestType);
            }

            GuildianCollection.Add(guildianZoneController);

            // Only the first guildian on a quest that is not recharging starts turn processing. A
            // recharging quest was already registered when it was added.
            if (!isProcessingTurns && GuildianCollection.NumGuildiansRegistered == 1 && !currentQuestModelQuickReference.IsRecharging)
            {
                isProcessingTurns = true;
                zoneTurnDispatcher.AddListener(this);
            }

            return true;
        }

        /// <summary>
        /// Turn callback from zoneTurnDispatcher. It reads the cached quest without a null check
        /// and relies on onQuestDestroyed removing the listener first.
        /// </summary>
        public void onNextTurnStarted()
        {
            if (currentQuestModelQuickReference.IsRecharging)
            {
                doRechargeTurn();
            }
            else
            {
                doProgressTurn();
            }
        }

        /// <summary>
        /// Advances the recharge by one turn and updates the bar and timer. When the recharge
        /// finishes, it stops listening if no guildian is waiting; otherwise it stays registered
        /// and starts the waiting guildians' progress animation. It then refreshes the data view
        /// and spawns the enemies.
        /// </summary>
        private void doRechargeTurn()
        {
            bool rechargeCompleted = currentQuestModelQuickReference.IncrementRechargeTurn();

            if (!isQuestNodeZoneViewNull)
            {
                questNodeZoneView.QuestNodeDataView.SetNormalizedRecharge(currentQuestModelQuickReference.GetCurrentNormalizedRecharge(),
                        NumberUtils.GetSuffixedStringTime((int)(currentQuestModelQuickReference.GetRemainingRechargeTurns() * zoneTurnDispatcher.TurnDelaySec)));
            }

            if (rechargeCompleted)
            {
                if (GuildianCollection.NumGuildiansRegistered == 0)
                {
                    zoneTurnDispatcher.RemoveListener(this);
                    isProcessingTurns = false;
                }
                else
                {
                    Vector3 worldPosition = questNodeZoneView == null ? Vector3.zero : questNodeZoneView.GetWorldPosition();
                    QuestType nextQuestType = currentQuestModelQuickReference.QuestType;

                    if (!isQuestNodeZoneViewNull)
                    {
                        GuildianCollection.PlayGuildianProgressAnimOnAll(worldPosition, nextQuestType);
                    }
                }

                if (!isQuestNodeZoneViewNull)
                {
                    showAndUpdateDataView();
                    questEnemyController.SpawnAll();
                }
            }
        }

        /// <summary>
        /// The quest's effect, total healing and total defence are each computed once per turn from
        /// all guildians. Each living guildian is then healed, adds its progress to the quest and
        /// takes the quest's effect. A guildian killed by the effect is despawned and removed from
        /// the collection.
        /// </summary>
        private void doProgressTurn()
        {
            double totalEffect = currentQuestModelQuickReference.EffectAmount;
            double totalHeal = GuildianCollection.GetTotalHealAll();
            double totalDefend = GuildianCollection.GetTotalDefendAll();
            PlayBattleSounds(); // Sound effect won't play if below check is inside PlayBattleSounds().

            bool completed = false;
            for (int i = 0; i < GuildianCollection.NumGuildiansRegistered; i++)
            {
                GuildianZoneController guildianController = GuildianCollection.Get(i);

                if (guildianController == null)
                {
                    continue;
                }

                if (guildianController.IsDespawned)
                {
                    GuildianCollection.KillAtIndex(i);
                }
                else
                {
                    GuildianZoneModel guildianModel = guildianController.GuildianZoneModel;
                    QuestTypeData.QuestTypeDataBase questTypeData = currentQuestModelQuickReference.QuestTypeData;

                    guildianController.ApplyHealing(totalHeal, playerModel.PlayerLevelModel.Level);

                    double progress = questTypeData.GetProgressFromGuildian(guildianModel, playerModel.PlayerLevelModel.Level);
                    completed = currentQuestModelQuickReference.ApplyProgress(progress);

                    bool killedGuildian = questTypeData.ApplyEffectToGuildian(totalEffect, totalDefend, guildianController, playerModel.PlayerLevelModel.Level);

                    if (killedGuildian)
                    {
                        guildianController.ForceDespawn();
                        GuildianCollection.KillAtIndex(i);
                    }
                }

                // When no guildian is left alive, the collection is cleared and turns stop. On
                // completion the listener stays registered, so the recharge can run on the
                // following turns.
                bool allDead = GuildianCollection.AllGuildiansDead;
                if (allDead)
                {
                    GuildianCollection.RemoveAll();

                    if (!completed)
                    {
                        zoneTurnDispatcher.RemoveListener(this);
                    }

                    isProcessingTurns = false;
                }

                // Completion switches the quest to recharging before dispatchCompletion clears the
                // guildians, so the refreshed view shows the recharge bar.
                if (completed)
                {
                    currentQuestModelQuickReference.IsRecharging = true;
                    dispatchCompletion(false);
                    showAndUpdateDataView();
                }

                if (allDead || completed)
                {
                    break;
                }
            }

            // The enemies thin out in step with the quest's normalized progress. If the quest is
            // not complete, they attack while guildians remain and idle once all are dead.
            if (!isQuestNodeZoneViewNull)
            {
                float normalizedProgress = currentQuestModelQuickReference.GetNormalizedProgress();

                questNodeZoneView.QuestNodeDataView.SetNormalizedProgress(normalizedProgress);
                questEnemyController.KillFromNormalizedProgress(normalizedProgress);

                if (!completed)
                {
                    if (GuildianCollection.AllGuildiansDead)
                    {
                        questEnemyController.IdleAll();
                    }
                    else
                    {
                        questEnemyController.AttackAll();
                    }
                }
            }
        }

        private void PlayBattleSounds()
        {
            if (isQuestNodeZoneViewNull)
                return;

            if (currentQuestModelQuickReference.QuestType == QuestType.Battle || currentQuestModelQuickReference.QuestType == QuestType.Boss)
            {
                var progress = currentQuestModelQuickReference.GetNormalizedProgress();
                // Plays only for Battle and Boss quests whose normalized progress is exactly 1.
                if (progress == 1f)
                {
                    Sounds.SoundController.PlaySoundClip("Battle Begins");
                }
            }
        }

        /// <summary>
        /// QuestCompleted receives the guildian array and count before RemoveAll clears them, so
        /// listeners see the guildians that took part. The reward is granted only when the quest
        /// completed rather than being destroyed.
        /// </summary>
        private void dispatchCompletion(bool questDestroyed)
        {
            if (QuestCompleted != null)
            {
                QuestCompleted(this, GuildianCollection.GuildianZoneControllers, GuildianCollection.NumGuildiansRegistered, questDestroyed);
            }

            if (!questDestroyed)
            {
                GrantQuestRewardSCMD.Execute(this);
            }

            GuildianCollection.RemoveAll();
        }

        private void onQuestNodeUIButtonClicked()
        {
            new ShowQuestUICMD(QuestNodeModel, questNodeZoneView, false).Execute();
        }
    }
}
