namespace World.Zones.Quests
{
	/// <summary>
	/// The number indexes the quest parameter icon arrays. Damage is shown for Attack.
	/// </summary>
	public enum QuestParameter
	{
		None,
		Hitpoints,
		Attack,
		Damage = Attack,
		Recharge,
		Adventure,
		CurrencyOutput,
		LootDrop,
		Experience
	}
}
