namespace Player {
	using System;

	/**
	 *	Tracks the player's level and experience.
	 */
	public class PlayerLevelModel {
		public event Action<double> ExperienceAmountUpdated;
		public event Action<double> LevelUpdated;

		public double ExperienceAmount {
			get {
				return experienceAmount;
			}
		}

		public int ZeroBasedMaximumPlayerLevel {
			get {
				return experienceToLevel.Length - 1;
			}
		}

		public int Level {
			get {
				return level;
			}
		}

		private float experienceNeededToLevelRecip;
		private double experienceAmount;
		private int level;
		private readonly double[] experienceToLevel = new double[] {10, 100, 500, 1000, 2000, 4000, 6000, 10000, 16000, 24000, 34000, 46000, 60000, 76000, 94000, 114000, 136000, 160000, 186000, 214000, 244000, 276000, 312000, 351000, 394000, 441000, 492000, 545000, 603000, 668000, 742000, 828000, 924000, 1150000, 1426000, 1752000, 2118000, 2564000, 3060000, 3586000, 4162000, 4758000, 5394000, 6080000, 6826000, 7642000, 8458000, 9324000, 10230000, 11136000, 12948000, 14760000, 16572000, 18384000, 20196000, 22008000, 23820000, 25632000, 27444000, 29256000, 31068000, 32880000, 34692000, 36504000, 38316000, 40128000, 41940000, 43752000, 45564000, 47376000, 49188000, 51000000, 52812000, 54624000, 56436000, 58248000, 60060000, 61872000, 63684000, 65496000, 67308000, 69120000, 70932000, 72744000, 74556000, 76368000, 78180000, 79992000, 81804000, 83616000, 85428000, 87240000, 89052000, 90864000, 92676000, 94488000, 96300000, 98112000, 99924000, 103548000};

		/**
		 *	Sets up the experience reciprocal for the starting level
		 */
		public PlayerLevelModel () {
			this.CalculateExperienceToLevelNeededRecip();
		}

		/**
		 *	Will set the current level of the Player.  If newLevel is greater than what is allowed, Level will be set to the MaximumPlayerLevel.
		 */
		public void SetLevel (int newLevel) {
			if (newLevel < this.ZeroBasedMaximumPlayerLevel) { // NOTE: checks against 'ZeroBasedMaximumPlayerLevel'
				this.level = newLevel;
			}
			else {
				this.level = this.ZeroBasedMaximumPlayerLevel; // cap
			}

			this.CalculateExperienceToLevelNeededRecip();
			if (this.LevelUpdated != null) {
				this.LevelUpdated(this.level);
			}
		}

		public void AddExperience (double experience) {
			if (experience < 0) {
				UnityEngine.Debug.LogWarning("Warning: Attempted to add -ve experience. Aborting PlayerLevelModel.AddExperience");
				return;
			}

			if (this.Level < this.ZeroBasedMaximumPlayerLevel) {
				this.experienceAmount += experience;

				if (this.ExperienceAmountUpdated != null) {
					this.ExperienceAmountUpdated(this.experienceAmount);
				}

				this.CheckOnLevelUp();
			}
		}

		public float GetNormalizedExperienceForLevel () {
			return (float)(this.ExperienceAmount * this.experienceNeededToLevelRecip);
		}

		/**
		 *	While the player has enough XP to levelup, we loop level-up logic.
		 */
		private void CheckOnLevelUp () {
			double experienceNeeded = this.GetExperienceNeeded();

			while (this.experienceAmount >= experienceNeeded) {
				int nextLevel = this.level + 1;
				if (nextLevel < this.ZeroBasedMaximumPlayerLevel) { // if we don't exceed MaxPlayerLevel, we shave the XP
					this.experienceAmount -= experienceNeeded;

					if (this.experienceAmount < 0) {
						this.experienceAmount = 0;
						UnityEngine.Debug.LogWarning("Warning: Player experience set to -ve value during PlayerLevelModel.CheckOnLevelUp");
					}
				}
				else {
					this.experienceAmount = 0; // clear out the XP, v1.2
				}

				this.SetLevel(nextLevel);

				experienceNeeded = this.GetExperienceNeeded();
			}
		}

		/**
		 *	Gets the reciprocal of the experience needed to level up
		 */
		private void CalculateExperienceToLevelNeededRecip () {
			this.experienceNeededToLevelRecip = (float)(1.0 / this.GetExperienceNeeded());
		}

		private double GetExperienceNeeded () {
			if (this.Level > this.experienceToLevel.Length - 1) {
				return this.experienceToLevel[this.experienceToLevel.Length - 1];
			}
			else {
				return this.experienceToLevel[this.Level];
			}
		}
	}
}
