/*
 * Keeps one persistent MonoBehaviour for running coroutines from code that has none. Instance
 * creates it on first use. Awake marks it to survive scene loads and throws if it finds more than
 * one runner.
 */
using System;
using UnityEngine;

namespace CoRoutine
{
    public class CoRoutineRunner : MonoBehaviour
    {
        public static CoRoutineRunner Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("CoRoutineRunner");
                    _instance = go.AddComponent<CoRoutineRunner>();
                }
                return _instance;
            }
        }

        private void Awake()
        {
            var instances = FindObjectsOfType<CoRoutineRunner>();
            if (instances != null && instances.Length > 1)
            {
                throw new Exception("Can only have 1 CoRoutineRunner.");
            }
            DontDestroyOnLoad(gameObject);
        }

        private static CoRoutineRunner _instance;

    }
}
