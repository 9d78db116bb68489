/*
 * Holds a steam id and game platform name, both set by the constructor.
 */
using UnityEngine;

public class DownloadParameter  {
    public string steamId;
    public string gamePlatform;



    public DownloadParameter(string _steamId,string _gamePlatform) { 
        steamId = _steamId;
        gamePlatform = _gamePlatform;
    }
}
