using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

using Object = UnityEngine.Object;
using CoRoutine;

namespace AppSceneManagement
{
    /// <summary>
    /// Mono free manager class for scene loading / unloading App Scenes via Unity Scenes.  AppScene roots are found with FindObjectOfType<AppSceneRoot>()
    /// after additive scene load.
    /// </summary>
    public class AppSceneController
    {
        public AppScene PreviousScene { get { if (appSceneHistory.Count <= 1) { return null; } return appSceneHistory[appSceneHistory.Count - 2]; } }
        public AppSceneRoot CurrentAppSceneRoot { get; private set; }

        private AppScene transitionScene;
        private CoRoutineRunner coRoutineRunner;
        private List<AppScene> appSceneHistory = new List<AppScene>();

        /// <summary>ctor.</summary>
        /// <param name="firstScene">First scene to start at - this reference will always be in history.</param>
        /// <param name="transitionScene">Scene to use as 'transition' layover when going from scene to scene.  All vfx for that are on it.</param>
        public AppSceneController(AppScene firstScene, AppScene transitionScene, CoRoutineRunner coRoutineRunner)
        {
            appSceneHistory.Add(firstScene);
            this.transitionScene = transitionScene;
            this.coRoutineRunner = coRoutineRunner;
        }

        //For allowing additive scene controller to operate without changing any globally reference app scenes in current scene.
        public event Action<AdditiveAppSceneRoot> AdditiveSceneLoaded;

        /// <summary> Unload an additive app scene </summary>
        public void UnloadAdditiveScene(AppScene additiveScene)
        {
            SceneManager.UnloadScene(additiveScene.Name);
        }

        /// <summary>
        /// Loads a scene additively and locates its AdditiveAppSceneRoot with FindObjectOfType<AdditiveAppSceneRoot>.  AdditiveSceneLoaded event is provided to
        /// allow caller to cache additiveSceneRoot if needed.
        /// </summary>
        public void LoadSceneAdditiveAsync(string sceneName)
        {
            coRoutineRunner.StartCoroutine(loadSceneAdditiveAsync(sceneName));
        }

        public void LoadSceneAdditiveAsync(AppScene nextScene)
        {
            coRoutineRunner.StartCoroutine(loadSceneAdditiveAsync(nextScene.Name));
        }

        /// <summary> Wrapped into a coroutine so it can be run on a mono. </summary>
        private IEnumerator loadSceneAdditiveAsync(string nextScene)
        {
            //Load desired App Scene additively into persistant root.
            AsyncOperation loadAsync = SceneManager.LoadSceneAsync(nextScene, LoadSceneMode.Additive);
            yield return loadAsync;

            //Locate the added scene's root and hand it to listeners.
            AdditiveAppSceneRoot additiveAppSceneRoot = Object.FindObjectOfType<AdditiveAppSceneRoot>();

            if (additiveAppSceneRoot == null)
                throw new Exception("Additive Scene " + nextScene + " does not contain an AdditiveAppSceneRoot.");

            if (AdditiveSceneLoaded != null)
                AdditiveSceneLoaded(additiveAppSceneRoot);
        }

        /// <summary>
        /// Loads scene via Transition scene overlay, but doesn't unload permanent root.  Destorys CurrentAppSceneRoot, updates it to new root.
        /// </summary>
        public void TransitionToSceneAdditive(AppScene nextScene)
        {
            coRoutineRunner.StartCoroutine(transitionToSceneAdditiveAsync(nextScene));
        }
            
        /// <summary>
        /// Wrapped into a coroutine so it can be run on a mono.
        /// </summary>
        private IEnumerator transitionToSceneAdditiveAsync(AppScene nextScene)
        {
            //Destroy current scene root early.
            if (CurrentAppSceneRoot != null)
                Object.Destroy(CurrentAppSceneRoot.gameObject);

            //Load transition scene into persistent root.
            AsyncOperation transitionAsync = SceneManager.LoadSceneAsync(transitionScene.Name, LoadSceneMode.Additive);
            yield return transitionAsync;

            //Unload the last scene.
            SceneManager.UnloadScene(appSceneHistory[appSceneHistory.Count - 1].Name);

            //Load new scene into persistant root.
            AsyncOperation nextAsync = SceneManager.LoadSceneAsync(nextScene.Name, LoadSceneMode.Additive);
            yield return nextAsync;

            //Unload transition scene.
            SceneManager.UnloadScene(transitionScene.Name);

            //Locate the new scene's root.
            CurrentAppSceneRoot = Object.FindObjectOfType<AppSceneRoot>();

            if (CurrentAppSceneRoot == null)
                throw new Exception("Scene " + nextScene.Name + " does not contain an AppSceneRoot.");

            //Bookkeeping for nav.
            appSceneHistory.Add(nextScene);

            //Bookkeeping for garbage collection.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// Returns a copy of the App Scene history (includes initial scene as an fyi).
        /// </summary>
        /// <returns>The history.</returns>
		public AppScene[] GetHistory()
		{
			return appSceneHistory.ToArray ();
		}
    }
}
