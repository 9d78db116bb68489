// Stand-in for the Utage engine core (AdvEngine, parameters, config, page, commands, player, UI and save managers): plain, no scenario runtime.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UtageExtensions;

namespace Utage
{
    public class AdvEngine : MonoBehaviour
    {
        AdvConfig config;
        AdvUiManager uiManager;

        public AdvParamManager Param { get; } = new AdvParamManager();
        public AdvPage Page { get; } = new AdvPage();
        public AdvSaveManager SaveManager { get; } = new AdvSaveManager();
        public AdvScenarioPlayer ScenarioPlayer { get; } = new AdvScenarioPlayer();

        // They live on the engine's object.
        public AdvConfig Config
        {
            get { return config != null ? config : config = gameObject.GetComponentCreateIfMissing<AdvConfig>(); }
        }

        public AdvUiManager UiManager
        {
            get { return uiManager != null ? uiManager : uiManager = gameObject.GetComponentCreateIfMissing<AdvUiManager>(); }
        }

        public Utage.HL.HLEngine HLEngine => GetComponent<Utage.HL.HLEngine>();

        public List<string> JumpedLabels { get; } = new List<string>();
        public string LastJump => JumpedLabels.Count > 0 ? JumpedLabels[JumpedLabels.Count - 1] : null;
        public bool IsEndScenario { get; private set; }

        public void JumpScenario(string label)
        {
            JumpedLabels.Add(label);
            IsEndScenario = false;
        }

        public void EndScenario()
        {
            IsEndScenario = true;
        }

        public void ResumeScenario()
        {
            ScenarioPlayer.Resume();
        }

        /// <summary>Host entry: runs one command of the current label (added to it when missing).</summary>
        public void RunCommand(AdvCommand command)
        {
            List<AdvCommand> list = Page.CurrentData.ScenarioLabelData.CommandList;
            if (!list.Contains(command))
            {
                list.Add(command);
            }
            if (command is AdvCommandText text && text.Danmaku != 0)
            {
                FindObjectOfType<AdvDanmakuManager>()?.ShowDanmaku(text.Danmaku, text);
            }
            else if (command is AdvCommandSendMessageByName message)
            {
                GameObject target = GameObject.Find(message.ObjectName);
                if (target == null)
                {
                    Debug.LogError("SendMessageByName: object not found: " + message.ObjectName);
                    return;
                }
                target.SendMessage(message.MethodName, message);
            }
        }
    }

    public class AdvParamManager
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void SetParameter<T>(string key, T value)
        {
            values[key] = value;
        }

        public void SetParameterInt(string key, int value)
        {
            values[key] = value;
        }

        public void SetParameterString(string key, string value)
        {
            values[key] = value;
        }

        /// <summary>The stored value as text; null when the key was never set.</summary>
        public string GetParameterString(string key)
        {
            object value;
            return values.TryGetValue(key, out value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }
    }

    public class AdvConfig : MonoBehaviour
    {
        public bool IsSkip;
        public bool NoSkip;
        public bool IsFullScreen;
        public bool DanmakuEnabled = true;
        public float DanmakuOpacity = 1f;
        public float DanmakuMoveDuration = 10f;
        public Utage.HL.AdvDanmu.DanmakuDisplayArea DanmakuDisplayArea;
        public Utage.HL.AdvDanmu.DanmakuFontSize DanmakuFontSize = Utage.HL.AdvDanmu.DanmakuFontSize.Medium;
        public bool DanmakuShowColorFont = true;
    }

    public class AdvPage
    {
        public AdvScenarioPageData CurrentData { get; } = new AdvScenarioPageData();
    }

    public class AdvScenarioPageData
    {
        public AdvScenarioLabelData ScenarioLabelData { get; set; } = new AdvScenarioLabelData("", new List<AdvCommand>());
    }

    public class AdvScenarioLabelData
    {
        public string ScenarioLabel { get; }
        public List<AdvCommand> CommandList { get; }

        public AdvScenarioLabelData(string scenarioLabel, List<AdvCommand> commandList)
        {
            ScenarioLabel = scenarioLabel;
            CommandList = commandList;
        }
    }

    public enum AdvColumnName
    {
        Arg1,
        Arg2,
        Arg3,
        Arg4,
        Arg5,
        Arg6
    }

    public class AdvCommand
    {
        public string Id { get; }

        protected AdvCommand(string id)
        {
            Id = id;
        }
    }

    public class AdvCommandText : AdvCommand
    {
        public int Danmaku { get; }

        public AdvCommandText(int danmaku) : base("Text")
        {
            Danmaku = danmaku;
        }
    }

    public class AdvCommandSendMessageByName : AdvCommand
    {
        readonly Dictionary<AdvColumnName, string> cells = new Dictionary<AdvColumnName, string>();

        public bool IsWait { get; set; }
        public string ObjectName => this[AdvColumnName.Arg1];
        public string MethodName => this[AdvColumnName.Arg2];

        public AdvCommandSendMessageByName(string objectName, string methodName) : base("SendMessageByName")
        {
            this[AdvColumnName.Arg1] = objectName;
            this[AdvColumnName.Arg2] = methodName;
        }

        public string this[AdvColumnName column]
        {
            get { string value; return cells.TryGetValue(column, out value) ? value : null; }
            set { cells[column] = value; }
        }

        /// <summary>The cell parsed as T (invariant culture), or defaultValue when the cell is empty.</summary>
        public T ParseCellOptional<T>(AdvColumnName column, T defaultValue)
        {
            string cell = this[column];
            if (string.IsNullOrEmpty(cell))
            {
                return defaultValue;
            }
            return (T)Convert.ChangeType(cell, typeof(T), CultureInfo.InvariantCulture);
        }
    }

    public class AdvScenarioPlayer
    {
        public bool IsPaused { get; private set; }

        public void Pause()
        {
            IsPaused = true;
        }

        public void Resume()
        {
            IsPaused = false;
        }
    }

    public class AdvUiManager : MonoBehaviour
    {
        public bool ignoreMouseClick;
        public bool IsInputTrigCustom { get; set; }
        public bool IsShowingMessageWindow { get; private set; } = true;

        public void HideMessageWindow()
        {
            IsShowingMessageWindow = false;
        }

        public void ShowMessageWindow()
        {
            IsShowingMessageWindow = true;
        }
    }

    public class AdvSaveManager
    {
        public bool HasSaveData;

        public bool ReadNewSaveData()
        {
            return HasSaveData;
        }
    }
}
