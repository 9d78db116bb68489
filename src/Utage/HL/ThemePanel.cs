/*
 * Picks the dark or light view of a panel from Theme. On Open it activates the panel, shows that
 * view and hides the other one.
 */
using UnityEngine;

namespace Utage.HL
{
    public enum ThemeType
    {
        Dark,
        Light
    }

    public class ThemeView : MonoBehaviour
    {
    }

    /// <summary>
    /// Shows the dark or light variant of a panel.
    /// </summary>
    public class ThemePanel : MonoBehaviour
    {
        public ThemeType Theme;
        public ThemeView DarkView;
        public ThemeView LightView;

        public ThemeView ThemeView => Theme == ThemeType.Light ? LightView : DarkView;

        public void Open()
        {
            gameObject.SetActive(true);
            ThemeView view = ThemeView;
            // If both fields point at the same object, other equals view and is not hidden, so the
            // shared view stays active.
            ThemeView other = view == DarkView ? LightView : DarkView;
            if (other != null && other != view)
            {
                other.gameObject.SetActive(false);
            }
            if (view != null)
            {
                view.gameObject.SetActive(true);
            }
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
