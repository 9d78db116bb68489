/*
 * Assembles the main game scene in code. Create makes every object under one inactive root and
 * wires components to each other through their public fields, or through Build.Field for private
 * ones. It activates the root only at the end and then opens the title. BuildStandMode and
 * BuildComments fill the two largest subtrees. Small static helpers each make one repeated shape,
 * such as a layout panel with its view object, an indexed toggle group, a popup or a hidden
 * prefab. The returned instance keeps references to the main components so callers can reach them
 * after activation.
 */
using System.Collections.Generic;
using Doozy.Engine.UI;
using HLAdv;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utage;
using Utage.HL;
using Utage.HL.AdvDanmu;

/// <summary>
/// The main scene (HLSunny / HLSunnyMobile) as its scene file would hold it: the engine, HLSystem, the title, stand
/// mode, CG mode in the gallery, the comments page, popups and dialogs, with buttons wired as the inspector would. Tests reuse it.
/// </summary>
public class MainScene
{
    /// <summary>
    /// Each field below is filled by Create or by one of its builders before the root is activated,
    /// so none of them is null once Create returns.
    /// </summary>
    public AdvEngine Engine;
    public HLSystem System;
    public AdvCommandExtend CommandExtend;
    public HLImageEffect ImageEffect;
    public HLTitleScenario Title;
    public TitleView TitleView;
    public Playmode Playmode;
    public SteamLogin SteamLogin;
    public AdvStandMode StandMode;
    public StandModeView StandModeView;
    public HLExtraPage Extra;
    public HLDanmuPage DanmuPage;
    public AdvDanmakuManager Danmaku;
    public PopupManager Popups;
    public DialogManager Dialogs;
    public AdView Ad;

