/*
 * A layout view that exposes a grid page for a gallery screen to reference.
 */
using Utage;
using UguiExtension.MultiLayoutView;

public class CgGalleryView : LayoutView
{
    public HLUguiGridPage GridPage;
}
