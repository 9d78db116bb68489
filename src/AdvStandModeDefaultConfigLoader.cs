/*
 * Reads a JSON file synchronously with File.ReadAllText and deserializes it with Json.NET into
 * AdvStandModeDefaultConfig. That config maps each character key to its name, its levels and a
 * disableYMove flag; read and parse errors propagate out of the constructor.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class AdvStandModeDefaultConfigLoader
{
    public AdvStandModeDefaultConfig config;
    public AdvStandModeDefaultConfigLoader(string path)
    {
        string json = File.ReadAllText(path);
        config = JsonConvert.DeserializeObject<AdvStandModeDefaultConfig>(json);
    }

    
}

public class AdvStandModeDefaultConfig
{
    public Dictionary<string, AdvStandModeDefaultLevelData> characters;
    public List<string> timelist = new List<string>(); // 时间: 朝 昼 夜
    public List<List<string>> bglist;
}

public class AdvStandModeDefaultLevelData
{
    public string name;
    public List<string> levels;
    public bool disableYMove = false;
}