    /// <summary>Builds the scene under an inactive root, activates it and opens the title. serverUrl is the stand-in server.</summary>
    public static MainScene Create(string serverUrl)
    {
        // The root's parent is null, so Build.Object records it in Build.Roots. That is where the
        // host's snapshot starts its walk.
        var s = new MainScene();
        var root = Build.Object("Main", null, false).transform;
        // This one LayoutManager is shared by every LayoutPanel, the dialog manager and the
        // comment editor built below.
        var layout = Build.Add<LayoutManager>("LayoutManager", root);

        s.Engine = Build.Add<AdvEngine>("AdvEngine", root);
        // HLEngine sits on the same object as AdvEngine. Its manager and title references are only
        // assigned near the end, after those objects exist.
        var hl = s.Engine.gameObject.AddComponent<HLEngine>();
        // The engine's config is read here and handed to BuildComments, which gives it to both the
        // comment manager and the comment settings.
        var config = s.Engine.Config;
        Build.Add<HLWebRequest>("HLWebRequest", root);

        s.Popups = Build.Add<PopupManager>("PopupManager", root);
        // The popup info table is created in memory. Each entry is keyed by the name under which a
        // popup message is requested.
        s.Popups.infoConfig = ScriptableObject.CreateInstance<InfoConfig>();
        s.Popups.infoConfig.items = new List<InfoItem>
        {
            Info("SensitiveKeywordError", "含有敏感词"), Info("LoginComplete", "登录成功"), Info("LoginFailed", "登录失败")
        };
        var popups = Build.Object("Popups", root).transform;
        // Popup gives each popup a fixed number of image slots. BgmInfo and FeedbackInfo both ask
        // for two, so Data.Images holds indices 0 and 1.
        var bgm = Popup("BgmInfo", popups, 2);
        var bgmAnim = bgm.gameObject.AddComponent<BgmInfoAnimation>();
        bgmAnim.duration = 0.3f;
        bgmAnim.delay = 0.2f;
        // The animation component's Show runs whenever the popup raises OnShow.
        bgm.OnShow.AddListener(bgmAnim.Show);
        var feedback = Popup("FeedbackInfo", popups, 2);
        // Index 1 is the second of the two images Popup added; it is resized to 48 by 48.
        feedback.Data.Images[1].rectTransform.sizeDelta = new Vector2(48, 48);
        feedback.OnShow.AddListener(feedback.gameObject.AddComponent<FeedbackInfoAnimation>().Show);
        // Both yes/no dialogs are left in the Popups container without a stored reference; they
        // are reached by their popup name.
        Dialog("YesNoDialog", popups);
        Dialog("YesNoDialogMobile", popups);
        s.Dialogs = Build.Add<DialogManager>("DialogManager", root);
        s.Dialogs.layoutManager = layout;

        // The ad view starts inactive. Its CanvasGroup and its two private fields are wired before
        // anything enables it.
        s.Ad = Build.Add<AdView>("AdView", root, false);
        s.Ad.canvasGroup = s.Ad.gameObject.AddComponent<CanvasGroup>();
        // Build.Field walks up the base types to find the private field and throws
        // MissingFieldException if no type declares that name.
        Build.Field(s.Ad, "adImage", Build.Add<Image>("Image", s.Ad.transform));
        Build.Field(s.Ad, "openButton", Build.Button("Open", s.Ad.transform));
        var ads = Build.Add<AdManager>("AdManager", root);
        ads.adView = s.Ad;

        // Title, extra page and sign-in
        s.Extra = Build.Add<HLExtraPage>("Extra", root, false);
        s.Title = Build.Add<HLTitleScenario>("Title", root, false);
        // Panel returns the LayoutPanel and, through the out parameter, the active PcView object
        // beneath it, which receives the TitleView component.
        s.Title.LayoutPanel = Panel(s.Title.transform, layout, out var titleObject);
        s.TitleView = titleObject.AddComponent<TitleView>();
        var tv = s.TitleView;
        // TitleView gets the engine and each screen it opens through these fields. The screens are
        // separate inactive objects under the root, not children of the title.
        tv.Engine = s.Engine;
        tv.canvasGroup = tv.GetComponent<CanvasGroup>();
        tv.mainGame = Build.Add<UtageUguiMainGame>("MainGame", root, false);
        tv.config = Build.Add<UtageUguiConfig>("Config", root, false);
        tv.load = Build.Add<UtageUguiSaveLoad>("SaveLoad", root, false);
        tv.gallery = Build.Add<UtageUguiGallery>("Gallery", root, false);
        tv.download = Build.Add<UtageUguiLoadWait>("LoadWait", root, false);
        tv.extra = s.Extra;
        s.Title.LayoutPanel.PcView = tv;
        // Playmode is a child of the title view, so it is shown and hidden together with the
        // title.
        s.Playmode = Build.Add<Playmode>("Playmode", tv.transform);
        s.Playmode.engine = s.Engine;
        tv.playmode = s.Playmode;
        // The trial branch starts active with its Login button, while the logged-in branch starts
        // inactive.
        s.Playmode.trialMode = Build.Object("Trial", s.Playmode.transform);
        Build.Button("Login", s.Playmode.trialMode.transform, s.Playmode.ShowLoginDialog);
        s.Playmode.loginMode = Build.Object("LoggedIn", s.Playmode.transform, false);
        s.SteamLogin = Build.Add<SteamLogin>("SteamLogin", root, false);
        s.SteamLogin.webViewTemp = Build.Add<UniWebView>("WebView", s.SteamLogin.transform, false);
        // The back button is a direct child of the root, not of the SteamLogin object, and it is
        // hidden until something activates it.
        s.SteamLogin.backBtn = Build.Button("Back", root).gameObject;
        s.SteamLogin.backBtn.SetActive(false);
        s.Playmode.steamLogin = s.SteamLogin;

        // Stand mode
        s.StandMode = Build.Add<AdvStandMode>("StandMode", root, false);
        BuildStandMode(s, layout);
        tv.standmode = s.StandMode;
        // These listeners are bound to the screen instances, which are still inactive; the buttons
        // only act once the scene is running.
        tv.continueButton = Build.Button("Continue", tv.transform, tv.load.Open);
        tv.galleryButton = Build.Button("Gallery", tv.transform, tv.gallery.Open);
        // The stand mode button hides the title view first and then opens the stand mode.
        tv.standmodeButton = Build.Button("StandModeButton", tv.transform, () =>
        {
            tv.Hide();
            s.StandMode.Open();
        });

        // CG mode in the gallery: one variant item with its value page
        var cg = Build.Add<CgMode>("CgMode", tv.gallery.transform);
        cg.engine = s.Engine;
        var cgItem = Build.Add<CgModeTaggedDiffItem>("face", cg.transform);
        cgItem.tagName = "face";
        cgItem.cgMode = cg;
        // diffValues and texts are parallel lists: index 0 pairs the first diff value with the
        // label "01". curDiffValue and the starting text both point at that first entry.
        cgItem.diffValues = new List<string> { "cg01_a", "cg01_b", "cg01_c" };
        cgItem.texts = new List<string> { "01", "02", "03" };
        cgItem.curDiffValue = "cg01_a";
        cgItem.text = Build.Text("Text", cgItem.transform, "01");
        cgItem.prevButton = Build.Button("Prev", cgItem.transform, cgItem.OnPrevButtonClick);
        cgItem.nextButton = Build.Button("Next", cgItem.transform, cgItem.OnNextButtonClick);
        Build.Button("Value", cgItem.transform, cgItem.OnValueButtonClick);
        // The value page starts hidden. Its list clones a button prefab that sits under its own
        // inactive Prefabs root.
        cgItem.ValuePage = Build.Add<CgModeDiffValuePage>("ValuePage", cg.transform, false);
        cgItem.ValuePage.listView = List("List", cgItem.ValuePage.transform, ButtonPrefab("Item").gameObject);

        // Comments
        BuildComments(s, root, layout, config, serverUrl);

        // HLSystem and the scenario command targets
        s.System = Build.Add<HLSystem>("HLSystem", root);
        s.System.engine = s.Engine;
        s.System.graphicManager = Build.Object("GraphicManager", root);
        // Each layer name gets two nested objects of the same name under GraphicManager, with a
        // Sprite holding a RawImage at the bottom.
        foreach (var layer in new[] { "颜Layer", "颜Layer2", "BgLayer" })
        {
            var sprite = Build.Object("Sprite", Build.Object(layer, Build.Object(layer, s.System.graphicManager.transform).transform).transform);
            sprite.AddComponent<RawImage>();
        }
        // The caution page starts inactive; its Close button calls the page's own Close.
        s.System.caution = Build.Add<CautionPage>("Caution", root, false);
        Build.Button("Close", s.System.caution.transform, s.System.caution.Close);
        s.System.danmuPage = s.DanmuPage;
        s.System.playMode = s.Playmode;
        s.CommandExtend = Build.Add<AdvCommandExtend>("AdvCommandExtend", root);
        // The sprite camera carries a Blur child, and that child also holds a Bloom. The camera
        // object is given both to the command extension and to the image effect.
        var camera = Build.Add<Camera>("SpriteCamera", root);
        Build.Add<Blur>("Blur", camera.transform).gameObject.AddComponent<Bloom>();
        s.CommandExtend.SpriteCameraGameObject = camera.gameObject;
        s.CommandExtend.VideoGallery = Build.Object("VideoGallery", root);
        var viewer = Build.Add<CharacterScrollViewer>("CharacterScrollViewer", root);
        // SetContent activates only the content whose object name matches its id. All three start
        // active until the first call.
        viewer.contents = new List<GameObject> { Build.Object("中", viewer.transform), Build.Object("左", viewer.transform), Build.Object("右", viewer.transform) };
        s.CommandExtend.characterScrollViewer = viewer;
        // Scenario commands and the stand mode share this single viewer instance.
        s.StandMode.characterScrollViewer = viewer;
        s.ImageEffect = s.CommandExtend.gameObject.AddComponent<HLImageEffect>();
        s.ImageEffect.engine = s.Engine;
        s.ImageEffect.spriteCamera = camera;
        s.ImageEffect.graphicManager = s.System.graphicManager;

        // HLEngine is given the managers only after BuildComments, so DanmakuManager is already
        // set.
        hl.PopupManager = s.Popups;
        hl.AdManager = ads;
        hl.Title = s.Title;
        hl.DanmakuManager = s.Danmaku;

        // Activating the root enables every object that was created active. Only then does the
        // title open.
        root.gameObject.SetActive(true);
        s.Title.Open();
        return s;
    }

