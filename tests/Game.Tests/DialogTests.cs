/*
 * Checks the yes/no dialog and the BgmInfo and FeedbackInfo popups in the main scene. The YesNo
 * test answers the dialog once on the default platform and once with Application.platform set to
 * Android. Each time it checks that the scenario pauses while the dialog is open and resumes once
 * it is answered. The popup test checks the texts, sprites and bar sizes taken from the popup
 * config.
 */
using Doozy.Engine.UI;
using UnityEngine;
using Utage.HL;
using Xunit;

// DialogManager.ShowYesNo; PopupManager's BgmInfo and FeedbackInfo popups.
public class DialogTests : DialogSceneTest
{
    /// <summary>
    /// Port 0 is passed instead of the default sign-in port, since these tests make no login
    /// request.
    /// </summary>
    public DialogTests() : base(0)
    {
    }

    [Fact]
    public void YesNoPausesUntilAnAnswerOnPcOrMobile()
    {
        var data = new UIYesNoDialogData { Title = "T", Message = "M", YesText = "Y", NoText = "N" };
        string said = null;
        var player = s.Engine.ScenarioPlayer;
        foreach (var button in new[] { "Yes", "No" })
        {
            // Each callback records the pause state and whether the PC dialog still exists.
            // "yesFalse" means play has resumed and, because Dialog returned null, the dialog is
            // gone before the callback runs.
            s.Dialogs.ShowYesNo(data, () => said = "yes" + player.IsPaused + Dialog("YesNoDialog"), () => said = "no" + player.IsPaused + Dialog("YesNoDialog"));
            var d = Dialog("YesNoDialog");
            Assert.Equal("TMYN", d.titleText.text + d.messageText.text + d.yesText.text + d.noText.text);
            Assert.True(player.IsPaused);
            // On the default platform only the PC dialog is shown, so the mobile one is absent.
            Assert.Null(Dialog());
            (button == "Yes" ? d.yesButton : d.noButton).onClick.Invoke();
            Assert.Equal(button.ToLower() + "False", said);
        }
        var platform = Application.platform;
        // On Android the mobile dialog is used instead. The platform is restored in finally so
        // that later tests see the original value.
        Application.platform = RuntimePlatform.Android;
        try
        {
            s.Dialogs.ShowYesNo(data);
            Assert.True(player.IsPaused);
            Assert.Null(Dialog("YesNoDialog"));
            Dialog().yesButton.onClick.Invoke();
            Assert.False(player.IsPaused);
            Assert.Null(Dialog());
        }
        finally
        {
            Application.platform = platform;
        }
        Assert.Empty(HostPlayer.Exceptions);
    }

    [Fact]
    public void PopupsShowTheirTextsAndSizeTheirBars()
    {
        // A key missing from the popup config shows no popup.
        s.Popups.ShowFeedback("Unknown");
        Assert.Null(GameObject.Find("FeedbackInfo"));
        s.Popups.ShowFeedback("LoginComplete");
        var feedback = GameObject.Find("FeedbackInfo").GetComponent<UIPopup>();
        var item = s.Popups.infoConfig.GetItem("LoginComplete");
        Assert.Equal("登录成功", Label("FeedbackInfo"));
        Assert.Same(item.bottom, feedback.Data.Images[0].sprite);
        Assert.Same(item.icon, feedback.Data.Images[1].sprite);
        // The four-character label gives a bottom bar 48 + 4 × 32 + 32 = 208 wide and 48 high.
        Assert.Equal(new Vector2(48 + 4 * 32 + 32, 48), feedback.Data.Images[0].rectTransform.sizeDelta);

        s.Popups.ShowBgmInfo("Rain");
        // The feedback popup object is destroyed once BgmInfo is shown, which Unity's null
        // comparison detects.
        Assert.True(feedback == null);
        Assert.Equal("Rain", Label("BgmInfo"));
        var bar = GameObject.Find("BgmInfo").GetComponent<UIPopup>().Data.Images[1].rectTransform;
        var before = bar.sizeDelta;
        // The BgmInfo bar keeps its size for the first 0.15 s and has grown to 160 by 48 after
        // 0.55 s in total.
        HostPlayer.Run(0.15f);
        Assert.Equal(before, bar.sizeDelta);
        HostPlayer.Run(0.4f);
        Assert.Equal(new Vector2(5 * 32, 48), bar.sizeDelta);
    }
}
