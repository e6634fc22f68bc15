using UnityEngine;
using System.Collections.Generic;
using System;

namespace BackButtonManager
{
    /// <summary>
    /// Input key back button stack.
    /// Add and remove buttons from this stack as needed.
    /// </summary>
    public class InputKeyBackButtonStack : MonoBehaviour
    {
        public const string GAME_OBJECT_NAME = "AndroidBackButtonStack";

        List<InputKeyBackButton> backButtons = new List<InputKeyBackButton>();

        static InputKeyBackButtonStack _instance;
        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static InputKeyBackButtonStack Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject(GAME_OBJECT_NAME);
                    _instance = go.AddComponent<InputKeyBackButtonStack>();
                }

                return _instance;
            }
        }

        bool isBackPressed = false;

        /// <summary>
        /// Push the specified AndroidBackButton.
        /// </summary>
        /// <param name="androidBackButton">Android back button.</param>
        public void Push(InputKeyBackButton androidBackButton)
        {
            if (backButtons.Contains(androidBackButton))
            {
                throw new Exception("Can't add same AndroidBackButton multiple times.");
            }

            backButtons.Add(androidBackButton);
        }

        /// <summary>
        /// Remove the specified AndroidBackButton.
        /// </summary>
        /// <param name="androidBackButton">Android back button.</param>
        public void Remove(InputKeyBackButton androidBackButton)
        {
            backButtons.Remove(androidBackButton);
        }

        /// <summary>
        /// Pops the and invoke.
        /// </summary>
        void popAndInvoke()
        {
            if (backButtons.Count == 0)
            {
                return;
            }

            InputKeyBackButton androidBackButton = backButtons[backButtons.Count - 1];
            if (androidBackButton.Button.interactable)
            {
                androidBackButton.Button.onClick.Invoke();
            }
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        void Update()
        {
            // Check if back button is pressed
            if (!isBackPressed)
            {
                if (Input.GetAxisRaw("Back") > 0.5f)
                {
                    popAndInvoke();
                    isBackPressed = true;
                }
            }
            else
            {
                // Release    
                if (Input.GetAxisRaw("Back") < 0.1f)
                {
                    // Valid key release after press
                    isBackPressed = false;
                }
            }
        }
    }
}