    /// <summary>
    /// Fills the stand mode's panel and view. It reads s.StandMode, s.Title, s.Extra and s.Engine,
    /// so those must be set before it runs, and it sets s.StandModeView.
    /// </summary>
    static void BuildStandMode(MainScene s, LayoutManager layout)
    {
        var sm = s.StandMode;
        // Resources.Load returns null when no text asset named standmode exists.
        sm.standmodeConfig = Resources.Load<TextAsset>("standmode");
        sm.engine = s.Engine;
        sm.title = s.Title;
        sm.extra = s.Extra;
        sm.Panel = Panel(sm.transform, layout, out var viewObject);
        var v = s.StandModeView = viewObject.AddComponent<StandModeView>();
        sm.Panel.PcView = v;
        // Each name toggle is added to the indexed group in order. Its
        // AdvStandModeTaggedCharacterName carries the same string as its object name.
        v.namesGroup = Build.Add<UguiToggleGroupIndexed>("Names", v.transform);
        foreach (var name in new[] { "迟菓", "夏葵" })
        {
            var toggle = Build.Toggle(name, v.namesGroup.transform);
            toggle.gameObject.AddComponent<AdvStandModeTaggedCharacterName>().nameTag = name;
            v.namesGroup.toggles.Add(toggle);
        }
        v.diffView = Build.Add<StandModeDiffView>("DiffView", v.transform);
        v.diffViewRectTransform = (RectTransform)v.diffView.transform;
        // These two numbers are only stored on the view.
        v.debugDiffShowX = 600;
        v.debugDiffShowY = -200;
        // One value page is shared by all seven selectors.
        var page = Build.Add<StandModeDiffValuePage>("ValuePage", v.transform, false);
        page.listView = List("List", page.transform, ButtonPrefab("Item").gameObject);
        var items = new Dictionary<string, AdvStandModeTaggedDiffItem>();
        foreach (var tag in new[] { "pose", "level", "dress", "action", "face", "bg", "time" })
        {
            // The tag serves as the object name, the tagName and the dictionary key.
            // StandModeView.UpdateText later finds a selector by comparing tagName with the tag it
            // is given.
            var item = items[tag] = Build.Add<AdvStandModeTaggedDiffItem>(tag, v.diffView.transform);
            item.tagName = tag;
            item.standMode = sm;
            item.ValuePage = page;
            item.text = Build.Text("Text", item.transform);
            item.prevButton = Build.Button("Prev", item.transform, item.OnPrevButtonClick);
            item.nextButton = Build.Button("Next", item.transform, item.OnNextButtonClick);
            Build.Button("Value", item.transform, item.OnValueButtonClick);
        }
        // The selectors are also held in named fields so StandModeView can reach each one
        // directly.
        v.diffView.pose = items["pose"];
        v.diffView.level = items["level"];
        v.diffView.dress = items["dress"];
        v.diffView.action = items["action"];
        v.diffView.face = items["face"];
        v.diffView.bg = items["bg"];
        v.diffView.time = items["time"];
        // The debug panel starts inactive.
        v.debugUI = Build.Object("Debug", v.transform, false);
        // ButtonPrefab builds a Button with a child named Text through Build.Button, so the
        // Find("Text") lookup below succeeds.
        var debugItem = ButtonPrefab("DebugItem").gameObject;
        var debugButton = debugItem.AddComponent<HLUguiDebugButtonItem>();
        debugButton.button = debugItem.GetComponent<Button>();
        debugButton.text = debugItem.transform.Find("Text").GetComponent<Text>();
        // Both debug grids clone the same debug button prefab.
        v.actionGridPage = Grid("ActionGrid", v.debugUI.transform, debugItem);
        v.faceGridPage = Grid("FaceGrid", v.debugUI.transform, debugItem);
        var info = v.infoItem = Build.Add<AdvStandModeInfoItem>("Info", v.debugUI.transform);
        info.poseText = Build.Text("Pose", info.transform);
        info.dressText = Build.Text("Dress", info.transform);
        info.faceText = Build.Text("Face", info.transform);
        info.actionText = Build.Text("Action", info.transform);
        // Each copy button is wired to the info item's matching handler.
        info.poseButton = Build.Button("CopyPose", info.transform, info.OnPoseButtonClick);
        info.dressButton = Build.Button("CopyDress", info.transform, info.OnDressButtonClick);
        info.faceButton = Build.Button("CopyFace", info.transform, info.OnFaceButtonClick);
        info.actionButton = Build.Button("CopyAction", info.transform, info.OnActionButtonClick);
        Build.Button("BackToExtra", v.transform, sm.BackToExtra);
        Build.Button("BackToTitle", v.transform, sm.BackToTitle);
    }

