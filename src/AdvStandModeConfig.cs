using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Root of the JSON config asset; characters maps a character key to its poses.
/// </summary>
public class AdvStandModeConfig
{
    public Dictionary<string, List<AdvStandModeCharacterPose>> characters = new Dictionary<string, List<AdvStandModeCharacterPose>>();
    public List<string> timelist = new List<string>(); // 时间: 朝 昼 夜
    /// <summary>
    /// Each group lists one background's time variants in timelist order.
    /// </summary>
    public List<List<string>> bglist = new List<List<string>>(); // 背景差分: {朝, 昼, 夜}
}
