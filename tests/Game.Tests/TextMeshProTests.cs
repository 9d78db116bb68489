/*
 * Checks the TextMeshPro backlog entry, the selection and the log-text hook. Entry builds a
 * backlog entry through Wired with TextMeshPro components on its log and name children, and
 * ClickText simulates a click on a voice link in the entry's text. Tests then call Init with
 * backlog data and read the name, the log text or the voices played.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using static TransitionTests;
using Xunit;

// TextMeshPro glue: backlog entries, choices, log text.
public class TextMeshProTests : PlayerTest
{
    /// <summary>
    /// The log child's new TextMeshProUGUI is also assigned as the base text, so clicks and text
    /// hit areas go through it. The root is activated only after wiring.
    /// </summary>
    static AdvUguiBacklogTMP Entry(bool multiText)
    {
        var e = Wired<AdvUguiBacklogTMP>();
        e.text = e.textMeshProLogText.gameObject.AddComponent<TextMeshProUGUI>();
        e.textMeshProCharacterName.gameObject.AddComponent<TextMeshProUGUI>();
        e.isMultiTextInPage = multiText;
        Activate(e);
        return e;
    }

    static void ClickText(AdvUguiBacklog e, string voice)
    {
        // Fires the text's click event with a hit area for the given voice, as a click on a voice
        // link would.
        e.text.GetComponent<UguiNovelTextEventTrigger>().OnClick.Invoke(new UguiNovelTextHitArea(voice));
    }

    [Fact]
    public void BacklogEntryShowsTheLogAndTheName()
    {
        var e = Entry(false);
        e.Init(new AdvBacklog("Good morning.", "Kana"));
        Assert.Equal(("Good morning.", "Kana"), (e.textMeshProLogText.TextMeshPro.text, e.textMeshProCharacterName.TextMeshPro.text));
    }

    [Fact]
    public void MultiTextEntryGrowsByItsTextsScaledHeightChange()
    {
        var e = Entry(true);
        var log = e.textMeshProLogText.TextMeshPro;
        log.rectTransform.sizeDelta = new Vector2(600, 36);
        log.transform.localScale = Vector3.one * 0.5f;
        e.transform.parent.localScale = Vector3.one * 2;
        var entry = (RectTransform)e.transform;
        entry.sizeDelta = new Vector2(600, 100);
        e.Init(new AdvBacklog("one\ntwo\nthree", "Kana", 1, "v1"));
        // The log grows from 36 to 108 for three lines. The entry grows by that 72 scaled by the
        // log's 0.5, so 100 becomes 136. The parent's scale of 2 does not enter.
        Assert.Equal((108f, 136f), (log.rectTransform.rect.height, entry.rect.height));
        ClickText(e, "v1");
        Assert.Equal(new[] { "v1" }, e.PlayedVoices);
    }

    [Fact]
    public void VoiceCountsChooseHowTheEntryPlays()
    {
        var none = Entry(false);
        none.Init(new AdvBacklog("a", "Kana"));
        // With no voice there is no sound icon and the button is not interactable.
        Assert.Equal((false, false), (none.soundIcon.activeSelf, none.Button.interactable));

        var one = Entry(false);
        one.Init(new AdvBacklog("b", "Kana", 1, "v1"));
        one.Button.onClick.Invoke();
        Assert.Equal((true, true), (one.soundIcon.activeSelf, one.Button.interactable));
        Assert.Equal(new[] { "v1" }, one.PlayedVoices);

        var several = Entry(false);
        // With a voice count of 2, the button click plays nothing, and only the voice clicked in
        // the text is played.
        several.Init(new AdvBacklog("c", "Kana", 2, "v1"));
        several.Button.onClick.Invoke();
        ClickText(several, "v2");
        Assert.Equal(new[] { "v2" }, several.PlayedVoices);
    }

    [Fact]
    public void SelectionShowsItsTextReportsItselfAndColours()
    {
        var s = Build.Add<AdvUguiSelectionTMP>("Choice");
        var button = s.gameObject.AddComponent<Button>();
        s.textMeshPro = Build.Add<TextMeshProUGUI>("Text", s.transform).gameObject.AddComponent<TextMeshProNovelText>();
        var chosen = new List<AdvUguiSelection>();
        // Init takes the callback that a button click later calls with the selection itself.
        s.Init(new AdvSelection("Go left"), chosen.Add);
        button.onClick.Invoke();
        Assert.Equal(("Go left", s), (s.textMeshPro.TextMeshPro.text, Assert.Single(chosen) as AdvUguiSelectionTMP));
        s.OnInitSelected(Color.red);
        Assert.Equal(Color.red, s.textMeshPro.TextMeshPro.color);
    }

    [Fact]
    public void LogTextLosesItsTagsWhileTheHookLives()
    {
        const string line = "<color=#f00>Hi</color> there";
        var go = Build.Object("Utage");
        // While a UtageForTextMeshPro component exists, TextData parses with TextMeshProTextParser
        // and log text drops rich-text tags. Once the component is destroyed, the line keeps its
        // tags.
        go.AddComponent<UtageForTextMeshPro>();
        Assert.Equal("Hi there", new TextData(line).MakeLogText());
        Assert.IsType<TextMeshProTextParser>(new TextData(line).Parser);
        UnityEngine.Object.Destroy(go);
        Assert.Equal(line, new TextData(line).MakeLogText());
    }
}
