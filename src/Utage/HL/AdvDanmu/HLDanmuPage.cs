/*
 * Runs the comment overlay's page. It opens the edit, settings and history panels of a
 * DanmakuView, pausing the engine while they are up and resuming it on close. It also passes
 * sends, clears and replays to AdvDanmakuManager. The on/off state lives in the config reached
 * through View.Setting.
 */
using UnityEngine;
using UnityEngine.UI;
using Doozy.Runtime.UIManager;
using Doozy.Runtime.UIManager.Containers;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace Utage.HL.AdvDanmu
{
    public class HLDanmuPage : UguiView
    {
        public AdvEngine Engine;

        public AdvScenarioPlayer ScenarioPlayer;
        
        public AdvDanmakuManager Manager;

        private DanmakuView _view;

        public DanmakuView View
        {
            get
            {
                // Found lazily from the panel's current layout view. If that view is not a
                // DanmakuView the field stays null, and the lookup runs again on the next access.
                if (_view == null)
                {
                    _view = LayoutPanel.CurrentLayoutView() as DanmakuView;
                }

                return _view;
            }
        }

        public LayoutPanel LayoutPanel;
        public Button onButton;

        public Button offButton;

        private void Start()
        {
            // Opens the layout panel at start so that View has a current layout view to resolve.
            LayoutPanel.Open();
        }

        /// <summary>
        /// Keeps the two buttons in opposite states; TurnOff mirrors this.
        /// </summary>
        public void TurnOn()
        {
            onButton.gameObject.SetActive(true);
            offButton.gameObject.SetActive(false);
        }
        
        public void TurnOff()
        {
            onButton.gameObject.SetActive(false);
            offButton.gameObject.SetActive(true);
        }

        public void ShowEdit()
        {
            // The engine, message window and scenario player are all held still while the user
            // types. CloseEdit undoes each step and also turns mouse clicks back on.
            Engine.HLEngine.Pause();
            Engine.UiManager.HideMessageWindow();
            ScenarioPlayer.Pause();
            View.Edit.Open();
        }
        
        public void CloseEdit()
        {
            Engine.HLEngine.Resume();
            View.Edit.Close();
            Engine.UiManager.ShowMessageWindow();
            ScenarioPlayer.Resume();
            Engine.UiManager.ignoreMouseClick = false;
        }

        public void ShowSetting(bool isOn)
        {
            if (isOn)
            {
                Engine.HLEngine.Pause();
                View.Setting.Open();
            }
            else
            {
                Engine.HLEngine.Resume();
                View.Setting.Close();
            }
        }

        public void ShowHistory()
        {
            Engine.HLEngine.Pause();
            LayoutPanel.Open();
            View.Open();
            var list = Manager.GetCurrentHistoryDataList();
            // The in-play history uses the dark theme; ShowHistoryLightTheme lists a given label
            // and scenario in the light theme.
            View.History.Init(list, ThemeType.Dark);
            View.History.Open();
        }
        
        public void ShowHistoryLightTheme(string label, int scnId)
        {
            Engine.HLEngine.Pause();
            LayoutPanel.Open();
            View.Open();
            var list = Manager.GetHistoryDataList(label, scnId);
            View.History.Init(list, ThemeType.Light);
            View.History.Open();
        }

        /// <summary>
        /// Closes only the history panel; the layout panel opened by ShowHistory stays open.
        /// </summary>
        public void CloseHistory()
        {
            View.History.Close();
            Engine.HLEngine.Resume();
        }

        public void Send(DanmakuJsonData data)
        {
            Manager.SendUserDanmaku(data);
        }
        
        public void OnBackToTitle()
        {
            Manager.ClearAll();
        }

        public void SetDanmakuEnabled(bool enabled)
        {
            // Does nothing when the value is unchanged, so a repeated call neither clears nor
            // replays.
            if (enabled != View.Setting.config.DanmakuEnabled)
            {
                View.Setting.config.DanmakuEnabled = enabled;
                if (!enabled)
                {
                    Manager.ClearAll();
                }
                else
                {
                    // Both branches clear the comments; only enabling then calls Replay.
                    Manager.ClearAll();
                    Manager.Replay();
                }
            }
        }

        public bool DanmakuEnabled
        {
            get { return View.Setting.config.DanmakuEnabled; }
        }
    }
}
