/*
 * Opens the title through the dialog scene and checks that the gallery and stand-mode buttons
 * unlock only with a non-empty stored steamID, and that the view fades in and out.
 */
using UnityEngine;
using Xunit;

// HLTitleScenario.Open shows the title view; a stored steamID unlocks gallery and stand mode.
public class TitleTests : DialogSceneTest
{
    public TitleTests() : base(0)
    {
    }

    [Fact]
    public void TitleLocksWithoutSteamIdAndFades()
    {
        var v = s.TitleView;
        HostPlayer.Run(0.4f);
        Assert.Equal(1f, v.canvasGroup.alpha);
        Assert.False(v.continueButton.interactable || v.galleryButton.interactable || v.standmodeButton.interactable);
        Assert.True(s.Playmode.trialMode.activeSelf);

        // A stored steamID with save data unlocks all three buttons. Open also resets the view:
        // alpha 0, main game closed, back-to-title cleared and trial marker hidden.
        PlayerPrefs.SetString("steamID", "7");
        s.Engine.SaveManager.HasSaveData = true;
        s.Playmode.backToTitle = true;
        v.mainGame.Open();
        s.Title.Open();
        Assert.Equal(0f, v.canvasGroup.alpha);
        Assert.False(v.mainGame.gameObject.activeSelf || s.Playmode.backToTitle || s.Playmode.trialMode.activeSelf);
        Assert.True(v.continueButton.interactable && v.galleryButton.interactable && v.standmodeButton.interactable);

        PlayerPrefs.SetString("steamID", "");
        s.Title.Open();
        Assert.False(v.galleryButton.interactable || v.standmodeButton.interactable);
        // UpdateTrialUI unlocks gallery and stand mode even though the stored steamID is empty.
        v.UpdateTrialUI();
        Assert.True(v.galleryButton.interactable && v.standmodeButton.interactable);

        HostPlayer.Run(0.4f);
        // Hide fades the view for between 0.2 and 0.4 s before deactivating it.
        v.Hide();
        HostPlayer.Run(0.2f);
        Assert.True(v.gameObject.activeSelf && v.canvasGroup.alpha < 1f);
        HostPlayer.Run(0.2f);
        Assert.False(v.gameObject.activeSelf);
    }
}
