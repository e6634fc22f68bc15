using System;
using UnityEngine;

namespace AppSceneManagement
{
    /// <summary>
    /// Root of an App Scene.  There must be only 1 instance of AppSceneRoot in the scene.  On Start() it runs every IAppSceneStartupItem
    /// found in its child game objects.
    /// </summary>
    public class AppSceneRoot : MonoBehaviour
    {
        /// <summary> True after Unity's Start() AND after all IAppSceneStartupItem instances have been run. </summary>
        public bool IsStarted = false;

        /// <summary> 
        /// Dispatched after Start() above.
        /// </summary>
        public event Action StartCompleted;
        
        /// <summary> Calls Run() on any instance of in child game objects that extend IAppSceneStartupItem.</summary>
        private void Start()
        {
            AppSceneRoot[] roots = FindObjectsOfType<AppSceneRoot>();

            if (roots.Length != 1)
                throw new Exception("Can only have 1 AppSceneRoot.");

            IAppSceneStartupItem[] startables = GetComponentsInChildren<IAppSceneStartupItem>();
         
            for (int i = 0; i < startables.Length; i++)
                startables[i].Run();

            IsStarted = true;

            if (StartCompleted != null) 
                StartCompleted();
        }
    }
}
