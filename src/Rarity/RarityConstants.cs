/*
 * Lookup tables keyed by rarity: the gold and text for a duplicate, the UI colour, and a mapping
 * from label to enum. RarityType.None appears only in the label table, so looking up None in the
 * other tables throws KeyNotFoundException.
 */
namespace Rarity {
	using System.Collections.Generic;
	using UnityEngine;

	/// <summary>
	/// Pairs an amount with ready-made display text; the two are written separately, so changing
	/// one means changing the other by hand.
	/// </summary>
	public struct DuplicateGoldData {
		public double DuplicateGold;
		public string DuplicateGoldText;

		public DuplicateGoldData (double duplicateGold, string duplicateGoldText) {
			this.DuplicateGold = duplicateGold;
			this.DuplicateGoldText = duplicateGoldText;
		}
	}

	public static class RarityConstants  {
		/// <summary>
		/// Being static readonly only fixes the dictionary reference; its entries can still be
		/// changed at runtime.
		/// </summary>
		public static readonly Dictionary<RarityType, DuplicateGoldData> RARITY_TO_DUPE_GOLD = new Dictionary<RarityType, DuplicateGoldData>() {
			{ RarityType.Common, new DuplicateGoldData(100000d, "100 Thousand") },
			{ RarityType.Uncommon, new DuplicateGoldData(200000d, "200 Thousand") },
			{ RarityType.Rare, new DuplicateGoldData(500000d, "500 Thousand") },
			{ RarityType.Epic, new DuplicateGoldData(10000000d, "10 Million") },
			{ RarityType.Legendary, new DuplicateGoldData(1000000000d, "1 Billion") },
		};

		/// <summary>
		/// Color32 takes red, green, blue and alpha bytes; alpha 255 is fully opaque.
		/// </summary>
		public static readonly Dictionary<RarityType, Color32> RARITY_TO_COLOR = new Dictionary<RarityType, Color32>() {
			{ RarityType.Common, new Color32(240, 240, 240, 255) },
			{ RarityType.Uncommon, new Color32(0, 255, 0, 255) },
			{ RarityType.Rare, new Color32(85, 149, 255, 255) },
			{ RarityType.Epic, new Color32(255, 0, 255, 255) },
			{ RarityType.Legendary, new Color32(255, 216, 0, 255) }
		};

		/// <summary>
		/// Keys use the default case-sensitive comparer, so a label must match exactly; "All
		/// Rarities" maps to RarityType.None.
		/// </summary>
		public static readonly Dictionary<string, RarityType> RARITY_LABEL_TO_ENUM = new Dictionary<string, RarityType>() {
			{ "All Rarities", RarityType.None },
			{ "Common", RarityType.Common },
			{ "Uncommon", RarityType.Uncommon },
			{ "Rare", RarityType.Rare },
			{ "Epic", RarityType.Epic },
			{ "Legendary", RarityType.Legendary }
		};

		public const string RARITY_TYPE_KEY = "RarityType";
	}
}
