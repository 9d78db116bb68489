/*
 * Tests comment playback in the main scene against a StandInServer started per test. Add registers
 * comments on the server, and Play runs one of seven text commands and waits until its scenario id
 * reaches the PlayList. The tests then read the spawned AdvDanmuItem children, the server's
 * recorded requests and the local database. Scenes that have already been requested must play from
 * the cache, so several tests count the server requests. Further tests cover sending, the history
 * page, the settings page, failed answers and the file manager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Doozy.Engine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Utage.HL.AdvDanmu;
using Xunit;

// Comments played, sent, listed and set in the main scene against the stand-in server.
public class DanmakuTests : PlayerTest
{
    /// <summary>
    /// A fixed Unix time in seconds, used as every added comment's Time; the history test formats
    /// it back to local time.
    /// </summary>
    const int T = 1700000000;
    /// <summary>
    /// The server starts on port 0, and its BaseUrl is what the scene is given, so requests go to
    /// the address it reports.
    /// </summary>
    readonly StandInServer server = new StandInServer().Start(0);
    readonly MainScene main;
    /// <summary>
    /// The commands have ids 1 to 7, so index i is scenario id i + 1, which is what Play waits for.
    /// </summary>
    readonly List<AdvCommand> commands = Enumerable.Range(1, 7).Select(i => (AdvCommand)new AdvCommandText(i)).ToList();

    public DanmakuTests()
    {
        main = MainScene.Create(server.BaseUrl);
        // Placing the commands under the label "Scene1" makes the comment requests and database
        // lookups use that label.
        main.Engine.Page.CurrentData.ScenarioLabelData = new AdvScenarioLabelData("Scene1", commands);
        HostPlayer.Step();
    }

    public override void Dispose()
    {
        server.Stop();
        base.Dispose();
    }

    /// <summary>
    /// Lists every child of the danmaku transform, inactive ones included, and yields null for a
    /// child that lacks AdvDanmuItem.
    /// </summary>
    List<AdvDanmuItem> Items => main.Danmaku.transform.Cast<Transform>().Select(t => t.GetComponent<AdvDanmuItem>()).ToList();

    void Add(int scn, string txt, DanmakuColor col = DanmakuColor.White)
    {
        // The name "n" and the time T are what the history test reads back from its rows.
        server.AddComment("Scene1", new DanmakuJsonData { ScenarioId = scn, Content = txt, Color = col, SteamName = "n", Time = T });
    }

    void Play(int i)
    {
        main.Engine.RunCommand(commands[i]);
        // Running command i asks for comments on scenario i + 1. The wait ends once that id
        // reaches the PlayList, with 60 as the limit.
        Assert.True(HostPlayer.RunUntil(() => main.Danmaku.PlayList.Contains(i + 1), 60));
    }

    [Fact]
    public void PlaysTheSceneFromOneSignedRequestInChainedRowsAndCachesIt()
    {
        for (int i = 1; i <= 7; i++)
        {
            // The cast gives each comment a different color value, from 1 to 7.
            Add(1, "c" + i, (DanmakuColor)i);
        }
        Play(0);
        // One request serves the whole scene. Its "sig" is the MD5 signature of the compact "data"
        // JSON with the key string. It asks for the five scenarios 1 to 5, starting at the one
        // played.
        var body = JObject.Parse(server.Requests.Single().Body);
        Assert.Equal(StringEncryption.Md5Signature(body["data"].ToString(Formatting.None), "YOUR_SIGNATURE_KEY"), (string)body["sig"]);
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, body["data"]["scns"].Select(s => (int)s["s"]));
        var items = Items;
        // Seven items fill rows 0 to 4 and then wrap to rows 0 and 1. The two extra items wait
        // behind the first ones in those rows.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 0, 1 }, items.Select(i => i.lineNo));
        Assert.Equal(new[] { false, false, false, false, false, true, true }, items.Select(i => i.IsWaiting));
        // Color 1, which the file-manager test shows to be DanmakuColor.Red, is rendered as
        // #ff3a3b.
        ColorUtility.TryParseHtmlString("#ff3a3b", out var red);
        Assert.Equal(red, items[0].DanmakuText.color);
        // The answer is stored in danmaku.db under the per-test persistent data folder, which
        // later plays read instead of the server.
        Assert.Equal(7, main.Danmaku.database.QueryDataList("Scene1", 1).Count);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "danmaku.db")));
        float start = Time.time;
        // The first item takes about ten seconds to cross and ends at x -1920 before it is
        // deactivated.
        Assert.True(HostPlayer.RunUntil(() => !items[0].gameObject.activeSelf, 11));
        Assert.InRange(Time.time - start, 9.9f, 10.1f);
        Assert.Equal(-1920, items[0].transform.localPosition.x, 1);
        Assert.Empty(HostPlayer.Exceptions);
    }

    [Fact]
    public void ReplayedAndReaskedScenesPlayEachCommentOnceWithoutRequestAndSkipOrOffPlaysNothing()
    {
        Add(1, "one");
        Add(6, "six");
        Play(0);
        Play(5); // beyond the first request: asks 6..7
        main.Engine.RunCommand(commands[1]); // scene 2 has none: asks 2..6, "six" again
        // Waits until all three requests are recorded and every item has finished moving.
        Assert.True(HostPlayer.RunUntil(() => server.Requests.Count == 3 && Items.All(i => !i.gameObject.activeSelf), 30));
        // "six" comes back in two answers but is stored only once for scenario 6.
        Assert.Single(main.Danmaku.database.QueryDataList("Scene1", 6));
        // Replaying scenarios 6 and 1 shows only their own comments, read from the cache; the
        // final count of three confirms that no request was made.
        main.Engine.RunCommand(commands[5]);
        Assert.Equal(new[] { "six" }, Items.Where(i => i.gameObject.activeSelf).Select(i => i.Content));
        main.Engine.RunCommand(commands[0]);
        Assert.Equal(new[] { "one" }, Items.Where(i => i.gameObject.activeSelf).Select(i => i.Content));
        // Running eleven seconds lets the replayed items finish, so any item seen later would come
        // from the next command.
        HostPlayer.Run(11);
        // Skip mode, and then disabled comments, must each spawn no item at all.
        main.Engine.Config.IsSkip = true;
        main.Engine.RunCommand(commands[5]);
        Assert.Empty(Items);
        main.Engine.Config.IsSkip = false;
        main.Engine.Config.DanmakuEnabled = false;
        main.Engine.RunCommand(commands[5]);
        Assert.Empty(Items);
        Assert.Equal(3, server.Requests.Count);
    }

    [Fact]
    public void SendShowsTheCommentAtOnceAtTheHeadOfRowZeroAndPostsItButNotBlankOrFilteredText()
    {
        var page = main.DanmuPage;
        var edit = page.View.Edit;
        for (int i = 1; i <= 12; i++)
        {
            Add(1, "c" + i);
        }
        Play(0);
        int count = Items.Count;
        page.ShowEdit();
        // The send button stays disabled for empty input and enables for whitespace. Sending
        // whitespace keeps the edit panel open, so blank text is not posted.
        Assert.False(edit.sendButton.interactable);
        edit.contentInput.text = "  ";
        Assert.True(edit.sendButton.interactable);
        edit.sendButton.onClick.Invoke();
        Assert.True(edit.gameObject.activeSelf);
        // Filtered text opens the FeedbackInfo popup with the filter message and adds no item.
        edit.contentInput.text = "you idiot";
        edit.Send();
        var popup = UIPopupManager.CurrentVisibleQueuePopup;
        Assert.Equal("FeedbackInfo", popup.PopupName);
        Assert.Equal("含有敏感词", popup.Data.Labels[0].GetComponent<TMP_Text>().text);
        Assert.Equal(count, Items.Count);
        page.ShowEdit();
        edit.contentInput.text = "hello";
        // Accepted text appears at once as the last item on row 0, the edit panel closes and the
        // scenario is not paused.
        edit.Send();
        Assert.Equal(("hello", 0), (Items.Last().Content, Items.Last().lineNo));
        Assert.False(edit.gameObject.activeSelf || main.Engine.ScenarioPlayer.IsPaused);
        DanmakuResponseData got = null;
        // A fresh request for scenario 1 confirms that the server stored "hello", after the twelve
        // comments added above.
        var request = new DanmakuRequestData { Label = "Scene1", Scns = { new DanmakuRequestScenarioItem { Id = 1 } } };
        main.Danmaku.danmakuNetworkManager.GetDanmaku(new DanmakuRequest { Url = server.GetUrl, Data = request }, r => got = r, null);
        Assert.True(HostPlayer.RunUntil(() => got != null, 60));
        Assert.Equal("hello", got.DataList.Last().Content);
        Assert.Equal(new[] { "hello1" }, server.GetComments("Scene1").Skip(12).Select(c => c.Content + c.ScenarioId));
        var outcomes = new List<string>();
        // A null label makes the post fail while "Scene1" succeeds. The outcomes are sorted
        // because the two callbacks may arrive in either order.
        foreach (var label in new[] { "Scene1", null })
        {
            main.Danmaku.danmakuNetworkManager.SendDanmaku(server.PostUrl, new DanmakuJsonData { Label = label, Content = "x" }, () => outcomes.Add("ok " + label), () => outcomes.Add("failed " + label));
        }
        Assert.True(HostPlayer.RunUntil(() => outcomes.Count == 2, 60));
        Assert.Equal(new[] { "failed ", "ok Scene1" }, outcomes.OrderBy(o => o));
    }

    [Fact]
    public void HistoryListsTheSceneCommentsInTheDarkThemeAndNoDataInTheLightTheme()
    {
        Add(1, "a");
        Add(1, "b");
        Play(0);
        var page = main.DanmuPage;
        page.ShowHistory();
        var themes = page.View.History.ThemePanel;
        var dark = (DanmakuHistoryTheme)themes.DarkView;
        var rows = dark.ListView.content.Cast<Transform>().Select(t => t.GetComponent<DanmakuUguiLogItem>()).ToList();
        // Rows follow the order the comments were added. The first row has bg1 hidden and the
        // second has it shown.
        Assert.Equal(new[] { "na2", "nb1" }, rows.Select(r => r.nameText.text + r.contentText.text + (r.bg1.activeSelf ? 1 : 2)));
        // The time column shows T converted to local time as yyyy-MM-dd HH:mm.
        Assert.Equal(DateTimeOffset.FromUnixTimeSeconds(T).LocalDateTime.ToString("yyyy-MM-dd HH:mm"), rows[0].timeText.text);
        // Opening the history pauses the scenario; closing it empties the list and resumes play.
        Assert.True(dark.gameObject.activeInHierarchy && main.Engine.ScenarioPlayer.IsPaused);
        Assert.False(dark.noData.activeSelf);
        page.CloseHistory();
        Assert.Equal(0, dark.ListView.content.childCount);
        Assert.False(main.Engine.ScenarioPlayer.IsPaused);
        // Scenario 2 has no comments, so the light theme shows its noData object while the dark
        // view is hidden.
        page.ShowHistoryLightTheme("Scene1", 2);
        Assert.True(((DanmakuHistoryTheme)themes.LightView).noData.activeInHierarchy);
        Assert.False(dark.gameObject.activeInHierarchy);
    }

    [Fact]
    public void SettingsWriteTheConfigAndTheSwitchPauseAndClearControlThePlayingComments()
    {
        var config = main.Engine.Config;
        // Values set on the config before the settings page opens must appear in its controls.
        // Half is display-area index 1, and the font size, which is not set here, is at index 1.
        config.DanmakuOpacity = 0.5f;
        config.DanmakuMoveDuration = 15;
        config.DanmakuDisplayArea = DanmakuDisplayArea.Half;
        config.DanmakuShowColorFont = false;
        main.DanmuPage.transform.Find("SettingToggle").GetComponent<Toggle>().isOn = true;
        var s = main.DanmuPage.View.Setting;
        Assert.Equal((0.5f, 15f, 1, 1, false), (s.opacitySlider.value, s.moveDurationSlider.value, s.displayAreaGroup.CurrentIndex, s.fontSizeGroup.CurrentIndex, s.colorFontToggle.isOn));
        s.opacitySlider.value = 0.3f;
        s.moveDurationSlider.value = 8;
        // Index 2 maps to Quarter and font index 0 to Small. The opacity also sets the danmaku
        // canvas alpha.
        s.displayAreaGroup.CurrentIndex = 2;
        s.fontSizeGroup.CurrentIndex = 0;
        s.colorFontToggle.isOn = true;
        Assert.Equal((0.3f, 8f, DanmakuDisplayArea.Quarter, DanmakuFontSize.Small, true), (config.DanmakuOpacity, config.DanmakuMoveDuration, config.DanmakuDisplayArea, config.DanmakuFontSize, config.DanmakuShowColorFont));
        Assert.Equal(0.3f, main.Danmaku.danmakuCanvas.alpha);

        for (int i = 1; i <= 7; i++)
        {
            Add(1, "c" + i);
        }
        Play(0);
        var first = Items[0].transform;
        HostPlayer.Run(1);
        // While the engine is paused, an item's x stays fixed; after Resume it moves left again.
        main.Engine.HLEngine.Pause();
        float x = first.localPosition.x;
        HostPlayer.Run(1);
        Assert.Equal(x, first.localPosition.x);
        main.Engine.HLEngine.Resume();
        HostPlayer.Run(1);
        Assert.True(first.localPosition.x < x);
        // With the move duration set to 8, the first item finishes within ten seconds.
        Assert.True(HostPlayer.RunUntil(() => !first.gameObject.activeSelf, 10));
        main.Engine.RunCommand(new AdvCommandSendMessageByName("HLSystem", "ClearDanmaku"));
        Assert.Equal(2, Items.Count);
        // onButton turns comments off and removes every item. offButton turns them back on and
        // replays scene 1's first five comments from the cache, still with one request in total.
        main.DanmuPage.onButton.onClick.Invoke();
        Assert.Empty(Items);
        Assert.False(config.DanmakuEnabled);
        main.DanmuPage.offButton.onClick.Invoke();
        Assert.Equal(new[] { "c1", "c2", "c3", "c4", "c5" }, Items.Select(i => i.Content));
        Assert.Single(server.Requests);
    }

    /// <summary>
    /// Points GetURL and the label at the case under test and runs the first command, which spawns
    /// nothing on failure. It then repeats the request directly and waits, with 60 as the limit,
    /// for the error callback.
    /// </summary>
    DanmakuResponseError Fail(string url, string label)
    {
        main.Danmaku.GetURL = url;
        main.Engine.Page.CurrentData.ScenarioLabelData = new AdvScenarioLabelData(label, commands);
        main.Engine.RunCommand(commands[0]);
        DanmakuResponseError error = null;
        main.Danmaku.danmakuNetworkManager.GetDanmaku(new DanmakuRequest { Url = url, Data = new DanmakuRequestData { Label = label } }, null, e => error = e);
        Assert.True(HostPlayer.RunUntil(() => error != null, 60));
        return error;
    }

    [Fact]
    public void AFailedAnswerAnAnswerWithoutStatusAndNoServerPlayNothing()
    {
        Add(1, "one");
        var failed = Fail(server.GetUrl, null);
        // A null label gets a failed answer carrying code 1002. The login URL answers without a
        // status, giving -1, and an address with no server gives -2.
        Assert.Equal(("FAIELD", 1002), (failed.Status, failed.ErrorCode));
        Assert.Equal(-1, Fail(server.LoginUrl, "Scene1").ErrorCode);
        Assert.Equal(-2, Fail("http://127.0.0.1:1/", "Scene1").ErrorCode);
        HostPlayer.Run(1);
        Assert.Empty(Items);
        Assert.Empty(HostPlayer.Exceptions);
    }

    [Fact]
    public void FileManagerParsesASavedResponseLoadsAResourceAndFindsFiles()
    {
        var files = main.Danmaku.FileManager;
        string path = Path.Combine(Application.persistentDataPath, "response.json");
        Assert.False(files.Exist(path));
        File.WriteAllText(path, "{\"status\":\"SUCCESS\",\"data\":{\"label\":\"Scene1\",\"items\":[{\"id\":3,\"scn\":2,\"txt\":\"hi\",\"col\":1}]}}");
        Assert.True(files.Exist(path));
        // The JSON keys id, scn, txt and col map to DanmakuId, ScenarioId, Content and Color, and
        // col 1 parses as Red.
        var response = files.ParseContent(File.ReadAllText(path));
        var item = response.Data.DataList.Single();
        Assert.Equal(("SUCCESS", "Scene1", 3, 2, "hi", DanmakuColor.Red), (response.Status, response.Data.Label, item.DanmakuId, item.ScenarioId, item.Content, item.Color));
        // LoadFromResources returns the text of the danmaku_filter resource, whose word list
        // begins as shown.
        Assert.StartsWith("笨蛋,", files.LoadFromResources("danmaku_filter"));
    }
}
