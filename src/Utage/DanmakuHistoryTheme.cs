/*
 * A themed view that holds the comment-history list view and an object to show when there is no
 * data.
 */
using UnityEngine;
using ToolGood.Words;
using UnityEngine.UI;
using Utage;
using Utage.HL.AdvDanmu;
using Utage.HL;

namespace Utage {
    public class DanmakuHistoryTheme : ThemeView {
        public ScrollListView ListView;
        public GameObject noData;
    }
}
