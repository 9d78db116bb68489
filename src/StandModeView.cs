using System.Collections.Generic;
using UnityEngine;
using Utage;
using UguiExtension.MultiLayoutView;

/// <summary>
/// The seven prev/next selectors of the stand mode screen.
/// </summary>
public class StandModeDiffView : MonoBehaviour
{
    public AdvStandModeTaggedDiffItem pose;
    public AdvStandModeTaggedDiffItem level;
    public AdvStandModeTaggedDiffItem dress;
    public AdvStandModeTaggedDiffItem action;
    public AdvStandModeTaggedDiffItem face;
    public AdvStandModeTaggedDiffItem bg;
    public AdvStandModeTaggedDiffItem time;
}

/// <summary>
/// Layout of the stand mode screen: character names, diff selectors and the debug panel.
/// </summary>
public class StandModeView : LayoutView
{
    public UguiToggleGroupIndexed namesGroup;
    public bool isDebugMode;
    public GameObject debugUI;
    public HLUguiGridPage actionGridPage;
    public HLUguiGridPage faceGridPage;
    public RectTransform diffViewRectTransform;
    public float debugDiffShowX;
    public float debugDiffShowY;
    public AdvStandModeInfoItem infoItem;
    public StandModeDiffView diffView;

    /// <summary>
    /// Fills the selectors from a pose. The background keeps its value and the time list is only
    /// filled while it is empty, since both carry over between characters (an open empties it).
    /// </summary>
    public void Init(AdvStandModeCharacterPose pose, List<string> poseKeys, AdvStandModeConfig config)
    {
        diffView.pose.Init(poseKeys, false);
        diffView.level.Init(pose.levels, true);
        diffView.dress.Init(pose.dresses, true);
        diffView.action.Init(pose.actions, true);
        diffView.face.Init(pose.faces, true);

        diffView.bg.InitBg(config.bglist.Count);
        if (diffView.bg.CurDiffIndex >= 0)
        {
            diffView.bg.UpdateUI();
        }

        if (diffView.time.diffValues == null || diffView.time.diffValues.Count == 0)
        {
            diffView.time.Init(config.timelist, true);
        }
    }

    public void UpdateBgValue(int index)
    {
        diffView.bg.curDiffValue = diffView.bg.ConvertedIndexText(index);
        diffView.bg.UpdateUI();
    }

    public void UpdateText(string tag, string value)
    {
        AdvStandModeTaggedDiffItem[] items = { diffView.pose, diffView.level, diffView.dress, diffView.action, diffView.face, diffView.bg, diffView.time };
        foreach (AdvStandModeTaggedDiffItem item in items)
        {
            if (item != null && item.tagName == tag)
            {
                item.curDiffValue = value;
                item.UpdateUI();
                return;
            }
        }
    }
}
