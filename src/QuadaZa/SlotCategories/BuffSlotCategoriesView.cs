/*
 * Gathers the child category toggles and re-raises each selection as CategorySelected. After every
 * selection it makes all toggles non-interactive for clickDelay seconds, so rapid clicks cannot
 * start another category change meanwhile.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace QuadaZa.SlotCategories
{
    /// <summary>
    /// View for toggle-type option selection, use-case is in LoadOutMenu.
    /// </summary>
    public class BuffSlotCategoriesView : MonoBehaviour
    {
        public event Action<SlotCategoryModel> CategorySelected;

        public BuffSlotCategoryView[] SlotCategoryViews
        {
            // Queries the children on every access; Awake subscribes only the toggles present at
            // that moment.
            get { return GetComponentsInChildren<BuffSlotCategoryView>(); }
        }

        void Awake()
        {
            BuffSlotCategoryView[] slotCategoryViews = SlotCategoryViews;
            for (int i = 0; i < slotCategoryViews.Length; ++i)
            {
                slotCategoryViews[i].Selected += onCategorySelected;
            }
        }

        private void onCategorySelected(SlotCategoryModel slotCategoryModel)
        {
            if (CategorySelected != null)
            {
                CategorySelected.Invoke(slotCategoryModel);
            }
            // The lockout starts after listeners have handled the selection, so the category page
            // is built before the toggles are disabled.
            StartCoroutine(enableAfterDelay());
        }
        float lastClickTime;
        float clickDelay = 0.5f;

        IEnumerator enableAfterDelay()
        {
            var slotCategoryViews = SlotCategoryViews;
            for (int i = 0; i < slotCategoryViews.Length; i++)
                slotCategoryViews[i].Toggle.interactable = false;
            // Toggles stay disabled for 0.5 seconds, then all current children are made
            // interactive again.
            yield return new WaitForSeconds(clickDelay);
            for (int i = 0; i < slotCategoryViews.Length; i++)
                slotCategoryViews[i].Toggle.interactable = true;
        }
    }
}
