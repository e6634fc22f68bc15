/*
 * Shows a warning message, optionally with a save button, by building the warning view from its
 * prefab under the app context object and registering a new warning controller.
 */
using UI.Error;

namespace UI.Commands
{
    using DIFramework;
    using UnityEngine;
    public class ShowWarningUIViewCMD
    {
        string message;
        bool showSaveButton;

        public ShowWarningUIViewCMD(string message, bool showSaveButton)
        {
	        this.message = message;
	        this.showSaveButton = showSaveButton;
        }

        public void Execute()
        {
            // The message is displayed only when no warning controller is registered yet; if one
            // exists, this call shows nothing and the new message is dropped.
            if (!AppContext.Container.HasRegisteredInstance<WarningUIController>())
            {
                WarningUIView warningUIViewPrefab=
                    Resources.Load<WarningUIView>("UIViewPrefabs/WarningUIView");
                WarningUIView warningUIView =
                    UnityEngine.Object.Instantiate<WarningUIView>(warningUIViewPrefab);
                warningUIView.transform.SetParent(AppContext.Instance.transform, false);
                var warningUIController = new WarningUIController(warningUIView);
                AppContext.Container.RegisterInstance(warningUIController);
                warningUIController.DisplayWarningMessage(message, showSaveButton);
            }
        }
    }
}
