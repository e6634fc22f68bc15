/*
 * Simulates a number of missed turns spread across frames. Calculate pauses every active zone's
 * turn dispatcher and hooks onUpdated, which forces up to TurnsPerFrame turns per frame in each
 * zone and reports progress. After the last chunk, onCompleted unhooks onUpdated, resumes the
 * dispatchers and raises OfflineProgressCompleted. IsActive rejects overlapping runs.
 */
using System;
using UnityEngine;
using World;

namespace OfflineProgress
{
	public class OfflineProgressController
	{
		/// <summary>
		/// Public and read on every frame, so a change takes effect from the next chunk.
		/// </summary>
		public int TurnsPerFrame = 100;

		private UpdateDispatch.UpdateDispatcher updateDispatcher = null;
		private WorldController worldController = null;
		private int turnsRemaining = 0;
		/// <summary>
		/// Reciprocal of the requested turns, used to report progress as a 0 to 1 fraction without
		/// dividing every frame.
		/// </summary>
		private float numTurnsRecip = 0;
		private int turnsElapsed = 0;

		public event Action OfflineProgressCompleted;
		public event Action<float, int> OfflineProgressTurnCompleted;

		public bool IsActive { get; private set; }

		public OfflineProgressController()
		{
			this.updateDispatcher = DIFramework.AppContext.Container.GetRegisteredInstance<UpdateDispatch.UpdateDispatcher>();
			this.worldController = DIFramework.AppContext.Container.GetRegisteredInstance<WorldController>();
		}
		
		public void Calculate(int turns)
		{
			// A run already in progress throws; zero or negative turns raise
			// OfflineProgressCompleted at once, without pausing any zone or setting IsActive.
			if (this.IsActive) { throw new System.Exception("OfflineProgressController is already running."); }
			if (turns <= 0) { if (this.OfflineProgressCompleted != null) { this.OfflineProgressCompleted(); } return; }

			this.turnsRemaining = turns;
			this.turnsElapsed = 0;
			this.numTurnsRecip = 1.0f / turns;
			this.IsActive = true;

			// Pause turn dispatcher for each active zone.
			for (int i = 0, count = this.worldController.ActiveZoneControllers.Count; i < count; ++i)
			{
				this.worldController.ActiveZoneControllers[i].TurnDispatcher.Pause();
			}
			this.updateDispatcher.Updated += this.onUpdated;
		}

		private void onUpdated()
		{
			// Each frame forces the smaller of the remaining turns and TurnsPerFrame; for example,
			// 250 turns run as 100, 100 and 50, reporting progress 0.4, 0.8 and 1.0 with 150, 50
			// and 0 remaining.
			int turns = (this.turnsRemaining < this.TurnsPerFrame) ? this.turnsRemaining : this.TurnsPerFrame;
			this.turnsRemaining -= turns;
			this.turnsElapsed += turns;

			// Force turn dispatcher ticks for each active zone.
			for (int i = 0, count = this.worldController.ActiveZoneControllers.Count; i < count; ++i)
			{
				this.worldController.ActiveZoneControllers[i].TurnDispatcher.ForceTurns(turns);
			}

			if (this.OfflineProgressTurnCompleted != null)
			{
				this.OfflineProgressTurnCompleted(this.turnsElapsed * this.numTurnsRecip, this.turnsRemaining);
			}

			// The run ends only when the count reaches exactly zero; the chunking above never goes
			// below zero.
			if (this.turnsRemaining == 0)
			{
				this.onCompleted();
			}
		}

		private void onCompleted()
		{
			this.IsActive = false;
			// IsActive is cleared and the handler unhooked before the completion event, so a
			// listener may start a new Calculate from OfflineProgressCompleted.
			this.updateDispatcher.Updated -= this.onUpdated;
			
			// Resume turn dispatcher for each active zone.
			for (int i = 0, count = this.worldController.ActiveZoneControllers.Count; i < count; ++i)
			{
				this.worldController.ActiveZoneControllers[i].TurnDispatcher.Resume();
			}

			if (this.OfflineProgressCompleted != null)
			{
				this.OfflineProgressCompleted();
			}
		}
	}
}
