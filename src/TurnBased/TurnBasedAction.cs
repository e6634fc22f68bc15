/*
 * Holds a named action's elapsed-turn counter and its target count. A target of -1 marks the
 * action as looping, and that flag is fixed at construction.
 */
using UnityEngine;

namespace TurnBased
{
    public class TurnBasedAction
    {
        public string Name;
        public int TurnsElapsed;
        public int TotalTurnsToComplete; // -1 for looping
        public bool IsLooping;

        public TurnBasedAction(string name, int TotalTurnsToComplete = -1)
        {
            Name = name;
            this.TotalTurnsToComplete = TotalTurnsToComplete;
            // IsLooping is derived only here, so later changes to TotalTurnsToComplete don't
            // update it.
            this.IsLooping = (TotalTurnsToComplete == -1);
        }

        /// <summary>
        /// For a looping action the target is -1, so this goes negative. For example, after 3 turns
        /// it returns -4.
        /// </summary>
        public int TurnsRemaining
        {
            get
            {
                return TotalTurnsToComplete - TurnsElapsed;
            }
        }

        public void Reset()
        {
            TurnsElapsed = 0;
        }

        public override string ToString()
        {
            return "{Name: " + Name + ", TurnsRemaining: " + (TotalTurnsToComplete - TurnsElapsed) + ", TotalTurnsToComplete: " + TotalTurnsToComplete + " }";
        }
    }
}
