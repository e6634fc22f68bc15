/*
 * Shows a busy message and, if it stays open for eight seconds, reveals a cancel button. The delay
 * coroutine starts in OnEnable. Close stops it only while it is still pending, because the
 * coroutine clears its own reference when done.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Store
{
    public class StatusDialog : MonoBehaviour
    {
        private const float CANCEL_BUTTON_DELAY_SEC = 8f;
        [SerializeField]
        private TextMeshProUGUI messageText;
        public Button CancelButton;

        private IEnumerator cancelButtonEnumerator;

        public void ShowMessage(string message)
        {
            messageText.text = message;
            gameObject.SetActive(true);
            // The cancel button stays hidden until the delay coroutine turns it on.
            CancelButton.gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            cancelButtonEnumerator = showCancelAfterDelay();
            StartCoroutine(cancelButtonEnumerator);
        }

        private IEnumerator showCancelAfterDelay()
        {
            yield return new WaitForSeconds(CANCEL_BUTTON_DELAY_SEC);
            // Cleared on completion so Close does not try to stop a coroutine that has already
            // finished.
            cancelButtonEnumerator = null;
            CancelButton.gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);

            if (cancelButtonEnumerator != null)
            {
                StopCoroutine(cancelButtonEnumerator);
            }
        }
    }
}
