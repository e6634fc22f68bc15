/*
 * Turns per-frame updates into timed turn notifications for ITurnListener instances. Each frame
 * adds delta time. Once TurnDelaySec has built up, a turn is dispatched at once
 * (IgnoreUpdateDelay) or after a set number of extra frames. Resume and Pause attach and detach
 * the frame handler on the registered UpdateDispatcher, and ForceTurns dispatches synchronously,
 * but only while paused. Listeners added during a dispatch are skipped until the next one, using
 * the base class's dispatch-iteration stamps.
 */
using Utils;
using UnityEngine;
using DIFramework;

namespace TurnBased
{
    public class TurnDispatcher : CircularEventDispatcher<ITurnListener>
    {
        public float TurnDelaySec;

        private UpdateDispatch.UpdateDispatcher updateDispatcher;
        private float turnTimeElapsedSec;
        public bool IgnoreUpdateDelay;

        // Skip frames in update to not notify listeners
        private int updateDelay;
        private int updateDelayElapsed;
        private bool isDelaying;

        /// <summary>
        /// The UpdateDispatcher must already be registered. The constructor calls Resume, so a new
        /// dispatcher starts running immediately.
        /// </summary>
        public TurnDispatcher(int updateDelay, float turnDelaySec = 1f) : base(600, 150)
        {
            if (updateDelay <= 0)
            {
                throw new System.Exception("updateDelay must be >= 1.");
            }
            this.updateDelay = updateDelay;

            TurnDelaySec = turnDelaySec;

            updateDispatcher = AppContext.Container.GetRegisteredInstance<UpdateDispatch.UpdateDispatcher>();
            Resume();
        }

        public int TurnsElapsed { get; private set; }

        public bool IsActive { get; private set; }

        public void Resume() {
            IsActive = true;
            updateDispatcher.Updated += onUpdated;
        }

        public void Pause() {
            IsActive = false;
            updateDispatcher.Updated -= onUpdated;
        }

        private void onUpdated()
        {
            // Time keeps building up during the frame delay, so delay frames count toward the next
            // turn.
            turnTimeElapsedSec += Time.deltaTime;
            if (isDelaying) {
                // With updateDelay 2: the trigger frame sets the count to 1, the next frame raises
                // it to 2, and the frame after that dispatches. The turn fires updateDelay frames
                // after the threshold frame.
                if (updateDelayElapsed < updateDelay)
                {
                    updateDelayElapsed++;
                    return;
                }

                updateDelayElapsed = 0;
                isDelaying = false;
            }
            else
            {
                if (turnTimeElapsedSec < TurnDelaySec)
                {
                    return;
                }

                // Subtracting rather than zeroing carries the leftover forward. With a 1 s delay
                // and 1.3 s built up, 0.3 s remains.
                turnTimeElapsedSec = turnTimeElapsedSec - TurnDelaySec;
                if (!IgnoreUpdateDelay)
                {
                    isDelaying = true;
                    updateDelayElapsed++;
                    return;
                }
            }

            // Dispatch turn
            TurnsElapsed++;
            // TurnsElapsed advances even when no one is listening.
            if (NumListeners > 0)
            {
                dispatchToListeners();
            }
        }
        

        /// <summary>
        /// Dispatches turn immediately for given number of times
        /// </summary>
        /// <param name="count">Number of times to dispatch.</param>
        public void ForceTurns(int count)
        {
            // Throws while active, so Pause must be called first. Each forced turn runs a full
            // dispatch within this call.
            if (IsActive) {
                throw new System.Exception("Must pause TurnDispatcher before forcing turns.");
            }
            TurnsElapsed += count;
            if (NumListeners > 0)
            {
                for (var i = 0; i < count; i++)
                {
                    dispatchToListeners();
                }
            }
        }

        protected override void dispatchToListeners()
        {
            // Listeners stamped with a later iteration than this one were added during this
            // dispatch, so the check below skips them.
            var previousDispatchIteration = dispatchIteration;

            // Increment dispatch iteration to protect against re-entrance
            if (dispatchIteration == uint.MaxValue)
            {
                // Wraps instead of overflowing, and the stamps are reset further down when this
                // happens.
                dispatchIteration = 0;
            }
            else
            {
                dispatchIteration++;
            }

            // Notify listeners
            for (int i = 0; i < listeners.Length; i++)
            {
                // Check if location in listeners is occupied and was added before the current
                // dispatch iteration
                if (isOccupied[i] && addedOnDispatchIteration[i] <= previousDispatchIteration)
                {

                    listeners[i].onNextTurnStarted();
                }
            }

            // Reset added on dispatch iteration if rollover occurred
            // Doing this here instead of on increment saves us an addition number of iterations
            if (dispatchIteration == 0u)
            {
                // After wrapping to 0, every stamp is cleared so that existing listeners pass the
                // <= check again. Otherwise a stamp near uint.MaxValue would be skipped on every
                // later dispatch.
                for (int i = 0; i < listeners.Length; i++)
                {
                    if (isOccupied[i])
                    {
                        addedOnDispatchIteration[i] = 0u;
                    }
                }
            }
        }
    }
}
