/*
 * Holds the settings screen's widgets and formats its labels, while the settings controller wires
 * the buttons and calls the setters. On first awake it hides the quit confirmation and lets the
 * close button deactivate the screen. On each enable it closes the migration panel and syncs the
 * fullscreen toggle with the current screen mode.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace UI.Settings
{
    public class SettingsUIView : MonoBehaviour
    {
        public const string VIEW_PREFAB_NAME = "SettingsUIView";
        public const string SOUND_EFFECT_BUTTON_PRE_TEXT = "Sound Effects: ";
        public const string MUSIC_BUTTON_PRE_TEXT = "Music: ";
        public const string BUTTON_ON_TEXT = "ON";
        public const string BUTTON_OFF_TEXT = "OFF";
        public const string PLAYFAB_PRE_TEXT = "PlayFab ID: ";
        public const string TIMESTAMP_PRE_TEXT = "Last Save Time: \n";

        public SettingUIConfirmQuitGameView settingUIConfirmQuitGameView;

        public Button MusicButton;
        public Button SoundEffectsButton;
        public Toggle fullscreenToggle;        
        public Toggle VsyncToggle;
		public Button closeGameButton;
        public Button ShowMigrationButton;
        public MigrationView MigrationView;
        public Button CloseViewButton;

        [SerializeField]
        private TextMeshProUGUI musicButtonText;
        [SerializeField]
        private TextMeshProUGUI soundEffectButtonText;
        [SerializeField]
        private TextMeshProUGUI playfabID;
        [SerializeField]
        private TextMeshProUGUI lastSaveTimestamp;

        #region UNITYMETHODS
        private void Awake()
        {
            CloseViewButton.onClick.AddListener(OnClosePressed);
            // The quit confirmation starts hidden, and the controller shows it when the close-game
            // button is pressed.
            this.settingUIConfirmQuitGameView.gameObject.SetActive(false);
        }

		private void OnEnable()
        {
            this.MigrationView.Close();
            // If the value differs, the toggle raises onValueChanged, and the controller's
            // listener writes the same mode back to Screen.fullScreen.
            this.fullscreenToggle.isOn = Screen.fullScreen;
        }
        #endregion

        private void OnClosePressed()
        {
            this.gameObject.SetActive(false);
        }

        #region SETTERS
        public void SetPlayfabID(string playfabIDText)
        {
            playfabID.text = PLAYFAB_PRE_TEXT + playfabIDText;
        }

        public void SetTimestamp(string lastSaveTimestampText)
        {
            // The prefix ends in a newline, so the time appears on its own line.
            lastSaveTimestamp.text = TIMESTAMP_PRE_TEXT + lastSaveTimestampText;
        }

        public void SetSoundEffectButtonText(bool muted)
        {
            // The flag is the muted state, so true shows OFF.
            soundEffectButtonText.text = SOUND_EFFECT_BUTTON_PRE_TEXT + (muted ? BUTTON_OFF_TEXT : BUTTON_ON_TEXT);
        }

        public void SetMusicButtonText(bool muted)
        {
            musicButtonText.text = MUSIC_BUTTON_PRE_TEXT + (muted ? BUTTON_OFF_TEXT: BUTTON_ON_TEXT);
        }
        #endregion
    }
}
