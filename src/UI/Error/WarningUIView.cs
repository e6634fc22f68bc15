/*
 * Holds the warning text, the save button and the save-done marker. While a save runs, it spins
 * the save button with a DOTween rotation.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Error
{
    public class WarningUIView : MonoBehaviour
    {
        public const string VIEW_PREFAB_NAME = "WarningUIView";
        private const float SAVE_BUTTON_ROTATE_TIME_SEC = 5f;
        /// <summary>
        /// With LocalAxisAdd this Z amount is added to the current rotation over five seconds, so
        /// -714 degrees is just under two full turns.
        /// </summary>
        private readonly Vector3 SAVE_BUTTON_SPIN_AMOUNT = new Vector3(0f, 0f, -714f);

        public TextMeshProUGUI warningMessage;
        public Button saveGameButton;
        public GameObject saveGameDone;

        public void SpinSaveGameButton()
        {
            this.saveGameButton.transform.DORotate(SAVE_BUTTON_SPIN_AMOUNT, SAVE_BUTTON_ROTATE_TIME_SEC, RotateMode.LocalAxisAdd);
        }
    }
}
