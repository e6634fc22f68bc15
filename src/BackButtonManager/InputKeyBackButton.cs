using UnityEngine;
using UnityEngine.UI;

namespace BackButtonManager
{
    /// <summary>
    /// Input key back button.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class InputKeyBackButton : MonoBehaviour
    {
        Button _button;
        /// <summary>
        /// Gets the button.
        /// </summary>
        /// <value>The button.</value>
        public Button Button
        {
            get
            {
                if (_button == null)
                {
                    _button = GetComponent<Button>();
                }

                return _button;
            }
        }

        GameObject _gameObjectRef;
        /// <summary>
        /// Gets the game object reference.
        /// </summary>
        /// <value>The game object reference.</value>
        public GameObject GameObjectRef
        {
            get
            {
                if (_gameObjectRef == null)
                {
                    _gameObjectRef = gameObject;
                }

                return _gameObjectRef;
            }
        }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            _button = GetComponent<Button>();
            _gameObjectRef = gameObject;
        }

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        void OnEnable()
        {
            InputKeyBackButtonStack.Instance.Push(this);
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        void OnDisable()
        {
            InputKeyBackButtonStack.Instance.Remove(this);
        }
    }
}
