/*
 * Input panel for writing an entry. Opening it resets the text and the palette, typing enables the
 * send button, and Send builds a DanmakuJsonData from the text and the selected palette index and
 * passes it to the page.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utage.HL.AdvDanmu
{
    public class DanmakuEdit : UguiView
    {
        public HLDanmuPage page;

        public LayoutManager LayoutManager;

        public Button sendButton;
        public InputField contentInput;
        public UguiToggleGroupIndexed colorPalleteGroup;
        public GameObject colorPalleteView;

        private string _txt;

        protected virtual void OnOpen()
        {
            colorPalleteView.SetActive(false);
            contentInput.text = "";
            sendButton.interactable = false;
            // Default palette selection; Send turns index 11 into color value 12.
            colorPalleteGroup.CurrentIndex = 11;
        }

        public void ChangeFontColor()
        {
            // Each call flips the palette between shown and hidden.
            colorPalleteView.SetActive(!colorPalleteView.activeSelf);
        }

        public void OnColorPalleteValueChanged(int index)
        {

        }

        public void Send()
        {
            // Only the space character is stripped, so text made solely of spaces is not sent.
            if (contentInput.text.Replace(" ", "").Equals(""))
            {
                return;
            }

            sendButton.interactable = false;
            var data = new DanmakuJsonData();
            // Palette indices are one lower than DanmakuColor values, e.g. index 0 gives 1.
            data.Color = (DanmakuColor)(colorPalleteGroup.CurrentIndex + 1);
            // Only Color and Content are set; every other field keeps its default when passed to
            // page.Send.
            data.Content = contentInput.text;
            
            page.Send(data);
            contentInput.text = "";
            
            // On the PC layout the editor closes after each send; on other layouts it stays open
            // for another entry.
            if (LayoutManager.LayoutType == LayoutType.Pc)
            {
                page.CloseEdit();
            }
        }
        
        public void OnInputTextEndEdit(string content)
        {
            
        }

        public void OnInputTextValueChanged(string value)
        {
            // Reads the field's text rather than the argument. Any character, spaces included,
            // enables sending, and Send does the blank check.
            if (contentInput.text.Length > 0)
            {
                sendButton.interactable = true;
                return;
            }

            sendButton.interactable = false;
        }
    }
}
