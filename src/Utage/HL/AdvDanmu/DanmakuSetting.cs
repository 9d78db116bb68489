/*
 * Syncs comment display preferences between AdvConfig and a settings panel. OnOpen loads the
 * stored values into the controls, and each control's change handler writes its new value back to
 * the config.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utage.HL.AdvDanmu
{
    public class DanmakuSetting : UguiView
    {
        public AdvDanmakuManager manager;
        public AdvConfig config;
        public Slider opacitySlider;
        public Slider moveDurationSlider;
        public UguiToggleGroupIndexed displayAreaGroup;
        public UguiToggleGroupIndexed fontSizeGroup;
        public Toggle colorFontToggle;
        private bool isInit;

        public void OnOpen()
        {
            // Cleared while the controls are filled, because setting a slider or toggle value can
            // fire its change handler. While it is false the handlers return early instead of
            // writing values back or notifying the manager.
            isInit = false;
            opacitySlider.value = config.DanmakuOpacity;
            moveDurationSlider.value = config.DanmakuMoveDuration;
            displayAreaGroup.CurrentIndex = (int) config.DanmakuDisplayArea;
            fontSizeGroup.CurrentIndex = (int) config.DanmakuFontSize;
            colorFontToggle.isOn = config.DanmakuShowColorFont;
            isInit = true;
        }

        public void OnDisplayAreaGroupValueChanged(int index)
        {
            if (!isInit)
            {
                return;
            }

            // The toggle index maps straight onto the enum's integer value, so the toggle order
            // must follow the enum's order; OnOpen uses the same cast in reverse.
            config.DanmakuDisplayArea = (DanmakuDisplayArea) index;
        }

        public void OnFontSizeGroupValueChanged(int index)
        {
            if (!isInit)
            {
                return;
            }
            
            config.DanmakuFontSize = (DanmakuFontSize) index;
        }
        public void OnOpacitySliderValueChanged(float value)
        {
            if (!isInit)
            {
                return;
            }
            
            config.DanmakuOpacity = value;
            // Only opacity is pushed to the manager at once; the other settings are only stored in
            // the config.
            manager.OnCanvasOpacityChanged(config.DanmakuOpacity);
        }
        
        public void OnSpeedSliderValueChanged(float value)
        {
            if (!isInit)
            {
                return;
            }
            
            config.DanmakuMoveDuration = value;
        }
        
        public void OnColorFontToggleValueChanged(bool isOn)
        {
            if (!isInit)
            {
                return;
            }

            config.DanmakuShowColorFont = isOn;
        }
    }
}
