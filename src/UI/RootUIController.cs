/*
 * Coordinates registered UI controllers so that only one of them is open at a time, and
 * re-broadcasts their show and hide events by view type. The first HudUIController registered is
 * held apart and is only shown or hidden when another controller requests focus. All other
 * controllers go into a list whose events this class subscribes to.
 */
using DIFramework;
using UI.Hud;
using UI.Commands;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace UI
{
    public class RootUIController
    {
        public static readonly Color32 BASE_NUMBER_COLOUR = new Color32(255, 255, 255, 255);
        public static readonly Color32 GOLDEN_TEXT_COLOUR = new Color32(255, 216, 00, 255);

        public event Action<UIViewType> UIViewShown;
        public event Action<UIViewType> UIViewHidden;

        private HudUIController hudUIController;
        private List<IUIController> registeredControllers = new List<IUIController>();

        public void RegisterUIController(IUIController controller)
        {
            // A second HudUIController falls through to the list like any other controller.
            // Registering the same controller twice is ignored, so its events are subscribed only
            // once.
            if (hudUIController == null && controller is HudUIController)
            {
                this.hudUIController = controller as HudUIController;
            }
            else if (registeredControllers.IndexOf(controller) == -1)
            {
                this.registeredControllers.Add(controller);
                controller.RequestFocus += OnFocusRequested;
                controller.ViewShown += onViewShown;
                controller.ViewHidden += onViewHidden;
            }
        }

        private void onViewShown(IUIController uiController)
        {
            if(UIViewShown != null)
            {
                UIViewShown(uiController.UIViewType);
            }
        }

        private void onViewHidden(IUIController uiController)
        {
            if (UIViewHidden != null)
            {
                UIViewHidden(uiController.UIViewType);
            }
        }

        private void OnFocusRequested(IUIController controller, bool isHUDVisible)
        {
            if (hudUIController != null)
            {
                if (isHUDVisible)
                {
                    hudUIController.ShowView();
                }
                else
                {
                    hudUIController.HideView();
                }
            }

            // Every other visible controller is hidden before the requester is shown, so focus is
            // exclusive among the registered ones.
            for (int i = 0; i < registeredControllers.Count; ++i)
            {
                if (registeredControllers[i] != controller && registeredControllers[i].IsViewVisible)
                {
                    registeredControllers[i].HideView();
                }
            }

            // Skips calling ShowView again on a view that is already open.
            if (!controller.IsViewVisible)
            {
                controller.ShowView();
            }
        }
    }
}
