/*
 * Drives the gallery's tagged CG variant item through its Prev, Next and Value children. After
 * each step it checks the cgmode_face parameter, the item's label and how many CgModeDiff jumps
 * the engine has recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Xunit;

// The gallery's CG variant item steps, wraps and chooses on its value page; CgMode writes cgmode_<tag> and jumps.
public class CgModeTests : PlayerTest
{
    static void Tap(Component c, string child) => c.transform.Find(child).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void GalleryVariantItemWrapsBothWaysAndItsValuePageChoosesAndCgModeJumps()
    {
        PlayerPrefs.SetString("steamID", "76561198000000000");
        var s = MainScene.Create("http://127.0.0.1:1/");
        HostPlayer.Run(1);
        s.TitleView.galleryButton.onClick.Invoke();
        var item = s.TitleView.gallery.GetComponentInChildren<CgModeTaggedDiffItem>();
        Assert.True(item.gameObject.activeInHierarchy);

        // Every step adds exactly one CgModeDiff jump, so the expected count climbs 1, 2, 3.
        void Is(string value, string text, int jumps)
        {
            Assert.Equal(value, s.Engine.Param.GetParameterString("cgmode_face"));
            Assert.Equal(text, item.text.text);
            Assert.Equal(jumps, s.Engine.JumpedLabels.FindAll(l => l == "CgModeDiff").Count);
        }
        // Prev wraps to the last variant, cg01_c shown as 03, and Next wraps from there back to
        // cg01_a (01).
        Tap(item, "Prev");
        Is("cg01_c", "03", 1);
        Tap(item, "Next");
        Is("cg01_a", "01", 2);
        Tap(item, "Value");
        var list = item.ValuePage.listView.content;
        Assert.Equal("02", list.GetChild(1).GetComponentInChildren<Text>().text);
        // Picking the second list entry sets cg01_b, and the value page must close.
        list.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Is("cg01_b", "02", 3);
        Assert.False(item.ValuePage.gameObject.activeSelf);
    }
}
