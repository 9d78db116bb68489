/*
 * Starts a main scene and then calls HLSystem's hooks on that same scene, checking each hook's
 * effect on the window, screen, graphic layers, caution panel, danmaku, ad, dialog and skip
 * settings. Later checks depend on the state that earlier hooks leave behind, since nothing is
 * rebuilt between them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Utage.HL;
using Utage.HL.AdvDanmu;
using Xunit;

// HLSystem's start and the hooks that scenario commands and UI events call.
public class SystemHookTests : PlayerTest
{
    [DllImport("user32.dll")]
    static extern void HostSetWindowTitle(string title);

    [Fact]
    public void StartTitlesTheWindowAndHooksDriveLayersCautionCommentsAdDialogAndControls()
    {
        // The title, sleep timeout and small windowed resolution are set first so that each later
        // assertion shows a change made by the system's start or by SetFullScreen.
        HostSetWindowTitle(Application.productName);
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        Screen.SetResolution(800, 600, false);
        var log = new StringWriter();
        var stdout = Console.Out;
        // Console output is captured only across the first frame, where start logs the quality
        // level, and is restored before asserting.
        Console.SetOut(log);
        var s = MainScene.Create("http://127.0.0.1:1/");
        var sys = s.System;
        // One frame runs the scene's start.
        HostPlayer.Step();
        Console.SetOut(stdout);
        Assert.NotEqual(IntPtr.Zero, HLSystem.FindWindow(null, "Sunnyrain Lovestory Trial"));
        Assert.Contains("Current Quality Level: 2", log.ToString());
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        sys.SetFullScreen();
        Assert.True(Screen.width == 1920 && Screen.height == 1080 && Screen.fullScreen && s.Engine.Config.IsFullScreen);

        var layers = sys.graphicManager.transform;
        // Layers are checked by child index of the graphic manager. Save/load, message-window
        // close and config open all hide layers 0 and 1, and save/load also shows layer 2.
        Func<int, bool> shown = i => layers.GetChild(i).gameObject.activeSelf;
        sys.OnSaveLoadOpen();
        Assert.True(!shown(0) && !shown(1) && shown(2));
        sys.OnSaveLoadClose();
        Assert.True(shown(0) && shown(1));
        sys.OnMessageWindowClose();
        Assert.False(shown(0) || shown(1));
        sys.OnMessageWindowOpen();
        Assert.True(shown(0) && shown(1));
        sys.OnConfigOpen();
        Assert.False(shown(0) || shown(1));
        sys.OnConfigClose();
        // After config close, layer 0 is still hidden at 0.9 s and back by 1.1 s, so it is reshown
        // after about a second.
        HostPlayer.Run(0.9f);
        Assert.False(shown(0));
        HostPlayer.Run(0.2f);
        Assert.True(shown(0) && shown(1));

        var caution = new AdvCommandSendMessageByName("HLSystem", "ShowCaution");
        // The caution command keeps waiting until its panel's Close button is clicked.
        s.Engine.RunCommand(caution);
        Assert.True(caution.IsWait && sys.caution.gameObject.activeSelf);
        sys.caution.transform.Find("Close").GetComponent<Button>().onClick.Invoke();
        Assert.False(caution.IsWait || sys.caution.gameObject.activeSelf);

        s.Danmaku.PlayList.Add(new DanmakuResponseData { DataList = new List<DanmakuJsonData> { new DanmakuJsonData { ScenarioId = 1, Content = "hi" } } });
        // A text command for scenario 1 lets the queued danmaku entry with ScenarioId 1 spawn one
        // child within 15 s.
        s.Engine.RunCommand(new AdvCommandText(1));
        HostPlayer.Run(15);
        Assert.Equal(1, s.Danmaku.transform.childCount);
        var clear = new AdvCommandSendMessageByName("HLSystem", "ClearDanmaku");
        s.Engine.RunCommand(clear);
        Assert.Equal(0, s.Danmaku.transform.childCount);
        Assert.False(clear.IsWait);

        s.Ad.gameObject.SetActive(true);
        s.Ad.ShowAd(new AdConfigButton { Url = "https://ad/" });
        // Closing the ad sets the custom input trigger at once and hides the ad within half a
        // second.
        sys.AdClose();
        Assert.True(s.Engine.UiManager.IsInputTrigCustom);
        HostPlayer.Run(0.5f);
        Assert.False(s.Ad.gameObject.activeSelf);
        sys.OpenURL("https://hl/");
        Assert.Contains("https://hl/", Application.OpenedUrls);
        sys.ShowTrialEndDialog();
        // The trial-end dialog marks a return to title and pauses the scenario player.
        Assert.True(s.Playmode.backToTitle && s.Engine.ScenarioPlayer.IsPaused);
        Assert.Contains("先行体验结束", UnityEngine.Object.FindObjectOfType<UIYesNoDialog>().messageText.text);

        s.Engine.Config.IsSkip = true;
        sys.CancelSkip();
        sys.DisableCtrl();
        Assert.True(!s.Engine.Config.IsSkip && s.Engine.Config.NoSkip);
        sys.EnableCtrl();
        Assert.False(s.Engine.Config.NoSkip);
        int now = HLSystem.GetCurrentUnixTime();
        // Rounding through whole Unix seconds can only put the result at or behind now, so the
        // range allows two seconds behind and half a second ahead.
        Assert.InRange((HLSystem.UnixTimeStampToDateTime(now) - DateTime.Now).TotalSeconds, -2, 0.5);
        Assert.Empty(HostPlayer.Exceptions);
    }
}
