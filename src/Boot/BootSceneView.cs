using System.Collections;
using UnityEngine;
using DIFramework;
using AppSceneManagement;
using TMPro;
using Platforms;
using Boot.Commands;
using PlayFab.ClientModels;
using UI;
using System;
using GuildQuestAnalytics;

namespace Boot
{
    /// <summary>
    /// Boot scene view.
    /// </summary>
    public class BootSceneView : MonoBehaviour
    {  
        public GameServerENV ServerEnvironemnt;
        /// <summary>
        /// The forcePlatformDev flag.
        /// </summary>
        public bool ForcePlatformDev;

        [SerializeField]
        TextMeshProUGUI errorText;

        [SerializeField]
        Transform errorContainer;
    
        /// <summary>
        /// The PlatformDataVersion.
        /// </summary>
        public string PlatformDataVersion = "01";
        
        /// <summary>
        /// The PlayFabTitleVersion.
        /// </summary>
        public string PlayFabTitleVersion = "01";

        /// <summary>
        /// The name of the next scene.
        /// </summary>
        public string NextSceneName = "LoginCreate";

        /// <summary>
        /// The seconds before transition.
        /// </summary>
        [Range(0.0f, 5.0f)]
        public float TransitionDelaySec = 1.0f;

        /// <summary>
        /// Awake
        /// </summary>
        void Awake()
        {
            errorContainer.gameObject.SetActive(false);
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            StartCoroutine(transitionAfterDelay());
        }

        /// <summary>
        /// Transitions to the next scene after a delay.
        /// </summary>
        /// <returns>The after delay.</returns>
        IEnumerator transitionAfterDelay()
        {
            // Wait for delay //
            yield return new WaitForSeconds(TransitionDelaySec);

            // Setup GameServer Environment Details //
            GameServernENVDetails gameServerENVDetails = GameServerENVConstants.GAMER_SERVER_ENVIRONEMNT_MAP[ServerEnvironemnt];

            // Setup Game //
            try
            {
                new SetupGameContextCMD(gameServerENVDetails, ForcePlatformDev, PlatformDataVersion, PlayFabTitleVersion).Execute();
            }
            catch (Exception e)
            {
                onInitError(e);
                yield break;
            }

            // Load next-scene //
            if (!string.IsNullOrEmpty(NextSceneName))
            {
                AppSceneController appSceneController = AppContext.Instance.DependencyContainer.GetRegisteredInstance<AppSceneController>();
                appSceneController.TransitionToSceneAdditive(AppScene.GetAppSceneByName(NextSceneName));
            }
        }

        private void onInitError(Exception exception)
        {
            errorContainer.gameObject.SetActive(true);

            string message = null;

            message = "Couldn't initialize Steam API.\nPlease make sure Steam is running and online.\nIf all else fails please try restarting your computer.";
            
                
            errorText.text = message;
        }
    }
}
