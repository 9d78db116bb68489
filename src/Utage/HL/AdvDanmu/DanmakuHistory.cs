/*
 * History list of danmaku entries. Init stores the entries and the theme, OnOpen opens the panels
 * and fills a scroll list with one item per entry, and OnClose clears the list. View, ThemePanel
 * and NoData are looked up lazily from the current layout and cached. OnClose drops those caches,
 * so the next open resolves them against whichever layout is current at that time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Utage.HL.AdvDanmu
{
    public class DanmakuHistoryView : UguiExtension.MultiLayoutView.LayoutView
    {
        public ThemePanel ThemePanel;
    }

    public class DanmakuHistory : UguiView
    {
        public LayoutPanel LayoutPanel;
        private DanmakuHistoryView _view;
        private ThemePanel _themePanel;
        [HideInInspector] private ScrollListView listView;
        private GameObject _noData;

        public DanmakuHistoryView View
        {
            get
            {
                if (_view == null)
                {
                    _view = this.LayoutPanel.CurrentLayoutView() as DanmakuHistoryView;
                }

                return _view;
            }
        }

        public ThemePanel ThemePanel
        {
            get
            {
                if (_themePanel == null)
                {
                    _themePanel = View.ThemePanel;
                }
                return _themePanel;
            }
        }

        /// <summary>
        /// Not cached: resolved on each access from the theme view. The as cast yields null, and
        /// then a NullReferenceException, if the theme view is not a DanmakuHistoryTheme.
        /// </summary>
        public ScrollListView ListView => (ThemePanel.ThemeView as DanmakuHistoryTheme).ListView;

        public GameObject NoData
        {
            get
            {
                if (_noData == null)
                {
                    var theme = ThemePanel.ThemeView as DanmakuHistoryTheme;
                    _noData = theme.noData;
                }
                return _noData;
            }
        }

        private bool isInit = false;

        private List<DanmakuJsonData> dataList;
        /// <summary>
        /// Must be called before OnOpen. The list is kept by reference, so later changes to it show
        /// on the next open.
        /// </summary>
        public void Init(List<DanmakuJsonData> datas, ThemeType theme)
        {
            isInit = false;
            dataList = datas;
            ThemePanel.Theme = theme;
            isInit = true;
        }

        /// <summary>
        /// Does nothing until Init has run, so an open before Init builds no list.
        /// </summary>
        public virtual void OnOpen()
        {
            if (!isInit)
            {
                return;
            }
            
            LayoutPanel.Open();
            ThemePanel.Open();
            ListView.CreateItems(dataList.Count, CallbackCreateItem);
            // The empty-state object is shown only when the list has zero entries.
            NoData.SetActive(dataList.Count == 0);
        }

        /// <summary>
        /// Passed to CreateItems as the per-item callback; index is the item's position in
        /// dataList.
        /// </summary>
        private void CallbackCreateItem(GameObject go, int index)
        {
            var item = go.GetComponent<DanmakuUguiLogItem>();
            var data = dataList[index];
            item.Init(data, index, ThemePanel.Theme);
        }

        public virtual void OnClose()
        {
            ListView.ClearItems();
            ThemePanel.Close();
            _view = null;
            _themePanel = null;
            _noData = null;
        }
    }
}
