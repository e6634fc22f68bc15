namespace Rarity {
	/// <summary>
	/// Rises from None to Legendary. The catalog gives the number, chest IDs and paths use it.
	/// </summary>
	public enum RarityType {
		None = 0,
		Common = 1,
		Uncommon = 2,
		Rare = 3,
		Epic = 4,
		Legendary = 5
	}
}
