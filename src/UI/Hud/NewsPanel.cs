/*
 * Carries the news title that the HUD compares with the last closed title; it requires an Image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Hud
{
    [RequireComponent(typeof(Image))]
    public class NewsPanel : MonoBehaviour
    {
        public string NewsTitle;
    }
}
