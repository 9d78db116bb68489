using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Utage.HL
{
    /// <summary>
    /// A page listing a diff item's texts as buttons (each list item has a Button and a Text);
    /// a choice reports its index, clears the list and closes the page.
    /// </summary>
    public class DiffValuePage : MonoBehaviour
    {
        public ScrollListView listView;

        protected void Open(List<string> texts, Action<int> onChosen)
        {
            gameObject.SetActive(true);
            listView.ClearItems();
            listView.CreateItems(texts.Count, (item, index) =>
            {
                Text label = item.GetComponentInChildren<Text>();
                if (label != null)
                {
                    label.text = texts[index];
                }
                item.GetComponent<Button>().onClick.AddListener(() =>
                {
                    onChosen(index);
                    Close();
                });
            });
        }

        public void Close()
        {
            listView.ClearItems();
            gameObject.SetActive(false);
        }
    }

    public class StandModeDiffValuePage : DiffValuePage
    {
        public void Open(AdvStandModeTaggedDiffItem item)
        {
            Open(item.texts, item.OnDiffValueItemChanged);
        }
    }

    public class CgModeDiffValuePage : DiffValuePage
    {
        public void Open(CgModeTaggedDiffItem item)
        {
            Open(item.texts, item.OnDiffValueItemChanged);
        }
    }
}