    /// <summary>
    /// Builds the comment manager, its item prefab and the comment page with its edit, setting and
    /// history subviews. It sets s.Danmaku and s.DanmuPage.
    /// </summary>
    static void BuildComments(MainScene s, Transform root, LayoutManager layout, AdvConfig config, string serverUrl)
    {
        var m = s.Danmaku = Build.Add<AdvDanmakuManager>("Danmaku", root);
        m.engine = s.Engine;
        m.config = config;
        // The CanvasGroup, file manager, database and network manager all sit on the manager's own
        // object.
        m.danmakuCanvas = m.gameObject.AddComponent<CanvasGroup>();
        m.filterTextAsset = Resources.Load<TextAsset>("danmaku_filter");
        m.FileManager = m.gameObject.AddComponent<DanmakuFileManager>();
        m.database = m.gameObject.AddComponent<DanmakuDatabase>();
        m.danmakuNetworkManager = m.gameObject.AddComponent<DanmakuNetworkManager>();
        // Both endpoints are built by plain string concatenation, so serverUrl must end with a
        // slash for the paths to join.
        m.GetURL = serverUrl + "danmaku/get";
        m.SendURL = serverUrl + "danmaku/post";
        // The item prefab lives under a separate inactive root named Prefabs, which the host's
        // snapshot skips.
        var prefabs = Build.Object("Prefabs", root, false).transform;
        var item = Build.Add<Text>("DanmuItem", prefabs);
        item.fontSize = 30;
        item.rectTransform.sizeDelta = new Vector2(0, 40);
        item.gameObject.AddComponent<AdvDanmuItem>();
        m.itemPrefab = item.gameObject;

        var page = s.DanmuPage = Build.Add<HLDanmuPage>("DanmuPage", root);
        page.Engine = s.Engine;
        page.ScenarioPlayer = s.Engine.ScenarioPlayer;
        page.Manager = m;
        page.LayoutPanel = Panel(page.transform, layout, out var viewObject);
        var view = viewObject.AddComponent<DanmakuView>();
        page.LayoutPanel.PcView = view;
        // The On button turns comments off. The Off button turns them back on and starts hidden,
        // so only On can be clicked at first.
        page.onButton = Build.Button("On", page.transform, () =>
        {
            page.SetDanmakuEnabled(false);
            page.TurnOff();
        });
        page.offButton = Build.Button("Off", page.transform, () =>
        {
            page.SetDanmakuEnabled(true);
            page.TurnOn();
        });
        page.offButton.gameObject.SetActive(false);
        Build.Button("EditButton", page.transform, page.ShowEdit);
        // The toggle passes its new bool straight to ShowSetting.
        Build.Toggle("SettingToggle", page.transform, page.ShowSetting);
        Build.Button("HistoryButton", page.transform, page.ShowHistory);

        // The edit, setting and history subviews all start inactive under the comment view.
        var edit = view.Edit = Build.Add<DanmakuEdit>("Edit", view.transform, false);
        edit.page = page;
        edit.LayoutManager = layout;
        edit.contentInput = Build.Add<InputField>("Input", edit.transform);
        edit.contentInput.onValueChanged.AddListener(edit.OnInputTextValueChanged);
        edit.sendButton = Build.Button("Send", edit.transform, edit.Send);
        Build.Button("Close", edit.transform, page.CloseEdit);
        Build.Button("Color", edit.transform, edit.ChangeFontColor);
        edit.colorPalleteView = Build.Object("Palette", edit.transform, false);
        // The palette has twelve toggles, and the handler receives the index of the chosen one.
        edit.colorPalleteGroup = Group("Colors", edit.colorPalleteView.transform, 12, edit.OnColorPalleteValueChanged);

        var setting = view.Setting = Build.Add<DanmakuSetting>("Setting", view.transform, false);
        setting.manager = m;
        setting.config = config;
        setting.opacitySlider = Build.Add<Slider>("Opacity", setting.transform);
        // The opacity slider keeps the Slider default range of 0 to 1.
        setting.opacitySlider.onValueChanged.AddListener(setting.OnOpacitySliderValueChanged);
        setting.moveDurationSlider = Build.Add<Slider>("Speed", setting.transform);
        // The speed slider is limited to values from 5 to 20.
        setting.moveDurationSlider.minValue = 5;
        setting.moveDurationSlider.maxValue = 20;
        setting.moveDurationSlider.onValueChanged.AddListener(setting.OnSpeedSliderValueChanged);
        // The display area and font size groups each have three toggles, named with a trailing
        // index such as Area0 to Area2.
        setting.displayAreaGroup = Group("Area", setting.transform, 3, setting.OnDisplayAreaGroupValueChanged);
        setting.fontSizeGroup = Group("FontSize", setting.transform, 3, setting.OnFontSizeGroupValueChanged);
        setting.colorFontToggle = Build.Toggle("ColorFont", setting.transform, setting.OnColorFontToggleValueChanged);

        var history = view.History = Build.Add<DanmakuHistory>("History", view.transform, false);
        Build.Button("Close", history.transform, page.CloseHistory);
        // The history has a layout panel of its own. Its PcView gets the history view, which holds
        // the theme panel.
        history.LayoutPanel = Panel(history.transform, layout, out var historyObject);
        var historyView = historyObject.AddComponent<DanmakuHistoryView>();
        history.LayoutPanel.PcView = historyView;
        var themes = historyView.ThemePanel = Build.Add<ThemePanel>("Themes", historyView.transform, false);
        themes.DarkView = Theme("Dark", themes.transform);
        themes.LightView = Theme("Light", themes.transform);
    }

