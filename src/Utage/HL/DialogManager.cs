/*
 * Shows a yes/no popup, picking the PC or mobile prefab by layout, and pauses the engine while it
 * is open. Either button hides the popup, resumes the engine and then runs the caller's optional
 * action, so that action runs with the engine already running again.
 */
using UnityEngine;
using UnityEngine.Events;
using Doozy.Engine.UI;

namespace Utage.HL
{
    public class DialogManager : MonoBehaviour
    {
        [SerializeField]
        protected AdvEngine engine;

        public LayoutManager layoutManager;
        
        private UIPopup _popup;

        public AdvEngine Engine
        {
            get
            {
                if (engine == null)
                {
                    // Found once by a scene search when not set in the inspector, then kept.
                    engine = FindObjectOfType<AdvEngine>();
                }
                return engine;
            }
        }

        /// <summary>
        /// yesAction and noAction may be null; then the button only closes the dialog and resumes
        /// the engine.
        /// </summary>
        public void ShowYesNo(UIYesNoDialogData data, UnityAction yesAction = null, UnityAction noAction = null)
        {
            Engine.HLEngine.Pause();
            if (layoutManager.LayoutType == LayoutType.Pc)
            {
                _popup = UIPopup.GetPopup("YesNoDialog");
            }
            else
            {
                _popup = UIPopup.GetPopup("YesNoDialogMobile");
            }
            _popup.gameObject.GetComponent<UIYesNoDialog>().SetData(data, () =>
            {
                _popup.Hide(false);
                Engine.HLEngine.Resume();
                yesAction?.Invoke();

            }, () =>
            {
                _popup.Hide(false);
                Engine.HLEngine.Resume();
                noAction?.Invoke();
            });
            _popup.Show(false);
        }
    }
}
