/*
 * Text subclass whose Awake only runs the base Text setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace InvisButton
{
    public class InvisibleHitArea : Text
    {
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
