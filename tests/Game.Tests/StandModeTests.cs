/*
 * Tests stand mode opened from the title button with the shipped config. Each tap on an item's
 * Prev, Next or value page sets standmode_ parameters and jumps to a label, which the Is helper
 * checks together. Open stores a steamID, creates the scene, optionally enables debug mode and
 * taps the title button. It must be called before any other helper, since it is the only place s
 * is assigned.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Xunit;

// Stand mode opened by the title's button with the shipped config; then its branches.
public class StandModeTests : PlayerTest
{
    MainScene s;

    /// <summary>
    /// Every stand-mode parameter is stored under the standmode_ prefix.
    /// </summary>
    string P(string key) => s.Engine.Param.GetParameterString("standmode_" + key);

    /// <summary>
    /// Checks a parameter together with the label of the last jump, so each tap is checked for both
    /// its value and its reaction.
    /// </summary>
    void Is(string key, string value, string label)
    {
        Assert.Equal(value, P(key));
        Assert.Equal(label, s.Engine.LastJump);
    }

    /// <summary>
    /// With no child, the Button on the component itself is tapped. Otherwise the named child is
    /// found, and a missing child throws.
    /// </summary>
    static void Tap(Component c, string child = null) => (child == null ? c : c.transform.Find(child)).GetComponent<Button>().onClick.Invoke();

    // Taps the value page's entry at index for the item.
    void Choose(AdvStandModeTaggedDiffItem item, int index)
    {
        Tap(item, "Value");
        Tap(item.ValuePage.listView.content.GetChild(index));
        // Choosing an entry must also close the value page.
        Assert.False(item.ValuePage.gameObject.activeSelf);
    }

    StandModeDiffView Open(bool debug = false)
    {
        // With a non-empty steamID, the stand-mode button becomes interactable after one second.
        PlayerPrefs.SetString("steamID", "76561198000000000");
        s = MainScene.Create("http://127.0.0.1:1/");
        // isDebug is set before the frame loop runs, so the first open already uses the debug
        // labels and grids.
        s.StandMode.isDebug = debug;
        HostPlayer.Run(1);
        Assert.True(s.TitleView.standmodeButton.interactable);
        Tap(s.TitleView.standmodeButton);
        HostPlayer.Run(1);
        return s.StandModeView.diffView;
    }

    [Fact]
    public void OpensFromTheTitleWithTheFirstPoseBrowsesEveryItemAndGoesBack()
    {
        var d = Open();
        // The order of the items matches the joined strings below: pose, level, dress, action,
        // face, background, time.
        var items = new[] { d.pose, d.level, d.dress, d.action, d.face, d.bg, d.time };
        Is("chara_name", "迟菓A_1", "StandModeFg");
        Assert.Equal("0 制服 站立 普通", string.Join(" ", P("chara_level"), P("chara_dress"), P("chara_action"), P("chara_face")));
        Assert.Equal("A 迟菓A_1 制服 站立 普通 01 am", string.Join(" ", items.Select(i => i.curDiffValue)));
        // The pose shows its letter, and every other item shows its two-digit position starting at
        // 01.
        Assert.Equal("A 01 01 01 01 01 01", string.Join(" ", items.Select(i => i.text.text)));

        Tap(d.face, "Next");
        Is("chara_face", "微笑", "StandModeFace");
        Choose(d.action, 1);
        Is("chara_action", "挥手", "StandModeAction");
        Assert.Equal("02", d.action.text.text);
        Tap(d.dress, "Next");
        Is("chara_dress", "便服", "StandModeDress");
        Tap(d.level, "Next");
        Is("chara_name", "迟菓A_2", "StandModeLevel");
        // A pose change keeps level 2 but resets dress, action and face to the first entries of
        // pose B.
        Tap(d.pose, "Next");
        Is("chara_name", "迟菓B_2", "StandModeFg");
        Assert.Equal("制服 抱臂 普通", string.Join(" ", P("chara_dress"), P("chara_action"), P("chara_face")));
        Assert.Equal("B 02 01 01 01", string.Join(" ", items.Take(5).Select(i => i.text.text)));
        Assert.Equal(3, d.action.diffValues.Count);
        // Selecting the second name switches to that character at A_1.
        s.StandModeView.namesGroup.toggles[1].isOn = true;
        Is("chara_name", "夏葵A_1", "StandModeFg");

        // BackToExtra ends the scenario, hides stand mode and resets the background to bg01_am.
        Tap(s.StandModeView, "BackToExtra");
        Assert.True(s.Extra.gameObject.activeSelf && s.Engine.IsEndScenario);
        Assert.False(s.StandMode.gameObject.activeSelf);
        Assert.Equal("bg01_am", P("bg_name"));

        s.StandMode.Open();
        HostPlayer.Step();
        Is("chara_name", "迟菓A_1", "StandModeFg");
        // A background change records the old name in bg_prev_name, and bg02 offers only am and
        // pm.
        Tap(d.bg, "Next");
        Is("bg_name", "bg02_am", "StandModeBg");
        Assert.Equal("bg01_am", P("bg_prev_name"));
        Assert.Equal(new[] { "am", "pm" }, d.time.diffValues);
        Tap(d.time, "Next");
        Is("bg_name", "bg02_pm", "StandModeBg");
        Tap(d.time, "Prev");
        Is("bg_name", "bg02_am", "StandModeBg");
        Assert.Equal("am", P("chara_time"));
        Tap(d.bg, "Prev");
        Assert.Equal("bg02_am", P("bg_prev_name"));
        // Index 2 picks n, giving bg01_n. The third background offers only am.
        Choose(d.time, 2);
        Is("bg_name", "bg01_n", "StandModeBg");
        Assert.Equal("n", P("chara_time"));
        Choose(d.bg, 2);
        Assert.Equal(new[] { "am" }, d.time.diffValues);

        Assert.False(s.TitleView.gameObject.activeSelf);
        // BackToTitle also resets the background, so Next on time afterwards gives bg01_pm.
        Tap(s.StandModeView, "BackToTitle");
        Assert.True(s.TitleView.gameObject.activeSelf);
        Assert.False(s.StandMode.gameObject.activeSelf);
        Assert.Equal("bg01_am", P("bg_name"));
        s.StandMode.Open();
        Tap(d.time, "Next");
        Is("bg_name", "bg01_pm", "StandModeBg");
        Assert.Empty(HostPlayer.Exceptions);
    }

    [Fact]
    public void DebugGridsListThePoseAlsoAfterAPoseChangeATapJumpsAndTheInfoPanelShowsAndCopies()
    {
        Open(true);
        var v = s.StandModeView;
        HLUguiDebugButtonItem Entry(HLUguiGridPage grid, int i) => grid.grid.GetChild(i).GetComponent<HLUguiDebugButtonItem>();
        Assert.True(v.debugUI.activeSelf);
        // Debug mode jumps to DebugStandModeFg, and its grids list pose A's actions and faces.
        Assert.Equal("DebugStandModeFg", s.Engine.LastJump);
        string Texts(HLUguiGridPage grid) => string.Join(" ", Enumerable.Range(0, grid.grid.childCount).Select(i => Entry(grid, i).text.text));
        Assert.Equal("站立 挥手", Texts(v.actionGridPage));
        Assert.Equal("普通 微笑 生气", Texts(v.faceGridPage));

        Tap(Entry(v.faceGridPage, 2).button);
        Is("chara_face", "生气", "StandModeFace");
        Tap(Entry(v.actionGridPage, 1).button);
        Is("chara_action", "挥手", "StandModeAction");
        var info = v.infoItem;
        // Each info button copies the text beside it to the system clipboard.
        foreach (var (button, text, value) in new[] { (info.poseButton, info.poseText, "迟菓A_1"), (info.dressButton, info.dressText, "制服"),
            (info.faceButton, info.faceText, "生气"), (info.actionButton, info.actionText, "挥手") })
        {
            Assert.Equal(value, text.text);
            Tap(button);
            Assert.Equal(value, GUIUtility.systemCopyBuffer);
        }

        Tap(v.diffView.pose, "Next");
        Assert.Equal("DebugStandModeFg", s.Engine.LastJump);
        // A pose change refills both grids with pose B's entries, so a grid tap then picks from
        // the new list.
        Assert.Equal("抱臂 叉腰 思考 / 普通 害羞 惊讶 哭泣", Texts(v.actionGridPage) + " / " + Texts(v.faceGridPage));
        Tap(Entry(v.actionGridPage, 1).button);
        Is("chara_action", "叉腰", "StandModeAction");
    }

    [Fact]
    public void ItemsWrapBothWaysATimeWithoutVariantKeepsTheBgAndTheShownCharacterStays()
    {
        var d = Open();
        var jumps = s.Engine.JumpedLabels;
        Tap(d.face, "Prev");
        // Prev on the first face wraps to the last one.
        Is("chara_face", "生气", "StandModeFace");
        int count = jumps.Count;
        // Reselecting the shown character jumps nowhere and keeps the face.
        s.StandModeView.namesGroup.OnValueChanged.Invoke(0);
        Assert.Equal(count, jumps.Count);
        Assert.Equal("生气", P("chara_face"));
        Tap(d.face, "Next");
        Is("chara_face", "普通", "StandModeFace");

        Tap(d.bg, "Next");
        Tap(d.time, "Next");
        // bg02 has no n variant, so the background stays bg02_pm and the time stays pm. The call
        // still jumps once, making four jumps: face Next, background Next, time Next and this
        // call.
        s.StandMode.OnTaggedDiffItemValueChanged("time", "n");
        Is("bg_name", "bg02_pm", "StandModeBg");
        Assert.Equal("pm", P("chara_time"));
        Assert.Equal(count + 4, jumps.Count);
    }
}
