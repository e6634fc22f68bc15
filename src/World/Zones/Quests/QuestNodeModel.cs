/*
 * Holds a quest node's data, including its index in the zone, its parent zone ID, its difficulty,
 * the quests it can offer, its prerequisites, its unlock state and its current quest. Assigning
 * CurrentQuestModel raises QuestAdded or QuestDestroyed and forwards the quest's level changes as
 * QuestLevelChanged and QuestLevelMaxed. QuestNodeController depends on these events.
 */
namespace World.Zones.Quests
{
	using UnityEngine;


	[System.Serializable]
	public class QuestNodeModel
	{
		public event System.Action<QuestModel> QuestDestroyed;
		public event System.Action<QuestNodeModel> QuestAdded;
		public event System.Action<QuestNodeModel, int> QuestLevelChanged;
		public event System.Action<QuestNodeModel> QuestLevelMaxed;

		public const int MAX_QUEST_NODES_PER_ZONE = 256;

		public int ZoneBasedIndex = -1; // Immutable; set by parent ZoneController.
		private int parentZoneIndex = -1; // Cache.
		public int ParentZoneIndex
		{
			get
			{
				// -1 means not yet computed. The ID is parsed once by removing "zone", so "zone12"
				// gives 12, and a non-numeric remainder makes int.Parse throw.
				if (parentZoneIndex == -1)
				{
					if (string.IsNullOrEmpty(ParentZoneID))
					{
						throw new System.Exception("ParentZoneID must be set before getting ParentZoneIndex.");
					}

					parentZoneIndex = int.Parse(ParentZoneID.Replace("zone", string.Empty));
				}

				return parentZoneIndex;
			}
		}

		public int Difficulty;
		public QuestModel[] AvailableQuestModels;
		public QuestNodePrereqModel[] QuestNodePrereqModels;
		public string ParentZoneID;
		private bool unlocked = false;
		public event System.Action QuestNodeUnlocked;
		public bool Unlocked
		{
			get
			{
				// A node with no prerequisites always reads as unlocked, whatever the stored flag
				// holds.
				if (QuestNodePrereqModels == null || QuestNodePrereqModels.Length == 0)
				{
					return true;
				}

				return unlocked;
			}
			set
			{
				bool previousUnlocked = unlocked;
				unlocked = value;

				// The event fires only on a false-to-true change of the stored flag, so setting
				// true twice raises it once.
				if (!previousUnlocked && value)
				{
					if (QuestNodeUnlocked != null)
					{
						QuestNodeUnlocked();
					}
				}
			}
		}

		private QuestModel questModel;
		public QuestModel CurrentQuestModel
		{
			get
			{
				return questModel;
			}
			set
			{
				// Assigning the same quest again is ignored. The old quest's level handler is
				// detached before the swap.
				if (value == questModel)
				{
					return;
				}

				if (questModel != null)
				{
					questModel.LevelChanged -= onQuestLevelChanged;
				}

				QuestModel previous = questModel;
				questModel = value;

				// Setting null raises QuestDestroyed with the previous quest. Replacing one quest
				// with another raises only QuestAdded.
				if (questModel == null)
				{
					if (QuestDestroyed != null)
					{
						QuestDestroyed(previous);
					}
				}
				else
				{
					questModel.LevelChanged += onQuestLevelChanged;
					if (QuestAdded != null)
					{
						QuestAdded(this);
					}
				}
			}
		}

		private void onQuestLevelChanged(int newLevel)
		{
			if (QuestLevelChanged != null)
			{
				QuestLevelChanged(this, newLevel);
			}

			// Example: with MaxLevel 10, QuestLevelMaxed fires when the new level is 9.
			if (newLevel == CurrentQuestModel.MaxLevel - 1) // Zero based.
			{
				if (QuestLevelMaxed != null)
				{
					QuestLevelMaxed(this);
				}
			}
		}
	}
}
