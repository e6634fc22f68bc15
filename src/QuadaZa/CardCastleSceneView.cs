/*
 * Exposes the close button's click as a plain CloseClicked event. OnDestroy removes the button's
 * listeners and clears subscribers, so no references are held once the view is destroyed.
 */
using System;
using UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace QuadaZa
{
    public class CardCastleSceneView : MonoBehaviour
    {
        public event Action CloseClicked;

        public Canvas CollectionAndEquippedCanvas;

        [SerializeField]
        private Button CloseButton;

        private void Awake()
        {
            CloseButton.onClick.AddListener(onCloseClicked);
        }

        private void OnDestroy()
        {
            CloseButton.onClick.RemoveAllListeners();
            CloseClicked = null;
        }

        private void onCloseClicked()
        {
            CloseClicked?.Invoke();
        }
    }
}