    /// <summary>
    /// Makes one inactive history theme with its own log item prefab, a list that clones that
    /// prefab, and a hidden no-data object.
    /// </summary>
    static DanmakuHistoryTheme Theme(string name, Transform parent)
    {
        var theme = Build.Add<DanmakuHistoryTheme>(name, parent, false);
        // This Prefabs object is a child of the theme, not a root, so Build.Roots does not record
        // it.
        var item = Build.Add<DanmakuUguiLogItem>("LogItem", Build.Object("Prefabs", theme.transform, false).transform);
        item.nameText = Build.Text("Name", item.transform);
        item.contentText = Build.Text("Content", item.transform);
        item.timeText = Build.Text("Time", item.transform);
        item.bg1 = Build.Object("bg1", item.transform);
        item.bg2 = Build.Object("bg2", item.transform);
        theme.ListView = List("List", theme.transform, item.gameObject);
        theme.noData = Build.Object("NoData", theme.transform, false);
        return theme;
    }

    /// <summary>
    /// Makes a LayoutPanel tied to the shared layout manager. It passes back the active PcView
    /// child, which the caller gives a view component and assigns as the panel's PcView.
    /// </summary>
    static LayoutPanel Panel(Transform parent, LayoutManager layout, out GameObject view)
    {
        var panel = Build.Add<LayoutPanel>("Panel", parent);
        panel.LayoutManager = layout;
        view = Build.Object("PcView", panel.transform);
        return panel;
    }

