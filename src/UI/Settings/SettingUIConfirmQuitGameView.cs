/*
 * Exposes the quit dialog's two buttons for the settings controller to wire.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.Settings
{
    public class SettingUIConfirmQuitGameView : MonoBehaviour
    {
        public Button confirmButton;
        public Button rejectButton;
    }        
}
