/*
 * Clones itemPrefab count times under content and lets a callback fill each clone by its 0-based
 * index. It remembers the clones so that ClearItems can destroy them together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utage.HL
{
    /// <summary>
    /// A list of clones of itemPrefab under content.
    /// </summary>
    public class ScrollListView : MonoBehaviour
    {
        public GameObject itemPrefab;
        public Transform content;

        private readonly List<GameObject> items = new List<GameObject>();

        public void CreateItems(int count, Action<GameObject, int> callback)
        {
            // This adds to what is already shown. To replace the list, call ClearItems first, as
            // DiffValuePage does.
            for (int i = 0; i < count; i++)
            {
                GameObject item = Instantiate(itemPrefab, content);
                item.SetActive(true);
                items.Add(item);
                callback(item, i);
            }
        }

        public void ClearItems()
        {
            foreach (GameObject item in items)
            {
                Destroy(item);
            }
            items.Clear();
        }
    }
}