    /// <summary>
    /// Adds count toggles named name plus index. With name "Area" and count 3, they are Area0,
    /// Area1 and Area2, and the listener receives that index.
    /// </summary>
    static UguiToggleGroupIndexed Group(string name, Transform parent, int count, UnityEngine.Events.UnityAction<int> onChanged)
    {
        var group = Build.Add<UguiToggleGroupIndexed>(name, parent);
        for (int i = 0; i < count; i++)
        {
            group.toggles.Add(Build.Toggle(name + i, group.transform));
        }
        group.OnValueChanged.AddListener(onChanged);
        return group;
    }

    static ScrollListView List(string name, Transform parent, GameObject itemPrefab)
    {
        var list = Build.Add<ScrollListView>(name, parent);
        list.itemPrefab = itemPrefab;
        // The list's content is an active child object created for it.
        list.content = Build.Object("Content", list.transform).transform;
        return list;
    }

    static HLUguiGridPage Grid(string name, Transform parent, GameObject itemPrefab)
    {
        var grid = Build.Add<HLUguiGridPage>(name, parent);
        grid.itemPrefab = itemPrefab;
        grid.grid = Build.Object("Grid", grid.transform).transform;
        return grid;
    }

    /// <summary>
    /// Every call makes a new inactive Prefabs root holding one button, so each list or grid gets
    /// its own prefab copy.
    /// </summary>
    static Button ButtonPrefab(string name)
    {
        return Build.Button(name, Build.Object("Prefabs", null, false).transform);
    }

