using UnityEngine;

namespace UguiExtension.MultiLayoutView
{
    /// <summary>
    /// One layout (PC or mobile) of a screen.
    /// </summary>
    public class LayoutView : MonoBehaviour
    {
        public virtual void Open()
        {
            gameObject.SetActive(true);
        }
    }
}
