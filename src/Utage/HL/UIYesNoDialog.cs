/*
 * Fills a yes/no dialog from a UIYesNoDialogData and binds its two buttons to actions the caller
 * supplies. The same dialog can be filled again, because each button's earlier listeners are
 * dropped first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Utage.HL
{
    public class UIYesNoDialogData
    {
        public string Title;
        public string Message;
        public string YesText;
        public string NoText;
    }

    /// <summary>
    /// Content of a yes/no popup: its labels and the actions of its two buttons.
    /// </summary>
    public class UIYesNoDialog : MonoBehaviour
    {
        public Text titleText;
        public Text messageText;
        public Text yesText;
        public Text noText;
        public Button yesButton;
        public Button noButton;

        public void SetData(UIYesNoDialogData data, UnityAction yes, UnityAction no)
        {
            SetText(titleText, data.Title);
            SetText(messageText, data.Message);
            SetText(yesText, data.YesText);
            SetText(noText, data.NoText);
            SetAction(yesButton, yes);
            SetAction(noButton, no);
        }

        /// <summary>
        /// Labels are optional: an unassigned Text is skipped.
        /// </summary>
        private static void SetText(Text label, string value)
        {
            if (label != null)
            {
                label.text = value;
            }
        }

        /// <summary>
        /// Unlike SetText, this has no null check, so both buttons must be assigned. A null action
        /// leaves the button with no listener, so a click does nothing.
        /// </summary>
        private static void SetAction(Button button, UnityAction action)
        {
            // RemoveAllListeners drops only listeners added from code, not ones set in the
            // Inspector.
            button.onClick.RemoveAllListeners();
            if (action != null)
            {
                button.onClick.AddListener(action);
            }
        }
    }

    public static class Playmode_Login
    {
        public const string CONTINUE = "继续";
        public const string CANCEL = "取消";
        public const string CONFIRM = "确认";
    }
}
