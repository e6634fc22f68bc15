/*
 * Relays every pointer event from its hit area to the first TouchToMoveCamera found at Awake, so
 * dragging over it still pans the camera. It raises Clicked on release only when no drag happened
 * between press and release.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TouchToMoveCam
{
    [RequireComponent(typeof(InvisButton.InvisibleHitArea))]
    public class TouchToMoveCameraButton : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public event Action Clicked;

        private bool active;
        private TouchToMoveCamera touchToMoveCamera;

        private void Awake()
        {
            // A TouchToMoveCamera must exist in the scene at Awake, since every handler calls it.
            touchToMoveCamera = FindObjectOfType<TouchToMoveCamera>();
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Any drag movement cancels the pending click.
            active = false;
            touchToMoveCamera.OnDrag(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            active = true;
            touchToMoveCamera.OnPointerDown(eventData);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            touchToMoveCamera.OnPointerEnter(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            touchToMoveCamera.OnPointerExit(eventData);
        }
        
        public void OnPointerUp(PointerEventData eventData)
        {
            touchToMoveCamera.OnPointerUp(eventData);
            if (active)
            {
                Clicked?.Invoke();
            }
        }

       
    }
}
