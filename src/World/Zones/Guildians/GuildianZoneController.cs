/*
 * Drives one guildian in a zone through turn-based actions, linking its model (data and turn
 * counters) with an optional view (animation, movement tween, bars). Walk makes the reset walk
 * action current and subscribes to the zone's turn dispatcher. Each onNextTurnStarted then
 * advances that action, and once a non-looping action reaches its total it ends. Ending it snaps
 * the tween to its end, unsubscribes and raises TurnActionCompleted. Setting GuildianZoneView
 * starts a coroutine that places the view a frame later, and damage and healing pass through the
 * model and are mirrored onto the bars view.
 */
using System.Collections;
using System.Collections.Generic;
using DIFramework;
using Player;
using UnityEngine;
using Utils;
using World.Zones.Guildians.Movement;

namespace World.Zones.Guildians
{

    public class GuildianZoneController : TurnBased.ITurnListener
    {

        public event System.Action<GuildianZoneController, TurnBased.TurnBasedAction> TurnActionCompleted;
        public event System.Action<GuildianZoneController> Despawned;
        /// <summary>
        /// A public delegate field rather than an event, so outside code can also assign or invoke
        /// it; ForceReturnToGuildhall raises it.
        /// </summary>
        public System.Action<GuildianZoneController> ReturnToGuildhall;

        /// <summary>
        /// Must be set before Walk and before the model is set to null, because both call it
        /// without a null check.
        /// </summary>
        public TurnBased.TurnDispatcher ZoneTurnDispatcher;

        private GuildianZoneView guildianZoneView;
        public GuildianZoneView GuildianZoneView
        {
            get { return guildianZoneView; }
            set
            {
                guildianZoneView = value;
                // Caches whether a view is attached; the methods below check this flag rather than
                // the field.
                isGuildianZoneViewNull = value == null;

                // Starts the coroutine on every assignment, including null, in which case it exits
                // at once.
                coRoutineRunner.StartCoroutine(initGuildianViewWorldPosition());
            }
        }

        public bool IsDespawned = false;

        private GuildianZoneModel guildianZoneModel;
        public GuildianZoneModel GuildianZoneModel
        {
            get { return guildianZoneModel; }
            set
            {
                // Clearing the model also removes the turn listener, so onNextTurnStarted stops
                // reaching this controller.
                if (value == null)
                {
                    ZoneTurnDispatcher.RemoveListener(this);
                }

                isGuildianZoneModelNull = value == null;
                guildianZoneModel = value;
            }
        }

        private GuildianMovementController guildianMovementController;
        private CoRoutine.CoRoutineRunner coRoutineRunner;

        private bool isGuildianZoneViewNull = true;
        private bool isGuildianZoneModelNull = true;

        public GuildianZoneController()
        {
            guildianMovementController = AppContext.Container.GetRegisteredInstance<GuildianMovementController>();
            coRoutineRunner            = AppContext.Container.GetRegisteredInstance<CoRoutine.CoRoutineRunner>();
        }

        public void ResetAndRemoveListeners()
        {
            // Order matters: the model is cleared while ZoneTurnDispatcher is still set, because
            // the model setter calls RemoveListener on it.
            GuildianZoneModel     = null;
            GuildianZoneView      = null;
            // Only TurnActionCompleted subscribers are dropped here; Despawned and
            // ReturnToGuildhall keep theirs.
            TurnActionCompleted   = null;
            ZoneTurnDispatcher    = null;
            IsDespawned           = true;
        }

        public void ForceDespawn()
        {
            // Snaps the tween to its end only when both a model and a view are attached.
            if (!isGuildianZoneModelNull && !isGuildianZoneViewNull)
            {
                guildianZoneView.MovementTween.ForceCompletion();
            }

            if (Despawned != null)
            {
                Despawned(this);
            }
        }

        public void ForceReturnToGuildhall() {
            if (ReturnToGuildhall != null) {
                ReturnToGuildhall(this);
            }
        }

        public void Walk(bool usePreviousWorldPosition)
        {
            guildianZoneModel.WalkTurnAction.Reset();
            guildianZoneModel.CurrentTurnAction = guildianZoneModel.WalkTurnAction;

            // From here on onNextTurnStarted counts turns for this action; the listener is removed
            // when the action completes.
            ZoneTurnDispatcher.AddListener(this);
            
            if (!isGuildianZoneViewNull)
            {
                doWalkTween(usePreviousWorldPosition);
            }
        }

        private void doWalkTween(bool usePreviousWorldPosition)
        {
            // Does nothing while a tween is still running, so calling Walk mid-move does not
            // restart it.
            if (guildianZoneView.MovementTween.Completed)
            {
                // Duration covers only the remaining turns, e.g. a 0.5 s turn delay with 3 turns
                // remaining gives 1.5 s.
                float totalDurationSec = ZoneTurnDispatcher.TurnDelaySec * guildianZoneModel.CurrentTurnAction.TurnsRemaining;

                // Starts from the view's current position when usePreviousWorldPosition is true,
                // otherwise from the previous destination.
                Vector3 startWorldPosition = usePreviousWorldPosition ?
                                             guildianZoneView.TransformRef.position :
                                             guildianZoneModel.PreviousDestination.WorldPosition;

                Vector3 endWorldPosition = guildianZoneModel.NextDestination.WorldPosition;

                // The float cast avoids integer division, e.g. 1 elapsed of 3 gives 0.333 instead
                // of 0, so the tween starts a third of the way along.
                float normalizedCompletion = (float) guildianZoneModel.CurrentTurnAction.TurnsElapsed / guildianZoneModel.CurrentTurnAction.TotalTurnsToComplete;

                guildianZoneView.MovementTween.Set(startWorldPosition, endWorldPosition, totalDurationSec, normalizedCompletion);
                guildianMovementController.TweenGuildian(this);

                guildianZoneView.GuildianAnimator.OrientFromMovement(startWorldPosition, endWorldPosition);
                guildianZoneView.GuildianAnimator.PlayAnimation(GuildianAnimation.Walk);
            }
        }

