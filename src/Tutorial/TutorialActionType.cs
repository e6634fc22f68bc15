namespace Tutorial
{
	public enum TutorialActionType
	{
		UIControllerOpened,
		UIControllerClosed,
		ItemEarned,
		QuestLevelChanged,
		QuestCompleted,
		QuestUnlocked
	}
}
