/*
 * Keeps a pool of guildian list rows sized to an array of guildian items, reusing rows and cloning
 * the template when more are needed. Surplus rows are hidden for later reuse. Rows can also be
 * found again by guildian type.
 */
using UnityEngine;
using System.Collections.Generic;
using Inventory.Guildians;

namespace UI.City
{
    public class GuildianUISelectionList : MonoBehaviour
    {
        [SerializeField] private GuildianUIListItem baseGuildianListItem;

        [HideInInspector]
        public List<GuildianUIListItem> guildianList = new List<GuildianUIListItem>();

        public void Awake()
        {
            guildianList.Add(baseGuildianListItem);
        }

        /// <summary>
        /// Example: 2 pooled rows and 4 items set up rows 0 and 1, then clone rows for items 2 and
        /// 3. Every item's type must be a key in guildianTypeToSprite, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public void SetupGuildianList(GuildianItemModel[] guildianItems, Dictionary<GuildianType, Sprite> guildianTypeToSprite)
        {
            int numItems = guildianItems.Length;
            int i = 0;

            for (; i < guildianList.Count; i++)
            {

                if (i >= numItems)
                {
                    guildianList[i].gameObject.SetActive(false);
                }
                else
                {
                    guildianList[i].SetupItemView(guildianItems[i], guildianTypeToSprite[guildianItems[i].GuildianType]);
                    guildianList[i].gameObject.SetActive(true);
                }
            }

            // i continues from the pool count, so clones are made only for items that no existing
            // row covers.
            for (; i < numItems; i++)
            {
                GuildianUIListItem newView = Instantiate(baseGuildianListItem);
                newView.transform.SetParent(baseGuildianListItem.transform.parent, false);
                newView.SetupItemView(guildianItems[i], guildianTypeToSprite[guildianItems[i].GuildianType]);
                guildianList.Add(newView);
            }
        }

        /// <summary>
        /// Returns the first row whose model has the given type, or null if none does. Hidden rows
        /// are searched too and may still hold a model from an earlier setup.
        /// </summary>
        public GuildianUIListItem GetGuildianUIViewByType(GuildianType guildianType)
        {
            for (int i = 0; i < guildianList.Count; i++)
            {
                if(guildianList[i].guildianItemModel.GuildianType == guildianType)
                {
                    return guildianList[i];
                }
            }

            return null;
        }
    }
}
