/*
 * Plain data for one pose of a character, filled from the JSON config; AdvStandMode uses the first
 * entry of each list as the default.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdvStandModeCharacterPose
{
    public string name = "";
    public string poseName = "";
    public string defaultLevel = "";
    public bool disableYMove;
    public List<string> levels = new List<string>();
    public List<string> dresses = new List<string>();
    public List<string> actions = new List<string>();
    public List<string> faces = new List<string>();
}
