namespace Utage
{
    /// <summary>
    /// The extra menu (gallery, stand mode); TitleOpenType tells what it returns to.
    /// </summary>
    public class HLExtraPage : UguiView
    {
        public TitleOpenType TitleOpenType;
    }
}
