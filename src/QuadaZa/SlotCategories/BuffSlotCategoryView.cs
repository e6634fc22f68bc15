using UnityEngine;
using UnityEngine.UI;
using System;

namespace QuadaZa.SlotCategories
{
    /// <summary>
    /// View to use within collections of BuffCardSlotCategory Toggles that have a SlotCategoryModel defining the actions resulting from 
    /// that specific toggle selection.
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class BuffSlotCategoryView : MonoBehaviour
    {
        public event Action<SlotCategoryModel> Selected;

        private Toggle toggle;

        public Toggle Toggle
        {
            get
            {
                if (toggle == null)
                {
                    toggle = GetComponent<Toggle>();
                }
                return toggle;
            }
        }

        public SlotCategoryModel SlotCategoryModel;

        void Awake()
        {
            Toggle.onValueChanged.AddListener(onToggled);
        }

        private void onToggled(bool isOn)
        {
            if (isOn && Selected != null)
            {
                Selected.Invoke(SlotCategoryModel);
            }
        }
    }
}
