/*
 * Holds the HUD's widgets and formats values into them, while HudUIController supplies the data
 * and decides when to show news or spin the save button. Awake wires the news buttons, resets the
 * gem label and hides the level-up popup. News opens one frame after ShowNews through a coroutine,
 * which needs this GameObject active. The save disk spin is a relative rotation that
 * FinishSaveRotation kills before snapping the button back to zero rotation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using System.Collections;

namespace UI.Hud
{
    public class HudUIView : MonoBehaviour
    {
        public const string VIEW_PREFAB_NAME = "HudUIView";

        private const float SAVE_BUTTON_ROTATE_TIME_SEC = 5f;

        /// <summary>
        /// Added to the current local rotation over five seconds: 714 degrees about z, just under
        /// two full turns.
        /// </summary>
        private readonly Vector3 SAVE_BUTTON_SPIN_AMOUNT = new Vector3(0, 0, -714);

        private Tween saveButtonSpinTween;

        public Button SaveButton;
        public Button ShopButton;
        public Button GemAreaButton;
        public Button GoToWorldButton;
        public Button GoToVaultButton;
        public Button ChestGoToVaultButton;
        public Button CardCastleButton;
        public Button NewsButton;
        public Button SettingsButton;

        public Slider ExperienceBar;
        public TMPro.TextMeshProUGUI currentLevel;
        public TMPro.TextMeshProUGUI nextLevel;

        public HudUIChestView hudUIChestView;
        public HudUILevelUpView HudUILevelUpView;

        public Button CloseNewsButton;
        public Transform TransmuteInfo;
        public Button CloseTransmuteButton;
        public Button TransmuteButton;
        public NewsPanel NewsPanel;

        [SerializeField]
        private TMPro.TextMeshProUGUI playersChestCount;

        [SerializeField]
        private TMPro.TextMeshProUGUI goldAmountText;

        [SerializeField]
        private TMPro.TextMeshProUGUI gemAmountText;

        #region Monobehaviour Methods
        public void Awake()
        {
            NewsButton.onClick.AddListener(ShowNews);
            CloseNewsButton.onClick.AddListener(CloseNews);
            gemAmountText.text = "0";
            HudUILevelUpView.gameObject.SetActive(false);
        }
        #endregion

        public void CloseNews()
        {
            NewsPanel.gameObject.SetActive(false);
        }

        public void ShowNews()
        {
            StartCoroutine(showNewsOnDextFrame());
        }

        public IEnumerator showNewsOnDextFrame()
        {
            // Waits one frame before opening, so a CloseNews call in the same frame is overridden
            // when this resumes.
            yield return null;

            NewsPanel.gameObject.SetActive(true);
        }

        public void SetGoldAmount(double goldAmount)
        {
            // Gold and chest counts use the suffixed number format, while gems are shown as plain
            // integers.
            goldAmountText.text = NumberUtils.GetSuffixedStringFromNumber(goldAmount);
        }

        public void SetGemAmount(int gemAmount)
        {
            gemAmountText.text = gemAmount.ToString();
        }

        public void SetPlayerChestCount(int chestCount)
        {
            playersChestCount.text = NumberUtils.GetSuffixedStringFromNumber(chestCount);
        }

        public void SpinDiskToShowSaving()
        {
            saveButtonSpinTween = SaveButton.transform.DORotate(SAVE_BUTTON_SPIN_AMOUNT, SAVE_BUTTON_ROTATE_TIME_SEC, RotateMode.LocalAxisAdd);
        }

        public void FinishSaveRotation()
        {
            saveButtonSpinTween.Kill();
            // Resets to identity world rotation, not to the rotation the button had before
            // spinning.
            SaveButton.transform.rotation = Quaternion.Euler(Vector3.zero);
        }
    }
}
