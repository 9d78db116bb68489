// Stand-in for Utage's text and log pieces (TextData hooks, TextParser, TextMeshPro glue, backlog and selection UI bases): plain.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Utage
{
    public class TextParser
    {
        /// <summary>
        /// The text is ignored here, so a plain TextParser holds nothing. Utage's own parser reads
        /// the text and its tags into character data.
        /// </summary>
        public TextParser(string text)
        {
        }
    }

    public class TextMeshProTextParser : TextParser
    {
        /// <summary>The text without its &lt;...&gt; tags.</summary>
        public string NoneMetaString { get; }

        public TextMeshProTextParser(string text, bool isParseParamOnly) : base(text)
        {
            NoneMetaString = Regex.Replace(text ?? "", "<[^>]*>", "");
        }
    }

    public class TextData
    {
        public static Func<string, TextParser> CreateCustomTextParser;
        public static Func<string, string> MakeCustomLogText;

        readonly string originalText;

        public TextParser Parser { get; }

        public TextData(string text)
        {
            originalText = text;
            Parser = CreateCustomTextParser != null ? CreateCustomTextParser(text) : new TextParser(text);
        }

        /// <summary>The backlog's text: through the custom hook when one is set.</summary>
        public string MakeLogText()
        {
            return MakeCustomLogText != null ? MakeCustomLogText(originalText) : originalText;
        }
    }

    public class TextMeshProNovelText : MonoBehaviour
    {
        public TMP_Text TextMeshPro => GetComponent<TMP_Text>();

        public Color Color
        {
            get { return TextMeshPro.color; }
            set { TextMeshPro.color = value; }
        }

        public void SetText(string text)
        {
            TextMeshPro.text = text;
        }

        // The stand-in lays text out on demand, so there is nothing to refresh.
        public void ForceUpdate(bool ignoreActive)
        {
        }
    }

    public class AdvBacklog
    {
        public string Text { get; set; }
        public string MainCharacterNameText { get; set; }
        public int CountVoice { get; set; }
        public string MainVoiceFileName { get; set; }

        public AdvBacklog(string text, string mainCharacterNameText, int countVoice = 0, string mainVoiceFileName = null)
        {
            Text = text;
            MainCharacterNameText = mainCharacterNameText;
            CountVoice = countVoice;
            MainVoiceFileName = mainVoiceFileName;
        }
    }

    public class UguiNovelTextHitArea
    {
        /// <summary>The voice file this part of the text plays.</summary>
        public string Arg { get; }

        public UguiNovelTextHitArea(string arg)
        {
            Arg = arg;
        }
    }

    [Serializable]
    public class UguiNovelTextHitAreaEvent : UnityEvent<UguiNovelTextHitArea>
    {
    }

    public class UguiNovelTextEventTrigger : MonoBehaviour
    {
        public UguiNovelTextHitAreaEvent OnClick = new UguiNovelTextHitAreaEvent();
    }

    /// <summary>One backlog entry; played voices are recorded in PlayedVoices.</summary>
    public class AdvUguiBacklog : MonoBehaviour
    {
        public Graphic text;
        public GameObject soundIcon;
        public bool isMultiTextInPage;
        public List<string> PlayedVoices { get; } = new List<string>();

        protected AdvBacklog data;

        public Button Button => GetComponent<Button>();

        public virtual void Init(AdvBacklog data)
        {
            this.data = data;
        }

        protected virtual void OnClickHitArea(UguiNovelTextHitArea hitArea, Action<string> action)
        {
            action(hitArea.Arg);
        }

        protected virtual void OnClicked(string voiceFileName)
        {
            if (!string.IsNullOrEmpty(voiceFileName))
            {
                PlayedVoices.Add(voiceFileName);
            }
        }
    }

    public class AdvSelection
    {
        public string Text { get; }

        public AdvSelection(string text)
        {
            Text = text;
        }
    }

    public class AdvUguiSelection : MonoBehaviour
    {
        protected AdvSelection data;

        public virtual void Init(AdvSelection data, Action<AdvUguiSelection> ButtonClickedEvent)
        {
            this.data = data;
        }

        public virtual void OnInitSelected(Color color)
        {
        }
    }
}
