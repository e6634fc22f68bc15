/*
 * Pans a camera over the XZ plane while the pointer drags this UI object, and zooms by moving the
 * camera's Y with a two-finger pinch on mobile or the mouse wheel elsewhere. OnDrag turns each
 * pixel delta into world units scaled by screen size and camera height, and keeps the result in
 * lastDelta. If the release comes soon after the last drag, Update keeps applying a shrinking
 * lastDelta until it falls below a threshold. Positions are clamped to a rectangle and heights to
 * a range, and zoom input is read only while the pointer is over the object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Utils;

namespace TouchToMoveCam
{
    public class TouchToMoveCamera : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        private Vector2 ReferenceResolution = new Vector2(1920, 1080);
        [SerializeField]
        private float ReferenceCamHeight = 107f;
        [SerializeField]
        private float MouseScrollStep = 1f;
        [SerializeField]
        private float MaxCamHeight = 220f;
        [SerializeField]
        private float MinCamHeight = 50f;

        /// <summary>
        /// Factor applied to lastDelta once per Update while coasting; it is not scaled by frame
        /// time, so coasting lasts a fixed number of frames rather than a fixed time.
        /// </summary>
        [SerializeField, Range(0.99f, 0.01f)]
        private float DecelerationRate = 0.92f;
        [SerializeField]
        private Vector2 CameraMinPos = new Vector2(-250, -350f);
        [SerializeField]
        private Vector2 CameraMaxPos = new Vector2(250, 150f);

        public Camera Camera;

        private Transform cameraTransform;
        private float referenceCamHeightRecip;
        /// <summary>
        /// Serves twice: as the seconds after the last drag within which a release starts coasting,
        /// and as the per-axis speed below which coasting stops.
        /// </summary>
        private const float MIN_DECELERATION = 0.1f;
        private float decelerationTimeoutSec = MIN_DECELERATION;
        private Vector2 lastDelta;
        private float lastDeltaTimeSec;

        private const int TOUCH_SORT_ORDER = -1;
        private const float TRANSLATION_SPEED = 0.12f;
        private const float PLATFORM_SCROLL_RATIO = 0.2f;


        private bool touchSupported;

        private bool pointerEntered;
        private bool isDecelerating;
        private bool pinching;

        private void Awake()
        {
            touchSupported = TouchSupport.IsMobileTouchSupported();
            cameraTransform = Camera.transform;
            referenceCamHeightRecip = 1f / ReferenceCamHeight;
            // The lowest sorting order puts this canvas beneath canvases with higher order, so
            // their UI draws on top; Awake needs a Canvas among the parents and Camera assigned.
            GetComponentInParent<Canvas>().sortingOrder = TOUCH_SORT_ORDER;
        }

        private void clampMovement(ref float x, ref float z)
        {
            if (x < CameraMinPos.x)
            {
                x = CameraMinPos.x;
            }
            else if (x > CameraMaxPos.x)
            {
                x = CameraMaxPos.x;
            }

            if (z < CameraMinPos.y)
            {
                z = CameraMinPos.y;
            }
            else if (z > CameraMaxPos.y)
            {
                z = CameraMaxPos.y;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Two fingers down means zoom, so panning is skipped; pinching is refreshed only in
            // checkScroll.
            if(pinching)
            {
                return;
            }
            float heightRatio = cameraTransform.position.y * referenceCamHeightRecip;

            Vector2 referenceRatio = new Vector2(ReferenceResolution.x / Screen.width,
                ReferenceResolution.y / Screen.height);

            lastDelta.Set(eventData.delta.x * referenceRatio.x, eventData.delta.y * referenceRatio.y);
            // Negated so the world follows the finger. Example: camera at Y 214 with reference
            // height 107 gives heightRatio 2; on a 960x540 screen referenceRatio is (2, 2), so a
            // drag of (10, 0) pixels becomes (20, 0) and then (-4.8, 0) world units.
            lastDelta = lastDelta * -(heightRatio * TRANSLATION_SPEED);
            // Timestamp read by OnPointerUp to tell whether the finger was still moving at
            // release.
            lastDeltaTimeSec = Time.time;
            Vector3 pos = cameraTransform.position;
            var x = pos.x + lastDelta.x;
            var z = pos.z + lastDelta.y;
            clampMovement(ref x, ref z);
            pos.x = x;
            pos.z = z;
            cameraTransform.position = pos;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Touching again halts any coasting at once.
            isDecelerating = false;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            var deltaTime = Time.time - lastDeltaTimeSec;
            // A release 0.1 s or more after the last drag frame means the finger had stopped, so
            // there is no coasting; otherwise the lastDelta from that final drag frame carries on.
            if (deltaTime >= decelerationTimeoutSec)
            {
                return;
            }
            isDecelerating = true;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            pointerEntered = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            pointerEntered = false;
        }

        private void decelerate()
        {
            lastDelta *= DecelerationRate;
            // Both axes must fall below 0.1; with rate 0.92 a delta of (-4.8, 0) moves for 46
            // frames and stops on the 47th.
            if (Mathf.Abs(lastDelta.x) < MIN_DECELERATION && Mathf.Abs(lastDelta.y) < MIN_DECELERATION)
            {
                isDecelerating = false;
                return;
            }

            Vector3 pos = cameraTransform.position;
            var x = pos.x + lastDelta.x;
            var z = pos.z + lastDelta.y;
            // Coasting keeps the same bounds as dragging; at an edge the position is clamped while
            // the remaining delta decays.
            clampMovement(ref x, ref z);
            pos.x = x;
            pos.z = z;
            cameraTransform.position = pos;
            
        }

        private void checkScroll()
        {
            float scroll = 0f;
            float heightRatio = cameraTransform.position.y * referenceCamHeightRecip;
            if (touchSupported)
            {
                if(Input.touchCount == 2)
                {
                    pinching = true;
                    // Store both touches.
                    Touch touchZero = Input.GetTouch(0);
                    Touch touchOne = Input.GetTouch(1);

                    // Find the position in the previous frame of each touch.
                    Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                    Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                    // Find the magnitude of the vector (the distance) between the touches in each frame.
                    float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                    float currTouchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                    // Find the difference in the distances between each frame.
                    float deltaMagnitudeDiff = prevTouchDeltaMag - currTouchDeltaMag;
                    // Fingers moving apart make the difference negative and lower the camera to
                    // zoom in, while pinching together raises it; heightRatio makes the step
                    // proportional to the current height.
                    scroll = deltaMagnitudeDiff * heightRatio;
                }
                else
                {
                    // Any touch count other than two clears pinching, so drags pan again.
                    pinching = false;
                }
            }
            else
            {
                //not supported, but check anyway.
                //eg mouse scroll.
                if (Input.mouseScrollDelta.y != 0f)
                {
                    var multiplier = Application.platform == RuntimePlatform.WebGLPlayer ? 
                        PLATFORM_SCROLL_RATIO : 1f;
                    // The mouse wheel is read only when mobile touch is unsupported, and wheel up
                    // lowers the camera. Example: at Y 107 (heightRatio 1) with step 1, one notch
                    // moves -1, or -0.2 in WebGL.
                    scroll = -Input.mouseScrollDelta.y * MouseScrollStep * heightRatio * multiplier;
                }
                
            }

            if (scroll != 0f)
            {
                Vector3 pos = cameraTransform.position;
                var y = pos.y + scroll;
                // Clamping after the step means a large pinch stops exactly at MaxCamHeight or
                // MinCamHeight.
                if (y > MaxCamHeight)
                {
                    y = MaxCamHeight;
                }
                else if (y < MinCamHeight)
                {
                    y = MinCamHeight;
                }
                pos.y = y;
                cameraTransform.position = pos;
            }
        }

        private void Update()
        {
            // Coasting runs even after the pointer leaves the object, but zoom input counts only
            // while the pointer is over it.
            if (isDecelerating)
            {
                decelerate();
            }
            if (!pointerEntered)
            {
                return;
            }
            checkScroll();
        }
    }
}