    static InfoItem Info(string key, string title)
    {
        // The key is what popups are requested by, and the title is the displayed text. Bottom and
        // icon get fresh sprites rather than loaded assets.
        return new InfoItem { key = key, title = title, bottom = new Sprite(), icon = new Sprite() };
    }

    /// <summary>
    /// Makes an inactive popup that hides itself two seconds after being shown. It has the given
    /// number of image slots and one label of font size 32.
    /// </summary>
    static UIPopup Popup(string name, Transform parent, int images)
    {
        var popup = Build.Add<UIPopup>(name, parent, false);
        popup.PopupName = name;
        popup.AutoHideAfterShow = true;
        popup.AutoHideAfterShowDelay = 2;
        for (int i = 0; i < images; i++)
        {
            popup.Data.Images.Add(Build.Add<Image>("Image" + i, popup.transform));
        }
        var label = Build.Add<TextMeshProUGUI>("Label", popup.transform);
        label.fontSize = 32;
        popup.Data.Labels.Add(label.gameObject);
        return popup;
    }

    /// <summary>
    /// Makes an inactive yes/no popup. The yes and no button labels are the Text children that
    /// Build.Button creates, found by name.
    /// </summary>
    static void Dialog(string name, Transform parent)
    {
        var popup = Build.Add<UIPopup>(name, parent, false);
        popup.PopupName = name;
        var d = popup.gameObject.AddComponent<UIYesNoDialog>();
        d.titleText = Build.Text("Title", popup.transform);
        d.messageText = Build.Text("Message", popup.transform);
        d.yesButton = Build.Button("Yes", popup.transform);
        d.noButton = Build.Button("No", popup.transform);
        d.yesText = d.yesButton.transform.Find("Text").GetComponent<Text>();
        d.noText = d.noButton.transform.Find("Text").GetComponent<Text>();
    }
}
