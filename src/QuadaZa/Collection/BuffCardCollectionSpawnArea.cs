/*
 * Detects a drag that leaves the area heading mostly rightward. The pointer-down position is
 * stored, and when the pointer exits during a drag, the normalized direction's x must exceed 0.7,
 * roughly within 45 degrees of straight right. Moving from (100,200) to (180,230) gives x of about
 * 0.94 and fires CardSpawned, while (110,300) gives about 0.10 and does not.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuadaZa.Collection
{
    public class BuffCardCollectionSpawnArea : MonoBehaviour, IPointerDownHandler, IPointerExitHandler
    {
        private const float NORMALIZED_SPAWN_THRESHOLD = 0.7f;

        public event Action CardSpawned;

        [HideInInspector]
        public bool IsDispatching = true;

        private Vector3 touchStart;

        public void OnPointerDown(PointerEventData eventData)
        {
            touchStart = eventData.position;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if(eventData.dragging)
            {
                Vector3 currentPosition = eventData.position;
                Vector3 touchStartToCurrent = currentPosition - touchStart;
                touchStartToCurrent.Normalize();

                bool spawnThreshold = touchStartToCurrent.x > NORMALIZED_SPAWN_THRESHOLD;
                if(spawnThreshold && CardSpawned != null && IsDispatching)
                {
                    CardSpawned();
                }
            }
        }
    }
}
