using Utage.HL;

namespace Utage
{
    public enum TitleOpenType
    {
        Game
    }

    /// <summary>
    /// The title screen; opening it opens and shows the title view of the current layout.
    /// </summary>
    public class HLTitleScenario : UguiView
    {
        public TitleOpenType OpenType;
        public LayoutPanel LayoutPanel;

        public TitleView View => LayoutPanel.CurrentLayoutView() as TitleView;

        protected virtual void OnOpen()
        {
            LayoutPanel.Open();
            View.Open();
            View.Show();
        }
    }
}
