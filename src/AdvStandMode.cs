/*
 * Drives a stand-mode viewer that shows one character's full figure over a background and lets the
 * user step through poses, levels, dresses, actions, faces, backgrounds and times of day. OnOpen
 * parses the JSON config into per-character pose lists and background variants, then shows a fixed
 * starting character. Each change is written into engine parameters first and a scenario label is
 * jumped to afterwards, so the scenario reads the new values. Selector widgets report changes
 * through OnTaggedDiffItemValueChanged, and the current selection lives in the current* fields,
 * which the debug info panel and grids mirror.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Utage;
using HLAdv;
using UguiExtension.MultiLayoutView;
using Newtonsoft.Json;

public class AdvStandMode : UguiView
{
    public TextAsset standmodeConfig;
    public AdvEngine engine;
    public LayoutPanel Panel;
    protected StandModeView view;
    public StandModeView View
    {
        get
        {
            if (view == null)
            {
                view = Panel.CurrentLayoutView() as StandModeView;
            }
            return view;
        }
    }

    public CharacterScrollViewer characterScrollViewer;

    public HLTitleScenario title;
    public HLExtraPage extra;

    public bool isDebug;

    /// <summary>
    /// Pages that UpdateDebugUI rebuilds the debug action and face grids at.
    /// </summary>
    protected int lastActionPage;
    protected int lastFacePage;
    
    private AdvStandModeConfig config;
    /// <summary>
    /// Maps a character key to that character's poses; the first pose is the one used when a
    /// character is first shown.
    /// </summary>
    private Dictionary<string, List<AdvStandModeCharacterPose>> characters;
    private List<AdvStandModeCharacterPose> currentPoses;
    private AdvStandModeCharacterPose currentPose;

    private List<string> timelist;
    /// <summary>
    /// One list per background, holding its time-of-day variants: the time branch reads index 0 for
    /// am, 1 for pm and 2 for n.
    /// </summary>
    private List<List<string>> bglist;

    /// <summary>
    /// Variants of the chosen background. currentBg is the variant shown now, and it stays null
    /// after OnOpen until a bg or time change sets it.
    /// </summary>
    private List<string> currentBgDiffs;
    private string currentBg;

    /// <summary>
    /// Engine parameter names the stand-mode scenarios read; they are set before each JumpScenario.
    /// </summary>
    private const string ParamKeyName = "standmode_chara_name";
    private const string ParamKeyLevel = "standmode_chara_level";
    private const string ParamKeyDress = "standmode_chara_dress";
    private const string ParamKeyAction = "standmode_chara_action";
    private const string ParamKeyFace = "standmode_chara_face";
    private const string ParamKeyTime = "standmode_chara_time";
    private const string ParamKeyBg = "standmode_bg_name";
    private const string ParamKeyPrevBg = "standmode_bg_prev_name";

    /// <summary>
    /// Scenario labels jumped to after the matching parameters change; when isDebug is set, the
    /// Debug* labels replace the figure and level ones.
    /// </summary>
    private const string ScenarioStandModeFace = "StandModeFace";
    private const string ScenarioStandModeFg = "StandModeFg";
    private const string ScenarioStandModeFgLevel = "StandModeLevel";

    private const string DebugScenarioStandModeFg = "DebugStandModeFg";
    private const string DebugScenarioStandModeFgLevel = "DebugStandModeLevel";

    private const string ScenarioStandModeDress = "StandModeDress";
    private const string ScenarioStandModeAction = "StandModeAction";
    private const string ScenarioStandModeBg = "StandModeBg";

    List<string> characterNames;
    
    void Start()
    {
        View.namesGroup.CurrentIndex = 0;

        View.namesGroup.OnValueChanged.AddListener(OnNameGroupIndexValueChanged);
    }

    public void OnOpen()
    {
        this.gameObject.SetActive(true);
        Panel.Open();

        View.namesGroup.CurrentIndex = 0;
        View.namesGroup.CurrentIndex = 0;

        string json = standmodeConfig.text;
        // Json.NET fills the config. bglist needs at least one entry, because bglist[0] is read
        // below.
        config = JsonConvert.DeserializeObject<AdvStandModeConfig>(json);
        characters = config.characters;

        timelist = config.timelist;
        bglist = config.bglist;

        characterNames = new List<string>(characters.Keys);

        currentPose = null;
        currentBg = null;
        currentBgDiffs = bglist[0]; // 默认
        // The view fills the time list again for the default background; it keeps one that has values.
        View.diffView.time.diffValues = null;
        // Opens on a fixed character key, which must be in characters; currentPose was cleared
        // above, so InitCharacter runs.
        ShowCharacter("迟菓");
    }

    private void UpdateUI()
    {
        // Debug mode rebuilds the action and face grids for the current pose and moves the diff
        // view to the debug position; otherwise only the debug UI is hidden.
        if (isDebug)
        {
            View.isDebugMode = true;
            View.debugUI.SetActive(true);

            View.actionGridPage.ClearItems();
            View.faceGridPage.ClearItems();

            View.diffViewRectTransform.anchoredPosition = new Vector2(View.debugDiffShowX, View.debugDiffShowY);
            UpdateDebugUI();
        }
        else
        {
            View.debugUI.SetActive(false);
        }
    }

    protected virtual void UpdateDebugUI()
    {
        // Grid sizes come from the current pose and the item callbacks index the same lists, so
        // the grids must be rebuilt whenever currentPose changes, as UpdateUI does.
        View.actionGridPage.Init(currentPose.actions.Count, CallBackCreateActionDiffItem);
        View.actionGridPage.CreateItems(lastActionPage);

        View.faceGridPage.Init(currentPose.faces.Count, CallBackCreateFaceDiffItem);
        View.faceGridPage.CreateItems(lastFacePage);

    }

    protected virtual void CallBackCreateActionDiffItem(GameObject go, int index)
    {

        string action = currentPose.actions[index];

        go.GetComponent<HLUguiDebugButtonItem>().Init(action, OnTapActionDiffItem, index);
    }

    protected virtual void CallBackCreateFaceDiffItem(GameObject go, int index)
    {

        string face = currentPose.faces[index];
        go.GetComponent<HLUguiDebugButtonItem>().Init(face, OnTapFaceDiffItem, index);
    }

    public virtual void OnTapActionDiffItem(HLUguiDebugButtonItem item)
    {
        // The field is set before JumpScenario so that the debug info shows the new action.
        currentAction = currentPose.actions[item.Index];
        engine.Param.SetParameter<string>(ParamKeyAction, currentAction);
        JumpScenario(ScenarioStandModeAction);
        Debug.Log("Change to action: " + currentPose.actions[item.Index]);
    }

    public virtual void OnTapFaceDiffItem(HLUguiDebugButtonItem item)
    {
        currentFace = currentPose.faces[item.Index];
        engine.Param.SetParameter<string>(ParamKeyFace, currentFace);
        JumpScenario(ScenarioStandModeFace);
        Debug.Log("Change to face: " + currentPose.faces[item.Index]);
    }

    public void ShowCharacter(string name)
    {
        // InitCharacter runs only when no pose is set; otherwise the current selections are pushed
        // to the engine again unchanged.
        if (currentPose == null)
        {
            InitCharacter(name);
        }

        // All five parameters go to the engine before the jump, so the figure scenario reads a
        // consistent set.
        UpdateParam();
        if (isDebug)
        {
            JumpScenario(DebugScenarioStandModeFg);
        }
        else
        {
            JumpScenario(ScenarioStandModeFg);
        }
        UpdateUI();
    }

    string currentName;
    int currentLevel;
    string currentDress;
    string currentAction;
    string currentFace;
    private void InitCharacter(string name)
    {
        // Throws KeyNotFoundException for an unknown key. The first pose's levels, dresses, faces
        // and actions each need at least one entry.
        currentPoses = characters[name];
        currentPose = currentPoses[0];

        // currentLevel stays 0 here and is only sent as ParamKeyLevel; later level changes go
        // through currentName, which holds the level entry itself.
        currentLevel = 0;
        currentName = currentPose.levels[currentLevel];
        currentDress = currentPose.dresses[0];
        currentFace = currentPose.faces[0];
        currentAction = currentPose.actions[0];

        UpdateView(currentPoses);
    }

    private void UpdateParam()
    {
        engine.Param.SetParameter<string>(ParamKeyName, currentName);
        engine.Param.SetParameterInt(ParamKeyLevel, currentLevel);
        engine.Param.SetParameter<string>(ParamKeyDress, currentDress);
        engine.Param.SetParameter<string>(ParamKeyAction, currentAction);
        engine.Param.SetParameter<string>(ParamKeyFace, currentFace);
    }

    List<string> poseKeys = new List<string>();
    /// <summary>
    /// poseKeys is rebuilt in the order of currentPoses, so a pose name's index in poseKeys is its
    /// index in currentPoses, which the pose branch relies on.
    /// </summary>
    private void UpdateView(List<AdvStandModeCharacterPose> poses)
    {
        // 更新pose提示文本
        poseKeys = new List<string>();
        for (var i = 0; i < currentPoses.Count; i++)
        {
            AdvStandModeCharacterPose characterPose = currentPoses[i];
            poseKeys.Add(characterPose.poseName);
        }

        View.Init(currentPose, poseKeys, config);

        // 默认初始化bg第一张
        if (string.IsNullOrEmpty(this.currentBg))
        {
            View.UpdateBgValue(0);
        }
    }

    protected virtual void OnClose()
    {
        // Clearing the cached view makes the next View access fetch it from the panel again.
        view = null;
        extra.TitleOpenType = TitleOpenType.Game;

        // Resets the engine's background parameter to the first variant of the first background
        // for the next open.
        currentBgDiffs = bglist[0];
        string defaultBg = currentBgDiffs[0];
        engine.Param.SetParameterString(ParamKeyBg, defaultBg);
    }

    private void JumpScenario(string label)
    {
        // In debug mode the info panel is refreshed after every jump from the current* fields, so
        // callers set those fields first.
        engine.JumpScenario(label);
        if (isDebug)
        {
            UpdateDebugInfo();
        }
    }

    private void UpdateDebugInfo()
    {
        View.infoItem.ActionValue = currentAction;
        View.infoItem.FaceValue = currentFace;
        View.infoItem.DressValue = currentDress;
        View.infoItem.PoseValue = currentName;
    }

    public void OnTaggedDiffItemValueChanged(string tagName, string value)
    {
        // Each tag stores its value, writes its engine parameter and jumps to the matching
        // scenario; the pose and bg tags also update the view.
        if (tagName == "face")
        {
            currentFace = value;
            engine.Param.SetParameter<string>(ParamKeyFace, currentFace);
            JumpScenario(ScenarioStandModeFace);
        }
        else if (tagName == "action")
        {
            currentAction = value;
            engine.Param.SetParameter<string>(ParamKeyAction, currentAction);
            JumpScenario(ScenarioStandModeAction);
        }
        else if (tagName == "dress")
        {
            currentDress = value;
            engine.Param.SetParameter<string>(ParamKeyDress, currentDress);
            JumpScenario(ScenarioStandModeDress);
        }
        else if (tagName == "pose")
        {
            var name = currentPose.poseName;
            // The new pose takes the level at the same index as the current one, so its levels
            // list needs at least that many entries; a name missing from levels gives -1 and
            // throws.
            var nameLevel = currentPose.levels.IndexOf(currentName);
            if (!name.Equals(value))
            {
                // value must be one of poseKeys, and its index there is the same index in
                // currentPoses.
                var index = poseKeys.IndexOf(value);
                currentPose = currentPoses[index];
                currentName = currentPose.levels[nameLevel];
                // Dress, action and face start at the new pose's first entries, as the view shows.
                currentDress = currentPose.dresses[0];
                currentAction = currentPose.actions[0];
                currentFace = currentPose.faces[0];
                UpdateParam();
                if (isDebug)
                {
                    JumpScenario(DebugScenarioStandModeFg);
                }
                else
                {
                    JumpScenario(ScenarioStandModeFg);
                }
                // The view is rebuilt for the new pose and its pose and level labels are set;
                // UpdateUI then rebuilds the debug grids from the new lists.
                View.Init(currentPose, poseKeys, config);
                View.UpdateText("pose", value);
                View.UpdateText("level", currentName);
                UpdateUI();
            }
        }
        else if (tagName == "bg")
        {

            // On the first background change the starting background is read back from the engine
            // and saved as the previous one too.
            if (currentBg == null)
            {
                currentBg = engine.Param.GetParameterString(ParamKeyBg);
                engine.Param.SetParameter<string>(ParamKeyPrevBg, currentBg);
            }
            else
            {
                engine.Param.SetParameter<string>(ParamKeyPrevBg, currentBg);
            }



            // The value is a one-based label such as "03", which parses to 3 and selects
            // bglist[2].
            var index = int.Parse(value) - 1;
            currentBgDiffs = bglist[index];
            currentBg = currentBgDiffs[0];
            // The time selector offers as many timelist entries as the background has variants. A
            // background {a, b} gets timelist[0] and timelist[1], shown as "01" and "02"; three or
            // more variants offer the whole timelist.
            if (currentBgDiffs.Count == 1)
            {
                View.diffView.time.Init(new List<string> { timelist[0] }, true);
            }
            else if (currentBgDiffs.Count == 2)
            {
                View.diffView.time.Init(new List<string> { timelist[0], timelist[1] }, true);
            }
            else
            {
                View.diffView.time.Init(timelist, true);
            }
            engine.Param.SetParameter<string>(ParamKeyBg, currentBg);
            JumpScenario(ScenarioStandModeBg);
            View.UpdateBgValue(index);
        }
        else if (tagName == "level")
        {
            // Only the name parameter changes; currentLevel and ParamKeyLevel keep their earlier
            // values.
            currentName = value;
            engine.Param.SetParameter<string>(ParamKeyName, currentName);
            if (isDebug)
            {
                JumpScenario(DebugScenarioStandModeFgLevel);
            }
            else
            {
                JumpScenario(ScenarioStandModeFgLevel);
            }
        }
        else if (tagName == "time")
        {
            // With a two-variant background, "n" keeps currentBg and ParamKeyTime as they were,
            // yet ParamKeyBg is written again and the background scenario still runs.
            if (value == "am")
            {
                currentBg = currentBgDiffs[0];
                engine.Param.SetParameter<string>(ParamKeyTime, "am");
            }
            else if (value == "pm" && currentBgDiffs.Count >= 2)
            {
                currentBg = currentBgDiffs[1];
                engine.Param.SetParameter<string>(ParamKeyTime, "pm");
            }
            else if (value == "n" && currentBgDiffs.Count >= 3)
            {
                currentBg = currentBgDiffs[2];
                engine.Param.SetParameter<string>(ParamKeyTime, "n");
            }
            engine.Param.SetParameter<string>(ParamKeyBg, currentBg);
            JumpScenario(ScenarioStandModeBg);
        }
    }

    // 底部角色名点击切换角色
    public void OnNameGroupIndexValueChanged(int index)
    {
        Toggle targetToggle = View.namesGroup.TogglesToArray[index];
        if (targetToggle == null)
            return;

        // The toggle's AdvStandModeTaggedCharacterName component supplies the character key that
        // is looked up in characters.
        string characterName = targetToggle.GetComponent<AdvStandModeTaggedCharacterName>().nameTag;

        // A different, known character clears currentPose so that ShowCharacter reinitializes from
        // that character's first pose; choosing the current character again also takes the else
        // branch and only logs.
        if (currentPose.name != characterName && characterNames.Contains(characterName))
        {
            currentPose = null;
            ShowCharacter(characterName);
        }
        else
        {
            Debug.LogWarning("Can not found Character " + characterName);
        }
    }


    public void BackToExtra()
    {
        engine.EndScenario();
        Close();

        extra.Open();
    }

    public void BackToTitle()
    {
        Close();
        engine.EndScenario();
        // The title page is set to open in Game mode before it is opened.
        title.OpenType = TitleOpenType.Game;
        title.Open();
    }
}
