/*
 * Holds the edit, settings and history panels of one layout view.
 */
using UguiExtension.MultiLayoutView;

namespace Utage.HL.AdvDanmu
{
    public class DanmakuView : LayoutView
    {
        public DanmakuEdit Edit;

        public DanmakuSetting Setting;

        public DanmakuHistory History;
    }
}
