using System;
using System.Collections.Generic;
using UnityEngine;

namespace Utage
{
    /// <summary>
    /// Shows count items maxItemPerPage at a time as clones of itemPrefab under grid.
    /// </summary>
    public class HLUguiGridPage : MonoBehaviour
    {
        public GameObject itemPrefab;
        public Transform grid;
        public int maxItemPerPage = 20;

        private int count;
        private Action<GameObject, int> callback;
        private readonly List<GameObject> items = new List<GameObject>();

        public void Init(int count, Action<GameObject, int> callback)
        {
            this.count = count;
            this.callback = callback;
        }

        /// <summary>
        /// Replaces the shown items with those of page (0-based).
        /// </summary>
        public void CreateItems(int page)
        {
            ClearItems();
            int end = Math.Min(count, (page + 1) * maxItemPerPage);
            for (int i = page * maxItemPerPage; i < end; i++)
            {
                GameObject item = Instantiate(itemPrefab, grid);
                item.SetActive(true);
                items.Add(item);
                callback?.Invoke(item, i);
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
