/*
 * UI references for the login scene; the error text starts hidden and is shown when login fails.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace LoginCreate
{
    public class LoginCreateView : MonoBehaviour
    {
        public RectTransform LoginRequiredContainer;
        public Image ForegroundImage;
        public Button CancelDelayButton;
        public TextMeshProUGUI LoginErrorText;

        private void Awake()
        {
            LoginErrorText.gameObject.SetActive(false);
        }
    }
}
