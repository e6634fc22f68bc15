/*
 * Startup item for the login scene. Awake sends the app to the Boot scene if the coroutine runner
 * was never registered, and Run starts the login chain.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using AppSceneManagement;
using DIFramework;
using CoRoutine;

namespace LoginCreate
{
    public class LoginCreateSceneStartup : MonoBehaviour, IAppSceneStartupItem
    {
        public void Awake()
        {
            DependencyContainer DI = AppContext.Instance.DependencyContainer;
            if (!DI.HasRegisteredInstance<CoRoutineRunner>())
            {
                SceneManager.LoadScene("Boot");
                return;
            }
        }

        public void Run()
        {
            new LoginCreate.Command.LoginAndLoadDependenciesCMD().Execute();
        }
    }
}
