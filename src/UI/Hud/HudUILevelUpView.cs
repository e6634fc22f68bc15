/*
 * Level-up popup whose close button only deactivates its own GameObject, so the controller can
 * show it again by reactivating it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace UI.Hud
{
	public class HudUILevelUpView : MonoBehaviour
	{
        public TextMeshProUGUI newLevel;
        public Button closeButton;

        void Awake()
        {
            closeButton.onClick.AddListener(closeView);
        }

        void closeView()
        {
            gameObject.SetActive(false);
        }
	}
}
