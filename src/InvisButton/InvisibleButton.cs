/*
 * Text subclass that forces a Button onto its object and adds no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace InvisButton
{
    [RequireComponent(typeof(Button))]
    public class InvisibleButton : Text
    {
        

        protected override void Awake()
        {
            base.Awake();
        }
    }
}
