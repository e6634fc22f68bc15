/*
 * Resources folder prefixes for store close-up and preview sprites; a sprite name is appended
 * directly.
 */
namespace UI.Store
{
    public class StoreConstants
    {
        public const string CLOSEUP_SPRITE_RESOURCE_PATH = "Store/PurchaseCloseup/";
        public const string PREVIEW_SPRITE_RESOURCE_PATH = "Store/PurchasePreview/";
    }
}
