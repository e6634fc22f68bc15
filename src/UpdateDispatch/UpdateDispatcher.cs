/*
 * Raises Updated once per Unity frame while Active is true, for subscribers without their own
 * Update.
 */
using UnityEngine;
using System;

namespace UpdateDispatch
{
    public class UpdateDispatcher : MonoBehaviour
    {
        public bool Active = true;
        public event Action Updated;

        private void Update()
        {
            if (Active)
            {
                Updated?.Invoke();
            }
        }
    }
}
