/*
 * Drives the settings screen: sound and music mute toggles, fullscreen and vsync, the last-save
 * time, account migration and quitting. The constructor wires every button of the view and reads
 * PlayerModel and SaveGameController from the container, so both must be registered first. While
 * the view is shown it listens for completed saves to refresh the timestamp, and it stops
 * listening when hidden. Showing and hiding raise ViewShown and ViewHidden, which a root
 * controller can relay.
 */
using Account.Commands;
using DIFramework;
using Player;
using System;
using UI.Commands;
using UnityEngine;
using UnityEngine.Events;

namespace UI.Settings
{
    public class SettingsUIController : IUIController
    {
        public event Action<IUIController, bool> RequestFocus;
        public event Action<IUIController> ViewShown;
        public event Action<IUIController> ViewHidden;

        /// <summary>
        /// PlayerPrefs key holding 1 for vsync on and 0 for off.
        /// </summary>
        public const string VSYNC_PROP = "vsync";

        public SettingsUIView SettingsUIView;

        private PlayerModel playerModel;
        private SaveGame.SaveGameController saveGameController;

        public SettingsUIController(SettingsUIView settingsUIView)
        {
            this.SettingsUIView = settingsUIView;
            this.SettingsUIView.MusicButton.onClick.AddListener(OnMuteMusicPressed);
            this.SettingsUIView.SoundEffectsButton.onClick.AddListener(OnMuteSoundEffectsPressed);

            playerModel = AppContext.Container.GetRegisteredInstance<PlayerModel>();
            saveGameController = AppContext.Container.GetRegisteredInstance<SaveGame.SaveGameController>();

            this.SettingsUIView.SetPlayfabID(this.playerModel.playFabID);
            this.SettingsUIView.SetSoundEffectButtonText(Sounds.SoundController.SoundEffectsMuted);
            this.SettingsUIView.SetMusicButtonText(Sounds.SoundController.MusicMuted);
      
            this.SettingsUIView.ShowMigrationButton.onClick.AddListener(onShowMigrationClicked);
            this.SettingsUIView.MigrationView.MigrationConfirmed +=  onMigrationConfirmed;
            this.SettingsUIView.fullscreenToggle.onValueChanged.AddListener(OnFullscreenToggle);
            setupVsync();
        
            this.SettingsUIView.closeGameButton.onClick.AddListener(OnCloseGameButtonPressed);
            this.SettingsUIView.settingUIConfirmQuitGameView.rejectButton.onClick.AddListener(OnRejectPressed);
            this.SettingsUIView.settingUIConfirmQuitGameView.confirmButton.onClick.AddListener(OnConfirmPressed);
            // The view's own close listener also deactivates the screen; this listener adds the
            // unsubscribe and the ViewHidden event.
            this.SettingsUIView.CloseViewButton.onClick.AddListener(HideView);
        }

        public bool IsViewVisible
        {
            get { return SettingsUIView.gameObject.activeSelf; }
        }

        public UIViewType UIViewType
        {
            get { return UIViewType.Settings; }
        }


        #region VSYNC
        private void setupVsync()
        {
            // With no stored key, the default of 1 makes vsync read as on. The toggle is set
            // before the listener is added, so this initial assignment does not run onVsyncToggle.
            bool vsync = PlayerPrefs.GetInt(VSYNC_PROP, 1) > 0;

            this.SettingsUIView.VsyncToggle.isOn = vsync;
            this.SettingsUIView.VsyncToggle.onValueChanged.AddListener(onVsyncToggle);
        }

        private void onVsyncToggle(bool enabled)
        {
            QualitySettings.vSyncCount = enabled ? 1 : 0;
			// Stores the applied count, so the next setupVsync reads it back as on or off.
			PlayerPrefs.SetInt(VSYNC_PROP, QualitySettings.vSyncCount);
            new ForceUpdateTouchToMoveCameraCMD().Execute();
        }
        #endregion

