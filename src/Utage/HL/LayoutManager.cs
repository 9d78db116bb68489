using UnityEngine;

namespace Utage.HL
{
    public enum LayoutType
    {
        Pc,
        Mobile
    }

    /// <summary>
    /// Android and iPhone use the mobile layouts, every other platform the PC ones.
    /// </summary>
    public class LayoutManager : MonoBehaviour
    {
        public LayoutType LayoutType
        {
            get
            {
                RuntimePlatform platform = Application.platform;
                return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer
                    ? LayoutType.Mobile
                    : LayoutType.Pc;
            }
        }
    }
}
