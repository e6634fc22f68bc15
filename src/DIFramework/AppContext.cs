/*
 * Holds the app-wide DependencyContainer on a singleton that Instance creates on first use and
 * that survives scene loads. DestroyContext tears it down, so the next access builds a fresh
 * context and container.
 */
using System;
using UnityEngine;

namespace DIFramework
{
    public class AppContext : MonoBehaviour
    {
        public DependencyContainer DependencyContainer { get; private set; }

        public static AppContext Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go               = new GameObject("AppContext");
                    _instance            = go.AddComponent<AppContext>();
                }
                return _instance;
            }
        }

        public static DependencyContainer Container
        {
            get
            {
                return Instance.DependencyContainer;
            }
        }

        public static bool HasInstance
        {
            get
            {
                return _instance != null;
            }
        }

        public static void DestroyContext()
        {
            if (!HasInstance)
                return;
            Destroy(_instance.gameObject);
            _instance = null;
        }

        private void Awake()
        {
            // AddComponent runs Awake before Instance stores the new component. The check
            // therefore passes for that component, and the container exists before Instance
            // returns. A second AppContext added later throws.
            if (_instance != null)
            {
                throw new Exception("There may only be 1 AppContext instance");
            }
            DependencyContainer = new DependencyContainer();
            DontDestroyOnLoad(this);
        }

        private static AppContext _instance;
    }

}
