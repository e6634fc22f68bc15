/*
 * Shows a warning message and, when a save controller was registered at construction, offers a
 * save button that stops auto-saving and then swaps itself for a done marker once the save
 * finishes. The controller is looked up only once, in the constructor, so a registration made
 * later is not seen. Without a controller the field stays null and DisplayWarningMessage always
 * hides the save button.
 */
using DIFramework;
using SaveGame;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Error
{
    public class WarningUIController
    {
        private WarningUIView warningUIView;
        private SaveGameController saveGameController;

        public WarningUIController(WarningUIView warningUIView)
        {
            this.warningUIView = warningUIView;

            if (AppContext.Container.HasRegisteredInstance<SaveGameController>())
            {
                this.saveGameController = AppContext.Container.GetRegisteredInstance<SaveGameController>();
            }

            // The click listener is attached once here, for the lifetime of this controller.
            this.warningUIView.saveGameButton.onClick.AddListener(this.OnSaveGameClicked);
        }

        public void DisplayWarningMessage(string message, bool showSaveButton)
        {
            this.warningUIView.warningMessage.text = message;
            if (saveGameController != null)
            {
                this.warningUIView.saveGameButton.gameObject.SetActive(showSaveButton);
                // Auto-saving is stopped on every warning shown while a controller exists, even
                // when showSaveButton is false.
                this.saveGameController.StopAutoSaving();
            }
            else
            {
                this.warningUIView.saveGameButton.gameObject.SetActive(false);
            }
        }

        public void OnSaveGameClicked()
        {
            // Subscribing before SaveGame means a completion raised during the call is still
            // handled. Disabling the button on the next line blocks a second click while the save
            // runs.
            saveGameController.onSaveCompleted += OnSaveCompleted;
            this.warningUIView.saveGameButton.interactable = false;
            this.warningUIView.SpinSaveGameButton();
            saveGameController.SaveGame();
        }

        private void OnSaveCompleted()
        {
            this.warningUIView.saveGameDone.gameObject.SetActive(true);
            this.warningUIView.saveGameButton.gameObject.SetActive(false);
        }
    }
}
