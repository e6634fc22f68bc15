/*
 * Keeps a pool of guildhall views sized to a city's guildhall models, reusing existing views and
 * cloning the template when more are needed. Views beyond the model count are hidden, not
 * destroyed, so later calls can reuse them. Awake must run before SetupViews so the scene template
 * sits at pool index 0.
 */
using UnityEngine;
using System.Collections.Generic;

namespace UI.City
{
    public class GuildhallGroupUIView : MonoBehaviour
    {
        /// <summary>
        /// Template that is cloned for extra guildhalls; it is also the first pooled view.
        /// </summary>
        [SerializeField] private GuildhallUIView baseGuildhallView;

        [HideInInspector]
        public List<GuildhallUIView> guildhallPool = new List<GuildhallUIView>();

        public void Awake()
        {
            guildhallPool.Add(baseGuildhallView);
        }

        /// <summary>
        /// Positions are matched by index, so guildhallAnchoredPositions needs at least as many
        /// entries as there are guildhall models. Example: with a pool of 3 and 2 models, views 0
        /// and 1 are set up and view 2 is hidden; with 4 models, one clone is added.
        /// </summary>
        public void SetupViews(global::World.Zones.Cities.CityModel cityModel, Vector3[] guildhallAnchoredPositions)
        {
            int modelLength = cityModel.GuildhallModels.Length;
            int i = 0;

            for (; i < modelLength; i++)
            {
                if (i < guildhallPool.Count)
                {
                    guildhallPool[i].gameObject.SetActive(true);
                    guildhallPool[i].SetupView(cityModel.GuildhallModels[i], guildhallAnchoredPositions[i]);
                }
                else
                {
                    GuildhallUIView newView = Instantiate(baseGuildhallView);
                    // Passing false keeps the clone's local layout values instead of preserving
                    // its world position under the new parent.
                    newView.transform.SetParent(baseGuildhallView.transform.parent, false);
                    newView.SetupView(cityModel.GuildhallModels[i], guildhallAnchoredPositions[i]);
                    guildhallPool.Add(newView);
                }
            }

            // i carries over from the first loop, so only the views past the model count are
            // hidden.
            for (; i < guildhallPool.Count; i++)
            {
                guildhallPool[i].gameObject.SetActive(false);
            }

            // Every pooled view starts with its select button disabled, hidden ones included,
            // until a caller enables them.
            SetInteractableGuildhalls(false);
        }

        public void SetInteractableGuildhalls(bool interactable)
        {
            for (int i = 0; i < guildhallPool.Count; i++)
            {
                guildhallPool[i].SetButtonInteractable(interactable);
            }
        }
    }
}
