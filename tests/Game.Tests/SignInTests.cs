/*
 * Covers the sign-in and trial-end dialogs, the UniWebView sign-in page and the login POST.
 * DialogSceneTest starts a StandInServer and a main scene for each test and gives helpers that
 * find the mobile yes/no dialog and a popup's label. SignInTests opens the web view by tapping Yes
 * and then navigates it to the game's login scheme. The stored steamID, the login request and the
 * server's answer decide which dialog or mode follows. Dialogs are looked up by name on every
 * call, because each answer can destroy one and show another.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Utage.HL;
using Xunit;

/// <summary>The main scene on a stand-in server (default: the url.txt port, for sign-in), with no stored steamID.</summary>
public abstract class DialogSceneTest : PlayerTest
{
    protected readonly StandInServer server;
    protected readonly MainScene s;

    protected DialogSceneTest(int port = StandInServer.DefaultPort)
    {
        // OpenedUrls is cleared so that each test sees only the URLs opened during that test.
        Application.OpenedUrls.Clear();
        server = new StandInServer().Start(port);
        s = MainScene.Create(server.BaseUrl);
        HostPlayer.Step();
    }

    public override void Dispose()
    {
        server.Stop();
        base.Dispose();
    }

    /// <summary>
    /// Defaults to the mobile dialog's object name and returns null when no such object exists.
    /// </summary>
    protected static UIYesNoDialog Dialog(string name = "YesNoDialogMobile") => GameObject.Find(name)?.GetComponent<UIYesNoDialog>();

    /// <summary>
    /// Reads the first TextMeshProUGUI under the named popup, or null when the popup is not shown.
    /// </summary>
    protected static string Label(string popup) => GameObject.Find(popup)?.GetComponentInChildren<TextMeshProUGUI>().text;
}

// The sign-in and trial dialogs, the web view and the login POST.
public class SignInTests : DialogSceneTest
{
    UniWebView Yes()
    {
        Dialog().yesButton.onClick.Invoke();
        // The sign-in UniWebView is expected as SteamLogin's second child once Yes has been
        // tapped.
        return s.SteamLogin.transform.GetChild(1).GetComponent<UniWebView>();
    }

    /// <summary>
    /// The callback always carries code 0, so the outcome comes from the server's login answer.
    /// </summary>
    static string Scheme(string id) => "hlsunny://login?code=0&steamId=" + id + "&message=b2s";

    [Fact]
    public void LoginDialogOpensTheSignInPageAndPostsTheLogin()
    {
        s.Playmode.ShowLoginDialog();
        var d = Dialog();
        Assert.Equal(new[] { "Caution", "继续", "取消" }, new[] { d.titleText.text, d.yesText.text, d.noText.text });
        Assert.StartsWith("欢迎使用", d.messageText.text);
        var view = Yes();
        // The Steam OpenID URL returns to the local server on port 18668.
        Assert.Equal("https://steamcommunity.com/openid/login?openid.ns=http://specs.openid.net/auth/2.0&openid.mode=checkid_setup"
            + "&openid.return_to=http://127.0.0.1:18668/steam/return&openid.realm=http://127.0.0.1:18668/"
            + "&openid.identity=http://specs.openid.net/auth/2.0/identifier_select&openid.claimed_id=http://specs.openid.net/auth/2.0/identifier_select", view.Url);
        // Navigating to the scheme stores the steamId and closes the view. The login POST then
        // carries that id, and an id the server does not own leads to the Error dialog.
        view.Navigate(Scheme("42"));
        Assert.Equal("42", PlayerPrefs.GetString("steamID"));
        Assert.True(view == null);
        Assert.True(HostPlayer.RunUntil(() => Dialog()?.titleText.text == "Error", 60));
        Assert.Contains("\"steamId\":\"42\"", server.Requests.Single(r => r.Path == "/login").Body);
        // Yes on the Error dialog opens the store page, leaves trial mode on and keeps the gallery
        // disabled.
        Dialog().yesButton.onClick.Invoke();
        Assert.Equal("https://store.steampowered.com/app/668630/Tricolour_Lovestory/", Application.OpenedUrls.Single());
        Assert.Null(Dialog());
        Assert.True(s.Playmode.trialMode.activeSelf && !s.TitleView.galleryButton.interactable);
        Assert.Empty(HostPlayer.Exceptions);
    }

    [Fact]
    public void EachLoginCodeTakesItsPath()
    {
        // -1: the back button, then the view's close; in a scene the trial-end dialog comes back.
        s.System.ShowTrialEndDialog();
        Yes();
        // The back button gives a Notice dialog and the failed-login feedback; closing the view
        // also returns to Notice.
        s.SteamLogin.backBtn.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.Equal("Notice", Dialog().titleText.text);
        Assert.Equal("登录失败", Label("FeedbackInfo"));
        Yes().Close();
        Assert.Equal("Notice", Dialog().titleText.text);
        // 500: No on the not-purchased dialog ends the scenario.
        Yes().Navigate(Scheme("9"));
        Assert.True(HostPlayer.RunUntil(() => Dialog()?.titleText.text == "Error", 60));
        Dialog().noButton.onClick.Invoke();
        Assert.True(s.Engine.IsEndScenario);
        // 0: an owned id signs in.
        server.MarkOwned("7");
        s.System.ShowTrialEndDialog();
        Yes().Navigate(Scheme("7"));
        Assert.True(HostPlayer.RunUntil(() => s.Playmode.loginMode.activeSelf, 60));
        Assert.False(s.Playmode.trialMode.activeSelf || s.Engine.ScenarioPlayer.IsPaused);
        Assert.True(s.TitleView.galleryButton.interactable && s.TitleView.standmodeButton.interactable);
        Assert.True(HostPlayer.RunUntil(() => Label("FeedbackInfo") == "登录成功"));
        // -2: no server.
        server.Stop();
        s.System.ShowTrialEndDialog();
        Yes().Navigate(Scheme("7"));
        Assert.True(HostPlayer.RunUntil(() => !s.Playmode.loginMode.activeSelf && Dialog()?.titleText.text == "Notice", 60));
        Assert.Empty(HostPlayer.Exceptions);
    }

    [Fact]
    public void TrialEndPausesAndAsksTwice()
    {
        s.System.ShowTrialEndDialog();
        Assert.True(s.Engine.ScenarioPlayer.IsPaused);
        // The first No asks again with a message about the guest mode; only the second No ends the
        // scenario.
        Dialog().noButton.onClick.Invoke();
        Assert.Contains("游客模式", Dialog().messageText.text);
        Assert.False(s.Engine.IsEndScenario);
        Dialog().noButton.onClick.Invoke();
        Assert.True(s.Engine.IsEndScenario);
        Assert.Null(Dialog());
    }
}
