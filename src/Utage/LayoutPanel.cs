using UguiExtension.MultiLayoutView;
using UnityEngine;
using Utage.HL;

namespace Utage
{
    /// <summary>
    /// Holds a screen's PC and mobile layouts and shows the one for the current layout type;
    /// without a layout manager (or mobile view) the PC view is used.
    /// </summary>
    public class LayoutPanel : MonoBehaviour
    {
        public LayoutManager LayoutManager;
        public LayoutView PcView;
        public LayoutView MobileView;

        public LayoutView CurrentLayoutView()
        {
            bool mobile = LayoutManager != null && LayoutManager.LayoutType == LayoutType.Mobile;
            return mobile && MobileView != null ? MobileView : PcView;
        }

        public void Open()
        {
            gameObject.SetActive(true);
            LayoutView view = CurrentLayoutView();
            LayoutView other = view == PcView ? MobileView : PcView;
            if (other != null && other != view)
            {
                other.gameObject.SetActive(false);
            }
            if (view != null)
            {
                view.gameObject.SetActive(true);
            }
        }
    }
}
