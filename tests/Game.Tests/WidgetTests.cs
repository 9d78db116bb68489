/*
 * Checks one small UI helper per test: a button group cycling its items, an object pool keyed by
 * tag, the voice header, floating tips, the warning dialog, the ad view with its manager, and a
 * size-change event. Tests whose components expect wired children build them with Wired and
 * Activate from TransitionTests. Timed effects are checked by advancing the clock with Run and
 * Step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static UnityEngine.HostPlayer;
using static TransitionTests;
using UnityEngine.Events;
using UnityEngine.UI;
using Utage;
using Utage.HL;
using Xunit;

// Small widgets.
public class WidgetTests : PlayerTest
{
    [Fact]
    public void ButtonGroupShowsOneAndClicksMoveOnWrapping()
    {
        var g = Build.Add<ButtonGroup>("Group");
        g.items = new[] { "a", "b", "c" }.Select(n => new ButtonGroupItem { name = n, button = Build.Button(n, g.transform) }).ToList();
        var names = new List<string>();
        (g.onButtonNameChanged = new ButtonGroup.ButtonGroupChangedEvent()).AddListener(names.Add);
        // Setting CurrentName to a shows only a's button. Each click moves on to the next item and
        // reports its name, wrapping from c back to a.
        g.CurrentName = "a";
        for (int i = 0; i < 3; i++)
        {
            Assert.Single(g.items, it => it.button.gameObject.activeSelf);
            g.items.First(it => it.button.gameObject.activeSelf).button.onClick.Invoke();
        }
        Assert.Equal(new[] { "b", "c", "a" }, names);
    }

    [Fact]
    public void PoolHandsOutInactiveObjectsByTagGrowingOnlyWhereAllowed()
    {
        var pool = Wired<ObjectPooler>();
        // Each tag starts with one pooled object. Bullet may grow and Coin may not.
        pool.itemsToPool = new[] { ("Bullet", true), ("Coin", false) }.Select(i => new ObjectPoolItem
        {
            objectToPool = new GameObject(i.Item1) { tag = i.Item1 }, parent = pool.transform, amountToPool = 1, shouldExpand = i.Item2
        }).ToList();
        Activate(pool);
        Step();

        // Each object handed out is activated so it cannot be handed out again. The second Bullet
        // forces growth to three objects, while a second Coin gets null, as does a tag with no
        // pool.
        foreach (var tag in new[] { "Bullet", "Bullet", "Coin" })
        {
            var o = pool.GetPooledObject(tag);
            Assert.Equal((tag, false, pool.transform), (o.tag, o.activeSelf, o.transform.parent));
            o.SetActive(true);
        }
        Assert.Equal(3, pool.pooledObjects.Count);
        Assert.Null(pool.GetPooledObject("Coin"));
        Assert.Null(pool.GetPooledObject("Enemy"));
    }

    [Fact]
    public void VoiceHeaderShowsOneImage()
    {
        var h = Build.Add<HLVoiceHeader>("Header");
        h.images = Enumerable.Range(0, 3).Select(i => Build.Object("Image" + i, h.transform)).ToList();
        // SetActiveHeader shows only the image at the index, and an index past the end hides all
        // of them.
        h.SetActiveHeader(1);
        Assert.Equal(new[] { false, true, false }, h.images.Select(i => i.activeSelf));
        h.SetActiveHeader(3);
        Assert.DoesNotContain(true, h.images.Select(i => i.activeSelf));
    }

    [Fact]
    public void TipsFloatUpColouredAndGo()
    {
        var ui = Wired<HLTipsUI>();
        ui.tips.AddComponent<Text>();
        Activate(ui);
        // The template tips object stays inactive, and each ShowTips adds a new child after it at
        // indices 1 to 3.
        Assert.False(ui.tips.activeSelf);

        ui.ShowTips("Saved");
        ui.ShowTips("Failed", HLTipsUI.TipsType.error);
        ui.ShowTips("Careful", HLTipsUI.TipsType.warring);
        var tips = Enumerable.Range(1, 3).Select(i => ui.transform.GetChild(i).GetComponent<Text>()).ToList();
        Assert.Equal(new[] { "Saved", "Failed", "Careful" }, tips.Select(t => t.text));
        // The default, error and warring types colour the text green, red and yellow.
        Assert.Equal(new[] { Color.green, Color.red, Color.yellow }, tips.Select(t => t.color));
        // Tips rise above y 5 within half a second and are destroyed by about one second.
        Run(0.5f);
        Assert.True(tips.All(t => t.gameObject.activeSelf && t.transform.localPosition.y > 5));
        Run(0.52f);
        Assert.True(tips.All(t => t == null));
    }

    [Fact]
    public void WarningRunsTheAnswerOnceAndClears()
    {
        var w = Build.Add<HLWaring>("Warning", null, false);
        w.yes = Build.Button("Yes", w.transform);
        w.no = Build.Button("No", w.transform);
        var log = new List<string>();
        System.Action yes = () => log.Add("yes"), no = () => log.Add("no");
        // Each OnOpen arms the buttons once. After yes runs, later clicks do nothing until the
        // next OnOpen, so the log holds one yes and one no.
        w.OnOpen(yes, no);
        Assert.True(w.gameObject.activeSelf);
        w.yes.onClick.Invoke();
        Assert.False(w.gameObject.activeSelf);
        w.yes.onClick.Invoke();
        w.no.onClick.Invoke();
        w.OnOpen(yes, no);
        w.no.onClick.Invoke();
        Assert.Equal(new[] { "yes", "no" }, log);
    }

    [Fact]
    public void AdFadesInOpensItsUrlAndClosesThroughTheManager()
    {
        Application.OpenedUrls.Clear();
        var ad = Wired<AdView>();
        var manager = ad.transform.parent.gameObject.AddComponent<AdManager>();
        manager.adView = ad;
        var button = F<Button>(ad, "openButton");
        Activate(ad);

        // ShowAd fades the canvas group from 0 to 1 over about 0.3 s. A second ShowAd replaces the
        // URL that the open button uses.
        ad.ShowAd(new AdConfigButton { Url = "https://example.com/ad" });
        Assert.Equal(0, ad.canvasGroup.alpha);
        Run(0.32f);
        Assert.Equal(1, ad.canvasGroup.alpha);
        ad.ShowAd(new AdConfigButton { Url = "https://example.com/ad2" });
        button.onClick.Invoke();
        Assert.Equal("https://example.com/ad2", Assert.Single(Application.OpenedUrls));

        // Closing through the manager fades the ad over about 0.3 s and then deactivates it at
        // alpha 0. After that, the open button no longer opens anything.
        manager.Close();
        Run(0.26f);
        Assert.True(ad.gameObject.activeSelf);
        Run(0.06f);
        Assert.Equal((false, 0f), (ad.gameObject.activeSelf, ad.canvasGroup.alpha));
        button.onClick.Invoke();
        Assert.Single(Application.OpenedUrls);
    }

    [Fact]
    public void SizeEventFiresOnResizeOnlyWhileActive()
    {
        var root = Build.Object("Root");
        var e = Build.Add<ContentSizeFitterEvent>("Content", root.transform);
        int count = 0;
        (e.OnSizeChanged = new UnityEvent()).AddListener(() => count++);
        ((RectTransform)e.transform).sizeDelta = new Vector2(100, 50);
        Assert.Equal(1, count);
        root.SetActive(false);
        ((RectTransform)e.transform).sizeDelta = new Vector2(100, 80);
        Assert.Equal(1, count);
    }
}
