/*
 * Tweens the touch camera back to the position stored on the city UI controller and blocks input
 * while it moves. The current EventSystem is disabled for the 0.3-second ease and re-enabled only
 * in the tween's completion callback.
 */
using DG.Tweening;
using UI.City;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Commands
{
    public class HideCityUICMD
    {
        private const float CAM_RETURN_TWEEN_TIME_SEC = 0.3f;

        private CityUIController cityUIController;
        private EventSystem currentEventSystem;
        private Tweener cameraReturnTween;
        

        public HideCityUICMD(CityUIController cityUIController)
        {
            this.cityUIController = cityUIController;
        }

        public void Execute()
        {
            // The EventSystem is kept in a field so the completion callback re-enables the same
            // instance even if EventSystem.current has changed.
            currentEventSystem = EventSystem.current;
            currentEventSystem.enabled = false;
            Camera transitionCamera = GameObject.FindObjectOfType<TouchToMoveCam.TouchToMoveCamera>().Camera;
            cameraReturnTween = transitionCamera.transform.DOMove(cityUIController.OriginalCameraPosition, CAM_RETURN_TWEEN_TIME_SEC);
            cameraReturnTween.SetEase(Ease.InOutCubic);
            // If the tween never completes, input stays disabled.
            cameraReturnTween.OnComplete(onCamReturnTweenCompleted);
        }

        private void onCamReturnTweenCompleted()
        {
            currentEventSystem.enabled = true;
        }
    }
}
