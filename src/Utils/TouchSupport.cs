/*
 * Reports mobile touch only when Unity sees touch support and the player runs on iOS or Android.
 */
using UnityEngine;

namespace Utils
{
    public static class TouchSupport
    {
        public static bool IsMobileTouchSupported()
        {
            return Input.touchSupported
                && (Application.platform == RuntimePlatform.IPhonePlayer
                || Application.platform == RuntimePlatform.Android);
        }
    }
}
