/*
 * Moves a camera so that a world position ends up at a chosen normalized point on screen, at a
 * fixed camera height, and then tweens the camera there. Execute works out the destination by
 * briefly moving the real camera transform and using its projection functions, then puts the
 * camera back before it starts a DOTween move with InOutCubic easing. The current EventSystem is
 * disabled for the length of the move. The completion callback re-enables it and then calls the
 * supplied handler, so the EventSystem captured in Execute is the state shared between the two
 * methods.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System;

namespace World.Commands 
{
    public class FocusCameraOnZoneTransform
    {
        private Camera camera;
        private Vector3 zoneTargetPosition;
        private Vector2 screenSpaceOffsetNormalized;
        private float cameraHeight;
        private float durationSec;
        private Action onCompleteHandler;

        private Tweener camMovementTween;
        private EventSystem currentEventSystem;

        public FocusCameraOnZoneTransform(Camera camera, 
                                          Vector3 zoneTargetPosition, 
                                          Vector2 screenSpaceOffsetNormalized,
                                          float cameraHeight, 
                                          float durationSec, 
                                          Action onCompleteHandler)
        {
            this.camera = camera;
            this.zoneTargetPosition = zoneTargetPosition;
            this.screenSpaceOffsetNormalized = screenSpaceOffsetNormalized;
            this.cameraHeight = cameraHeight;
            this.durationSec = durationSec;
            this.onCompleteHandler = onCompleteHandler;
        }

        public void Execute()
        {
            // The steps below move the camera transform to do the projection maths. This saved
            // position is restored before tweening, so the visible move starts from where the
            // camera really was.
            Vector3 initialCameraPosition = camera.transform.position;
            
            //update the height of the camera.
            Vector3 currentCameraScreenCenter = initialCameraPosition;
            // The height is forced first so that the ground hit and the screen projections below
            // are computed at the final height.
            currentCameraScreenCenter.y = cameraHeight;
            camera.transform.position = currentCameraScreenCenter;

            //afterwards project a ray from the cam to get the exact screen center on the plane...
            Vector3 cameraScreenCenter = camera.transform.position;
            // This is the point on the ground directly under the camera.
            cameraScreenCenter.y = 0.0f;
            Vector3 cameraRayPlaneProjectedHit = new Vector3();
            // A plane with an up normal and zero distance is the ground plane at y = 0.
            Plane cameraRayPlane = new Plane(Vector3.up, 0.0f);
            Ray cameraDirectionRay = new Ray(camera.transform.position, camera.transform.forward);
            float projectedRayDistance = 0.0f;

            //now get the hit points on the projected plane...
            if (cameraRayPlane.Raycast(cameraDirectionRay, out projectedRayDistance)) 
            {
                cameraRayPlaneProjectedHit = cameraDirectionRay.GetPoint(projectedRayDistance);
            }
            else 
            {
                // The raycast fails when the forward ray is parallel to the ground or points away
                // from it. This throws before the EventSystem is touched.
                throw new Exception("Cam not facing map!?");
            }

            // Both points lie at y = 0, so this is the horizontal offset from under the camera to
            // where the view centre meets the ground. For example, a camera at (0,10,0) pitched
            // 45° down along +z hits (0,0,10), giving an offset of (0,0,10).
            Vector3 deltaOffset = cameraRayPlaneProjectedHit - cameraScreenCenter;
            Vector3 zoneTargetPositionWithCamHeight = zoneTargetPosition;
            zoneTargetPositionWithCamHeight.y = camera.transform.position.y;
            // Subtracting the offset places the camera so that its centre ray lands on the target.
            // Continuing the example, a target at (50,0,50) gives a camera position of (50,10,40).
            Vector3 projectedCameraMovePosition = zoneTargetPositionWithCamHeight - deltaOffset;
            // The camera is set to that pose so that WorldToScreenPoint below uses the centred
            // view.
            camera.transform.position = projectedCameraMovePosition;
            
            //now get the screen position normalized...
            Vector3 screenSpaceZoneTargetPosition = camera.WorldToScreenPoint(zoneTargetPosition);
            // An offset of (0.5,0.5) is the screen centre, and (0.5,0.3) on a 1080-pixel-tall
            // screen gives y = 324. The target's own depth is kept so that ScreenToWorldPoint
            // returns a point the same distance from the camera.
            Vector3 screenSpaceEndPosition = new Vector3(Screen.width * screenSpaceOffsetNormalized.x, 
                                                         Screen.height * screenSpaceOffsetNormalized.y, 
                                                         screenSpaceZoneTargetPosition.z);
            
            //we then move the cam to that object by screen space position...
            Vector3 camWorldTargetLocation = camera.ScreenToWorldPoint(screenSpaceEndPosition);
            // The world point currently under the wanted screen spot differs from the target by
            // this delta. Shifting the camera by the same amount brings the target under that
            // spot.
            Vector3 delta = zoneTargetPosition - camWorldTargetLocation;
            Vector3 cameraFinalTargetDestination = camera.transform.position + delta;

            //disable input on event system during camera move...
            currentEventSystem = EventSystem.current;
            // An EventSystem must exist here. Disabling it blocks UI input until
            // oncamMovementComplete runs.
            currentEventSystem.enabled = false;

            // The camera returns to its starting pose, so only the tween moves it visibly.
            camera.transform.position = initialCameraPosition;

            //now tween to the new location...
            camMovementTween = camera.transform.DOMove(cameraFinalTargetDestination, durationSec);
            camMovementTween.SetEase(Ease.InOutCubic);
            camMovementTween.OnComplete(oncamMovementComplete);
        }

        /// <summary>
        /// Re-enables the same EventSystem instance that Execute disabled, then calls the handler,
        /// which must not be null.
        /// </summary>
        private void oncamMovementComplete()
        {
            //place event system back to normal...
            currentEventSystem.enabled = true;
            onCompleteHandler(); 
        }
    }
}
