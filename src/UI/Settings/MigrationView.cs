/*
 * Walks the player through an account migration: an ID entry step, a confirmation step, then an
 * error or success step. The Migrate button stays usable only once the typed ID has at least six
 * characters. Confirm raises MigrationConfirmed with the text, and the listener later calls
 * ShowError or ShowSuccess to end the flow. Every re-enable resets the layouts to the ID step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Settings
{
    public class MigrationView : MonoBehaviour {
        private const int MIN_INPUT_LENGTH = 6;
        public event Action<string> MigrationConfirmed;

        [SerializeField]
        private Button cancelIDButton;
        [SerializeField]
        private Button cancelConfirmationButton;
        [SerializeField]
        private Button closeErrorButton;
        [SerializeField]
        private Button migrateButton;
        [SerializeField]
        private Button confirmButton;
        [SerializeField]
        private RectTransform idLayout;
        [SerializeField]
        private RectTransform confirmationLayout;
        [SerializeField]
        private RectTransform errorLayout;
        [SerializeField]
        private RectTransform successLayout;
        [SerializeField]
        private InputField idInputField;
        [SerializeField]
        private RectTransform criticalError;

        /// <summary>
        /// Listeners are added once here, while OnEnable resets state each time the view is shown,
        /// since Close only deactivates the object.
        /// </summary>
        private void Awake()
        {
            cancelIDButton.onClick.AddListener(Close);
            cancelConfirmationButton.onClick.AddListener(Close);
            closeErrorButton.onClick.AddListener(Close);
            migrateButton.onClick.AddListener(onMigrateClicked);
            confirmButton.onClick.AddListener(onConfirmed);

            idInputField.onValueChanged.AddListener(onIDValueChanged);
        }

        private void OnEnable()
        {
            confirmationLayout.gameObject.SetActive(false);
            errorLayout.gameObject.SetActive(false);
            successLayout.gameObject.SetActive(false);
            idLayout.gameObject.SetActive(true);
            idInputField.text = null;
        }

        /// <summary>
        /// Sends the current field text, not a value captured when Migrate was clicked.
        /// </summary>
        private void onConfirmed()
        {
            if(MigrationConfirmed != null)
            {
                MigrationConfirmed(idInputField.text);
            }
        }

        private void onMigrateClicked()
        {
            confirmationLayout.gameObject.SetActive(true);
            idLayout.gameObject.SetActive(false);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A critical error shows the critical message and hides the close button, which leaves the
        /// error step with no close button of its own.
        /// </summary>
        public void ShowError(bool critical)
        {
            idLayout.gameObject.SetActive(false);
            confirmationLayout.gameObject.SetActive(false);
            errorLayout.gameObject.SetActive(true);
            criticalError.gameObject.SetActive(critical);
            closeErrorButton.gameObject.SetActive(!critical);
        }

        public void ShowSuccess()
        {
            idLayout.gameObject.SetActive(false);
            confirmationLayout.gameObject.SetActive(false);
            successLayout.gameObject.SetActive(true);
        }

        /// <summary>
        /// Six or more characters enable the button, and deleting back to five disables it again.
        /// </summary>
        private void onIDValueChanged(string input)
        {
            migrateButton.interactable = (input.Length >= MIN_INPUT_LENGTH);
        }
    }
}