        #region UIVIEWLISTENERS
        private void OnMuteSoundEffectsPressed()
        {
            // The label is refreshed from the sound controller's state after the toggle, rather
            // than from the negated value.
            Sounds.SoundController.SetSoundEffectsMuted(!Sounds.SoundController.SoundEffectsMuted);
            this.SettingsUIView.SetSoundEffectButtonText(Sounds.SoundController.SoundEffectsMuted);
        }

        private void OnMuteMusicPressed()
        {
            Sounds.SoundController.SetMusicMuted(!Sounds.SoundController.MusicMuted);
            this.SettingsUIView.SetMusicButtonText(Sounds.SoundController.MusicMuted);
        }
        #endregion

        #region IUICONTROLLERMETHODS
        public void HideView()
        {
            SettingsUIView.gameObject.SetActive(false);
            // Paired with the subscription in ShowView, so saves made while the screen is closed
            // do not touch it.
            saveGameController.onSaveCompleted -= OnSaveCompleted;
            if (ViewHidden != null)
            {
                ViewHidden(this);
            }
        }

        public void ShowView()
        {
            saveGameController.onSaveCompleted += OnSaveCompleted;
            this.SettingsUIView.gameObject.SetActive(true);
            UpdateLastSaveTimestamp();
            if (ViewShown != null)
            {
                ViewShown(this);
            }
        }
        #endregion

        private void OnSaveCompleted()
        {
            UpdateLastSaveTimestamp();
        } 
        private void UpdateLastSaveTimestamp()
        {
            if (playerModel.LastSaveGameData != null)
            {
                // The timestamp is taken as seconds since the Unix epoch in UTC, so 86400 shows
                // 1970/01/02 - 00:00:00.
                System.DateTime datetime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                datetime = datetime.AddSeconds(playerModel.LastSaveGameData.Timestamp);
                this.SettingsUIView.SetTimestamp(datetime.ToString("yyyy/MM/dd - HH:mm:ss"));
            }
            else
            {
				// With no save data yet, the label shows only its prefix.
				this.SettingsUIView.SetTimestamp(string.Empty);
            }
        }

        private void onShowMigrationClicked()
        {
            SettingsUIView.MigrationView.gameObject.SetActive(true);
        }

        private void onMigrationConfirmed(string migrationCustomID)
        {
            // The outcome comes back through the two callbacks, which move the migration view to
            // its success or error step.
            new LinkAccountToPlatformCMD(migrationCustomID, onLinkSucceeded, onLinkAccountFailed).Execute();
        }

        private void onLinkSucceeded()
        {
            this.SettingsUIView.MigrationView.ShowSuccess();
            // After a successful link the settings close button is hidden, so the screen cannot be
            // closed through it.
            SettingsUIView.CloseViewButton.gameObject.SetActive(false);
        }

        private void onLinkAccountFailed(bool criticalError)
        {
            this.SettingsUIView.MigrationView.ShowError(criticalError);
            // Only a critical failure hides the close button; after a normal failure both it and
            // the error step's own close button stay usable.
            if (criticalError)
            {
                SettingsUIView.CloseViewButton.gameObject.SetActive(false);
            }
        }


        #region Close Game Functionality
        private void OnFullscreenToggle(bool fullscreen)
        {
            Screen.fullScreen = fullscreen;
            // Runs the same camera refresh command as the vsync toggle, after the screen mode
            // changes.
            new ForceUpdateTouchToMoveCameraCMD().Execute();
        }
        private void OnCloseGameButtonPressed()
        {
            this.SettingsUIView.settingUIConfirmQuitGameView.gameObject.SetActive(true);
        }
        private void OnRejectPressed()
        {
            this.SettingsUIView.settingUIConfirmQuitGameView.gameObject.SetActive(false);
        }
        private void OnConfirmPressed()
        {
            Application.Quit();
        }
        #endregion
    }
}