        private IEnumerator initGuildianViewWorldPosition()
        {
            // Exits when there is no view or its tween is still running.
            if (guildianZoneView == null || !guildianZoneView.MovementTween.Completed)
            {
                yield break;
            }

            // Wait a frame in order to let callers set state. Eg, call Walk() directly after spawning the view
            yield return null;

            // The view may have been cleared during the one-frame wait, so the flag is checked
            // again.
            if (!isGuildianZoneViewNull)
            {
                // When walking, starts the walk tween from the previous destination; otherwise
                // puts the view straight at the next destination.
                if (guildianZoneModel.CurrentTurnAction == guildianZoneModel.WalkTurnAction)
                {
                    doWalkTween(false);
                }
                else
                {
                    guildianZoneView.TransformRef.position = guildianZoneModel.NextDestination.WorldPosition;
                }
            }
        }

        public void onNextTurnStarted()
        {
            // A controller with no model ignores turns.
            if (isGuildianZoneModelNull)
            {
                return;
            }
            
            if (guildianZoneModel.CurrentTurnAction != null)
            {
                guildianZoneModel.CurrentTurnAction.TurnsElapsed++;

                // Looping actions never finish here; a 3-turn walk finishes on the call that
                // brings TurnsElapsed to 3.
                if (!guildianZoneModel.CurrentTurnAction.IsLooping &&
                    guildianZoneModel.CurrentTurnAction.TurnsElapsed >= guildianZoneModel.CurrentTurnAction.TotalTurnsToComplete)
                {
                    var turnAction = guildianZoneModel.CurrentTurnAction;
                    // The action is cleared and the listener removed before the event is raised. A
                    // handler that calls Walk can then set its new action and re-add the listener
                    // without either being undone afterwards.
                    guildianZoneModel.CurrentTurnAction = null;

                    if (!isGuildianZoneViewNull)
                    {
                        guildianZoneView.MovementTween.ForceCompletion();
                    }

                    ZoneTurnDispatcher.RemoveListener(this);

                    if (TurnActionCompleted != null)
                    {
                        TurnActionCompleted(this, turnAction);
                    }
                }
            }
        }

        public void Attack(Vector3 targetWorldPosition)
        {
            if (!isGuildianZoneViewNull)
            {
                guildianZoneView.GuildianAnimator.PlayAnimation(GuildianAnimation.Attack);
                guildianZoneView.GuildianAnimator.OrientToWorldDestination(targetWorldPosition);
            }
        }

        public void Idle(Vector3 targetWorldPosition)
        {
            if (!isGuildianZoneViewNull)
            {
                guildianZoneView.GuildianAnimator.PlayAnimation(GuildianAnimation.Idle);
                guildianZoneView.GuildianAnimator.OrientToWorldDestination(targetWorldPosition);
            }
        }

        public void Explore(Vector3 targetWorldPosition)
        {
            if (!isGuildianZoneViewNull)
            {
                guildianZoneView.GuildianAnimator.PlayAnimation(GuildianAnimation.Explore);
                guildianZoneView.GuildianAnimator.OrientToWorldDestination(targetWorldPosition);
            }
        }

        /// <summary>
        /// Applies a normalized damage value after accounting for the defense
        /// and hp of the model.
        /// </summary>
        public bool ApplyDamage(double damage, int playerLevel)
        {
            // The model turns the raw damage into a health fraction; the view is updated only if
            // one is attached.
            float normalizedHealth = guildianZoneModel.ApplyDamageAndGetNormalizedHealth(damage, playerLevel);

            if (!isGuildianZoneViewNull)
            {
                // The health bar shows only below full health, e.g. 0.6 shows it and 1.0 hides it.
                guildianZoneView.GuildianBarsShaderView.IsHealthBarVisible = normalizedHealth < 1f;
                guildianZoneView.GuildianBarsShaderView.NormalizedHealth   = normalizedHealth;
            }

            // True once accumulated damage reaches the adjusted hit points, which is when the
            // model returns exactly 0.
            return normalizedHealth <= 0f;
        }

        /// <summary>
        /// Applies healing after accounting for the hp of the model.
        /// </summary>
        public void ApplyHealing(double healingAmount, int playerLevel)
        {
            // The model caps healing at full health, so a full heal gives 1 and hides the bar.
            float normalizedHealth = guildianZoneModel.ApplyHealingAndGetNormalizedHealth(healingAmount, playerLevel);

            if (!isGuildianZoneViewNull)
            {
                guildianZoneView.GuildianBarsShaderView.IsHealthBarVisible = normalizedHealth < 1f;
                guildianZoneView.GuildianBarsShaderView.NormalizedHealth   = normalizedHealth;
            }
        }
    }
}
