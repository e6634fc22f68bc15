/*
 * Defines currency codes, display names and TextMeshPro sprite tags. The codes name the prefabs
 * loaded under Currency/ and select the branch taken in the reward command. The glyph tags are
 * appended to amounts so the text shows the currency icon.
 */
namespace Currency
{
    public class CurrencyConstants
    {
        public const string GEMS_CURRENCY_CODE = "GM";
        public const string GEMS_CURRENCY_NAME = "Gems";
        public const string GEMS_GLYPH_TAG = "<sprite name=GemsCurrency>";

        public const string XP_CURRENCY_CODE = "XP";
        public const string XP_CURRENCY_NAME = "XP Boost";
        public const string XP_GLYPH_TAG = "<sprite name=Experience>";

        /// <summary>
        /// This currency has a glyph tag but no name constant.
        /// </summary>
        public const string BUNDLE_CURRENCY_CODE = "RM";
        public const string BUNDLE_GLYPH_TAG = "<sprite name=BundleCurrency>";

        public const string GOLD_CURRENCY_CODE = "GC";
        public const string GOLD_CURRENCY_NAME = "Gold";
        public const string GOLD_GLYPH_TAG = "<sprite name=GoldCurrency>";
    }
}
