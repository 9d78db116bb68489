/*
 * Serializable bundle of four strings, set together through the constructor and kept as public
 * fields so serializers can write them out.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using Utage;

[Serializable]
public class UploadParameter
{
    /// <summary>
    /// Arguments are copied to fields unchanged.
    /// </summary>
    public UploadParameter(string _steamId, string _gamePlatform,string _md5Info,string _archiveData)
    {
        steamId = _steamId;
        gamePlatform = _gamePlatform;
        md5Info = _md5Info;
        archiveData = _archiveData;
    }
    public string steamId;
    public string gamePlatform;
    public string md5Info;
    public string archiveData;

}
