/*
 * Nudges the touch camera through a short render sequence as a coroutine, because this command
 * class cannot run coroutines itself. All cameras are switched off for one frame and then restored
 * to their recorded states. The touch camera is then moved one unit along x and rendered, and on
 * the next frame it is moved back and rendered again.
 */
using CoRoutine;
using DIFramework;
using System.Collections;
using TouchToMoveCam;
using UnityEngine;

namespace UI.Commands
{
    public class ForceUpdateTouchToMoveCameraCMD
    {
        private CoRoutineRunner coRoutineRunner;

        public ForceUpdateTouchToMoveCameraCMD()
        {
            coRoutineRunner = AppContext.Container.GetRegisteredInstance<CoRoutineRunner>();
        }

        public void Execute()
        {
            coRoutineRunner.StartCoroutine(DelayBeforeExecute());
        }

        private IEnumerator DelayBeforeExecute()
        {
            // This runs synchronously inside StartCoroutine, so both lookups happen when Execute
            // is called.
            TouchToMoveCamera touchCamera = Object.FindObjectOfType<TouchToMoveCamera>();
            Camera[] cameras = Object.FindObjectsOfType<Camera>();
            // Recorded states let the restore loop bring back only the cameras that were on
            // before.
            bool[] previousCamStates = new bool[cameras.Length];

            //Temporarily turning off all cameras
            for (int i = 0; i < cameras.Length; i++)
            {
                previousCamStates[i] = cameras[i].enabled;
                cameras[i].enabled = false;
            }

            //Wait for end of frame before moving the camera
            yield return new WaitForEndOfFrame();

            //Reset the states of all the cameras
            for (int i = 0; i < cameras.Length; i++)
            {
                cameras[i].enabled = previousCamStates[i];
            }

            // newPosition is captured once, so any movement of the camera between the two steps is
            // overwritten. Example: x 10 becomes 11, then 10.
            Vector3 newPosition = touchCamera.Camera.transform.position;
            newPosition.x += 1;
            touchCamera.Camera.transform.position = newPosition;
            touchCamera.Camera.Render();

            yield return new WaitForEndOfFrame();

            newPosition.x -= 1;
            touchCamera.Camera.transform.position = newPosition;
            touchCamera.Camera.Render();
        }
    }
}
