/*
 * Defines the JSON shapes posted when a user sends a comment. One is a signed envelope with data
 * and sig keys. The other is the comment payload, whose fields serialize under short keys such as
 * scn, txt and col.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;


namespace Utage.HL.AdvDanmu
{
    class DanmakuPostJsonData
    {
        [JsonProperty(PropertyName = "data")]
        public DanmakuUserSendData Data;

        [JsonProperty(PropertyName = "sig")]
        public string Signature;

        /// <summary>
        /// Kept out of the serialized body, so the target address travels apart from the JSON.
        /// </summary>
        [JsonIgnore]
        public string Url = "";
    }

    public class DanmakuUserSendData
    {
        [JsonProperty(PropertyName = "label")]
        public string Label = "";

        [JsonProperty(PropertyName = "scn")]
        public int ScenarioId;

        [JsonProperty(PropertyName = "stid")]
        public int SteamId;
        
        [JsonProperty(PropertyName = "stn")]
        public string SteamName = "";

        [JsonProperty(PropertyName = "txt")]
        public string Content = "";

        [JsonProperty(PropertyName = "col")]
        public DanmakuColor Color = DanmakuColor.White;

        [JsonProperty(PropertyName = "time")]
        public int Time;

        [JsonProperty(PropertyName = "nonce")]
        public string Nonce;
    }
}
