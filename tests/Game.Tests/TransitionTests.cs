/*
 * Drives the HL transition components through UguiView open and close or through their own
 * methods, advancing the player clock and checking colours, alphas, scales and positions at set
 * times. Wired builds a component under an inactive root with its unset fields filled by child
 * objects, F reads a field by name, and Activate turns the root on. Other test classes reuse all
 * three helpers. OpenAndClose checks that a transition plays for its open time, and that the view
 * stays active through its close time before it deactivates.
 */
using System;
using System.Reflection;
using UnityEngine;
using static UnityEngine.HostPlayer;
using UnityEngine.EventSystems;
using Utage;
using Xunit;

// Screen transitions, ribbon and button animations, the hide toggle.
public class TransitionTests : PlayerTest
{
    /// <summary>
    /// Includes non-public instance fields, so Wired and F also reach private serialized fields.
    /// </summary>
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // T under an inactive root, its unset object fields wired to children, as in a scene.
    internal static T Wired<T>() where T : Component
    {
        // The root starts inactive so the component does not wake before its fields are wired.
        var c = Build.Add<T>(typeof(T).Name, Build.Object("Root", null, false).transform);
        foreach (var f in typeof(T).GetFields(Fields))
        {
            var type = f.FieldType;
            // Only public or [SerializeField] fields that are still null and of GameObject or
            // Component type are filled. A GameObject field gets the child, a Transform-type field
            // gets the child's transform, and any other component type gets a new component of
            // that type on the child.
            if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.GetValue(c) == null
                && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                var child = Build.Object(f.Name, c.transform);
                f.SetValue(c, type == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(type) ? child.transform : child.AddComponent(type));
            }
        }
        return c;
    }

    internal static T F<T>(object o, string name)
    {
        // Uses the same flags as Wired. The cast throws if the field's value is not a T.
        return (T)o.GetType().GetField(name, Fields).GetValue(o);
    }

    internal static void Activate(Component c)
    {
        // Activates the root that Wired created, not the component's own object.
        c.transform.parent.gameObject.SetActive(true);
    }

    // IsPlaying holds for about the given time, then clears.
    static void Plays(ITransition t, float seconds)
    {
        Assert.True(t.IsPlaying);
        // Checks 0.05 s before and after the expected time, so each duration is pinned within a
        // tenth of a second.
        Run(seconds - 0.05f);
        Assert.True(t.IsPlaying);
        Run(0.1f);
        Assert.False(t.IsPlaying);
    }

    static void OpenAndClose(ITransition t, float open, float close, Func<float[]> values, float[] opened, float[] closed)
    {
        var view = ((Component)t).gameObject.AddComponent<UguiView>();
        Activate(view);
        view.Open();
        Plays(t, open);
        Assert.Equal(opened, values());
        view.Close();
        // Close keeps the view active while the close transition plays, and the view must be
        // inactive within 0.1 s after the transition ends.
        Assert.True(view.gameObject.activeSelf);
        Plays(t, close);
        Assert.True(RunUntil(() => !view.gameObject.activeSelf, 0.1f));
        Assert.Equal(closed, values());
    }

    [Fact]
    public void SaveLoadViewOpensThenPlaysBackOnClose()
    {
        var t = Wired<HLSaveLoadTransition>();
        // Values are the background, content background and both ribbon alphas, then content
        // alpha, content background x scale and buttons y. Closing returns them to zero alphas,
        // half scale and buttons at -210.
        OpenAndClose(t, 0.65f, 0.65f,
            () => new[] { t.bg.color.a, t.contentBg.color.a, t.saveRibbon.color.a, t.loadRibbon.color.a, t.content.alpha, t.contentBg.transform.localScale.x, t.buttons.localPosition.y },
            new[] { 1f, 1, 1, 1, 1, 1, 0 }, new[] { 0f, 0, 0, 0, 0, 0.5f, -210 });
    }

    [Fact]
    public void SystemAndDownInViewsOpenAndClose()
    {
        var s = Wired<HLSystemTransition>();
        OpenAndClose(s, 0.65f, 0.65f,
            () => new[] { s.bg.color.a, s.contentBg.color.a, s.ribbon.color.a, s.content.alpha, s.contentBg.transform.localScale.x, s.buttons.localPosition.y },
            new[] { 1f, 1, 1, 1, 1, 0 }, new[] { 0f, 0, 0, 0, 0.9f, -210 });

        // The down-in transition's targets are private, so they are read with F. It opens in 0.5
        // s, closes in 0.2 s, and leaves the background alpha at 1 when closed.
        var d = Wired<HLUITransitionDownIn>();
        var canvas = F<CanvasGroup>(d, "canvasGroup");
        var bg = F<CanvasGroup>(d, "bgCanvasGroup");
        var bgMove = F<Transform>(d, "bgTransform");
        OpenAndClose(d, 0.5f, 0.2f, () => new[] { canvas.alpha, canvas.transform.localPosition.y, bg.alpha, bgMove.localPosition.y },
            new[] { 1f, 0, 1, 0 }, new[] { 0f, 0, 1, 0 });
    }

    [Fact]
    public void BacklogOpensOnStartClosesAndTakesItsDurations()
    {
        var t = Wired<HLBacklogTransition>();
        var group = t.content.AddComponent<CanvasGroup>();
        var scale = t.content.transform;
        var ribbon = t.ribbonAnimator;
        t.animStateName = "ribbon";
        Activate(t);
        Step();
        // After the first frame, two plays are recorded and the ribbon runs at speed 1.
        Assert.Equal((2, 1f), (ribbon.played.Count, ribbon.speed));
        Run(0.12f);
        Assert.True(t.bgImage.color.a > 0);
        // At 0.12 s the background is already fading in while the content is still at alpha 0 and
        // half scale, so the content starts later.
        Assert.Equal((0f, 0.5f), (group.alpha, scale.localScale.x));
        Run(1.1f);
        Assert.Equal((1f, 1f, 1f), (t.bgImage.color.a, group.alpha, scale.localScale.x));

        t.SetValuePoint8();
        t.OnClose();
        Run(0.3f);
        // The content still shows at 0.3 s and is gone by 0.44 s, back at half scale. The
        // background outlasts it and clears by 0.58 s.
        Assert.True(group.alpha > 0);
        Run(0.14f);
        Assert.Equal((0f, 0.5f, true), (group.alpha, scale.localScale.x, t.bgImage.color.a > 0));
        Run(0.14f);
        Assert.Equal(0, t.bgImage.color.a);

        // Each preset sets an open and a close duration: 0.3 and 0.2, 0.5 and 0.2, then 1 and 0.5.
        foreach (var (set, open, close) in new (Action, float, float)[] { (t.SetValuePoint3, .3f, .2f), (t.SetValuePoint5, .5f, .2f), (t.SetValuePoint10, 1, .5f) })
        {
            set();
            Assert.Equal((open, close), (t.duration, t.closeDuration));
        }

        t.replayRibbonSpeed = 2;
        ribbon.enabled = false;
        // Replaying re-enables a disabled animator at replayRibbonSpeed and plays the state named
        // in animStateName.
        t.PlayRibbonAnim();
        Assert.Equal((true, 2f, "ribbon"), (ribbon.enabled, ribbon.speed, ribbon.played[^1]));
    }

    [Fact]
    public void RibbonWaitsForPlayAndButtonSetsTriggers()
    {
        var ribbon = Wired<Animator>();
        ribbon.gameObject.AddComponent<HLUIRibbonAnimation>();
        Activate(ribbon);
        Step();
        // The ribbon animator stays disabled after start until it receives Play, which enables it
        // and plays the backlog state.
        Assert.False(ribbon.enabled);
        ribbon.SendMessage("Play");
        Assert.Equal((true, "backlog"), (ribbon.enabled, ribbon.played[0]));

        var button = Build.Add<HLButtonAnimation>("Button");
        button.OnPointerEnter(new PointerEventData());
        button.OnPointerExit(new PointerEventData());
        // Pointer enter and exit set the Enter and Exit triggers in that order.
        Assert.Equal(new[] { "Enter", "Exit" }, button.GetComponent<Animator>().triggers);
    }

    [Fact]
    public void HideToggleSlidesAndTurnsThePanel()
    {
        var m = Wired<UIHideManager>();
        var toggle = m.showHideToggle;
        Func<(float, float)> pose = () => (m.transform.localPosition.y, toggle.transform.localEulerAngles.z);
        Activate(m);
        Step();

        // Right after the toggle turns on, the panel is at y 30 with the toggle at -180 degrees.
        // It slides to 155 and -360 within 0.32 s, and turning the toggle off brings it back to
        // the first pose in the same time.
        toggle.isOn = true;
        Assert.Equal((30f, -180f), pose());
        Run(0.2f);
        Assert.InRange(pose().Item1, 31, 154);
        Run(0.12f);
        Assert.Equal((155f, -360f), pose());
        toggle.isOn = false;
        Run(0.32f);
        Assert.Equal((30f, -180f), pose());
    }
}
