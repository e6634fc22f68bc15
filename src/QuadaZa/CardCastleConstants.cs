using UnityEngine;

namespace QuadaZa
{
    /// <summary>
    /// Card castle constants.
    /// </summary>
    public static class CardCastleConstants
    {
        private static readonly Vector3 CARD_VIEW_SCALE = new Vector3(1.45f, 1.45f, 1.45f);
        private const float REFERENCE_ASPECT_RATIO = 16.0f / 9.0f;

        /// <summary>
        /// Get the card scale for the device's aspect ratio.
        /// </summary>
        /// <returns>The card scale for aspect ratio.</returns>
        public static Vector3 GetCardScaleForAspectRatio()
        {
            float actualAspectRatio = (float)Screen.width / Screen.height;
            float scale = actualAspectRatio / REFERENCE_ASPECT_RATIO;
            return CARD_VIEW_SCALE * scale;
        }
    }
}
