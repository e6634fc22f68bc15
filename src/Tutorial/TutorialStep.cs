namespace Tutorial
{
	/// <summary>
	/// Each number is the bit of the step in TutorialProgressData.ProgressMask; DEFAULT is no step.
	/// </summary>
	public enum TutorialStep
	{
		DEFAULT = -1,
		DEFEAT_BOSS_4 = 4,
		OPEN_CHEST_5 = 5,
		EQUIPED_CARD_IN_CASTLE_7 = 7,
		CLOSE_CARD_CASTLE_8 = 8,
		OPEN_WORLD_MAP_9 = 9,
		CLOSE_CITY_16 = 16
	}
}
