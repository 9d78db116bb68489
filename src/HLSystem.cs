/*
 * Bridges a Utage adventure scene to app-level behaviour. At Start it retitles the Win32 window
 * found by the product name and stops the screen from sleeping. The other public methods are entry
 * points for UI events or script commands: they adjust the engine's skip flags, close ads, open
 * URLs, clear cached danmaku and show the trial-end dialog. Save/load, config and message-window
 * events share one helper that shows or hides face objects under graphicManager.
 */
using UnityEngine;
using Utage;
using Utage.HL;
using Utage.HL.AdvDanmu;
using DG.Tweening;
using System.Runtime.InteropServices;
using System;

public class HLSystem : MonoBehaviour
{
    // Engine main
	public AdvEngine engine;
	public GameObject graphicManager;
    public CautionPage caution;
    public HLDanmuPage danmuPage;
    public ITransition saveLoadTransition;
    public HLSystemTransition systemTransition;
    public Playmode playMode;
    [DllImport("user32.dll")]
    public static extern bool SetWindowText(IntPtr hwnd, string lpString);
    [DllImport("user32.dll")]
    public static extern IntPtr FindWindow(string className, string windowName);

    void Start()
    {
        SetApplicationName();
        SetPerformanceParams();
    }

    void SetApplicationName()
    {
        // With a null class name, FindWindow matches a top-level window by exact title, which is
        // assumed to equal the product name; the handle is passed unchecked to SetWindowText.
        var ptr = FindWindow(null, Application.productName);
        SetWindowText(ptr, "Sunnyrain Lovestory Trial");
    }

    void SetPerformanceParams()
    {
        var q = QualitySettings.GetQualityLevel();
        Debug.Log("Current Quality Level: " + q);
        // NeverSleep keeps the display from dimming during long idle reading.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public static int GetCurrentUnixTime()
    {
        TimeSpan ts = DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1);
        // The cast drops fractional seconds, so 90.9 seconds past the epoch becomes 90.
        return (int)ts.TotalSeconds;
    }

    public static DateTime UnixTimeStampToDateTime(double unixTimeStamp)
    {
        // Unix timestamp is seconds past epoch
        System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
        // Seconds are added while the value is still UTC and only then converted, so 86400 gives
        // one day after the epoch in the machine's local zone.
        dtDateTime = dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
        return dtDateTime;
    }

    // FullScreen
    public void SetFullScreen()
    {
        Screen.SetResolution(1920, 1080, true);
        engine.Config.IsFullScreen = true;
    }

    // Window Mode
    public void SetWindowMode()
    {
        Debug.Log("Set window mode");
    }

    public void OnSaveLoadOpen()
    {
        UpdateFaceLayerVisible(false);
    }

    public void OnSaveLoadClose()
    {
        UpdateFaceLayerVisible(true);
    }

    public void OnConfigOpen()
    {
        UpdateFaceLayerVisible(false);
    }

    public void OnConfigClose()
    {
        // Invoke finds ShowFaceLayer by its string name after one second, so renaming that method
        // silently stops faces reappearing after config closes.
        Invoke("ShowFaceLayer", 1);
    }

    void ShowFaceLayer()
    {
        UpdateFaceLayerVisible(true);
    }

    public void OnMessageWindowOpen()
    {
        UpdateFaceLayerVisible(true);
    }

    public void OnMessageWindowClose()
    {
        UpdateFaceLayerVisible(false);
    }

    void UpdateFaceLayerVisible(bool visible)
    {
        // Only direct children of graphicManager are checked; deeper descendants are never
        // toggled.
        foreach (Transform i in graphicManager.transform)
        {
            if (i.gameObject.name.StartsWith("颜"))
            {
                i.gameObject.SetActive(visible);
            }
        }
    }

    // Show caution
    public void ShowCaution(AdvCommandSendMessageByName command)
    {
        caution.Show(command);
    }

    // Preload Danmaku
    public void PreloadDanmaku(AdvCommandSendMessageByName command)
    {
        command.IsWait = true;
        Debug.Log("Preload data has been deprecated");
        command.IsWait = false;
    }

    // Clear Danmaku
    public void ClearDanmaku(AdvCommandSendMessageByName command)
    {
        command.IsWait = true;
        danmuPage.Manager.DestoryCachedItem();
        command.IsWait = false;
    }

    // Close ad
    public void AdClose()
    {
        engine.HLEngine.AdManager.Close();
        engine.UiManager.IsInputTrigCustom = true;
    }

    // Open URL
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void ShowTrialEndDialog()
    {
        // backToTitle is set before the dialog is shown, so the flag is already in place while the
        // dialog runs.
        playMode.backToTitle = true;
        playMode.ShowTrialEndDialog();
    }

    public void CancelSkip()
    {
        // Clears only the active skip; NoSkip, toggled by DisableCtrl and EnableCtrl, is a
        // separate flag.
        engine.Config.IsSkip = false;
    }

    public void DisableCtrl()
    {
        engine.Config.NoSkip = true;
    }

    public void EnableCtrl()
    {
        engine.Config.NoSkip = false;
    }
}
