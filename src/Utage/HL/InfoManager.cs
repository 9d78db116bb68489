/*
 * Inspector-edited list of feedback entries, each a key with a title and two sprites;
 * PopupManager.ShowFeedback looks entries up by key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Utage.HL
{
    [CreateAssetMenu(menuName = "HL/InfoConfig", fileName = "InfoConfig")]
    public class InfoConfig : ScriptableObject
    {
        public List<InfoItem> items;

        /// <summary>
        /// Linear search that returns the first item with an equal key, or null when none matches,
        /// so a later item with a duplicate key is never returned.
        /// </summary>
        public InfoItem GetItem(string key)
        {
            foreach (var item in items)
            {
                if (item.key.Equals(key))
                {
                    return item;
                }
            }

            return null;
        }
    }

    [Serializable]
    public class InfoItem
    {
        public string key;
        public string title;
        public Sprite bottom;
        public Sprite icon;
    }
}
