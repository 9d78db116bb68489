/*
 * Debug-window button item: Init sets the button label and stored index, then hooks a click
 * listener that hands this item back to the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace Utage
{
    [AddComponentMenu("Utage/TemplateUI/HLUguiDebugButtonItem")]
    //调试窗口按钮
    public class HLUguiDebugButtonItem : MonoBehaviour
    {
        /// <summary>
        /// 按钮上的文字
        /// </summary>
        public Text text;
        protected int index;

        /// <summary>
        /// 按钮
        /// </summary>
        public Button button;

        public int Index { get { return index; } }

        /// <summary>
        /// 初始化位置为index 初始化时仅传入文字和点击事件
        /// </summary>
        public virtual void Init(string buttonText, Action<HLUguiDebugButtonItem> ButtonClickedEvent,int index)
        {
            this.text.text = buttonText;
            this.index = index;
            //给按钮添加点击事件
            button.onClick.AddListener(() => { 
                // Passing the item itself lets one shared callback tell which button was clicked,
                // for example through Index.
                ButtonClickedEvent(this);
            });
        }
    }
}
