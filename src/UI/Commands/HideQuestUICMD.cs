/*
 * Returns the touch camera to the quest UI controller's stored position over a 0.3-second
 * InOutCubic tween. User input goes through the current EventSystem, which stays off from the
 * start of the tween until it finishes.
 */
using UnityEngine;
using UI.Quests;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace UI.Commands
{
	public class HideQuestUICMD
    {
        private const float CAM_RETURN_TWEEN_TIME_SEC = 0.3f;

        private QuestUIController questUIController;
        private EventSystem currentEventSystem;
        private Tweener cameraReturnTween;

        public HideQuestUICMD(QuestUIController questUIController)
        {
            this.questUIController = questUIController;
        }

        public void Execute()
        {           
            // The instance is cached so that the exact EventSystem switched off here is the one
            // turned back on.
            currentEventSystem = EventSystem.current;
            currentEventSystem.enabled = false;
            Camera transitionCamera = GameObject.FindObjectOfType<TouchToMoveCam.TouchToMoveCamera>().Camera;
            cameraReturnTween = transitionCamera.transform.DOMove(questUIController.OriginalCameraPosition, CAM_RETURN_TWEEN_TIME_SEC);
            cameraReturnTween.SetEase(Ease.InOutCubic);
            // Only this completion callback turns input back on.
            cameraReturnTween.OnComplete(onCamReturnTweenCompleted);
        }

        private void onCamReturnTweenCompleted()
        {
            currentEventSystem.enabled = true;
        }
    }
}
