/*
 * Helpers that load text from a Resources TextAsset, check whether a file exists, and parse
 * danmaku JSON into DanmakuJsonResponse.
 */
using System.IO;
using UnityEngine;
using Newtonsoft.Json;

namespace Utage.HL.AdvDanmu
{
    public class DanmakuFileManager : MonoBehaviour
    {
        public string saveDir;
        public string cacheDir;

        public string LoadFromResources(string path)
        {
            // Resources.Load returns null when no asset exists at path, and the next line then
            // throws NullReferenceException.
            var textAsset = Resources.Load<TextAsset>(path);
            return textAsset.text;
        }

        public bool Exist(string path)
        {
            return File.Exists(path);
        }

        public DanmakuJsonResponse ParseContent(string content)
        {
            return JsonConvert.DeserializeObject<DanmakuJsonResponse>(content);
        }

        void Start()
        {

        }
    }
}
