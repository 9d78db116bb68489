/*
 * Data shapes for danmaku entries and for the server replies that carry them, read and written
 * with Newtonsoft.Json. DanmakuJsonData is one entry tied to a scenario id and a time.
 * DanmakuJsonResponse wraps a status and a label with its item list. The short JsonProperty names
 * are the wire keys, so renaming a C# member keeps parsing intact but changing a PropertyName
 * breaks existing payloads. DanmakuDatabase stores these objects and rebuilds them, filling the
 * two JsonIgnore fields from its own columns.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Utage.HL.AdvDanmu
{
    public class DanmakuJsonData
    {
        [JsonProperty(PropertyName = "id")]
        public int DanmakuId;
        [JsonProperty(PropertyName = "scn")]
        public int ScenarioId;
        [JsonProperty(PropertyName = "time")]
        public int Time;
        [JsonProperty(PropertyName = "txt")]
        public string Content;
        /// <summary>
        /// Defaults to White, so a payload with no col key still gets a color; DanmakuDatabase
        /// stores it as its int value.
        /// </summary>
        [JsonProperty(PropertyName = "col")]
        public DanmakuColor Color = DanmakuColor.White;
        [JsonProperty(PropertyName = "stn")]
        public string SteamName;
        [JsonProperty(PropertyName = "star")]
        public bool IsStar;
        /// <summary>
        /// Never read from or written to JSON; DanmakuDatabase fills it from the Label column, and
        /// Insert takes the label as a separate argument instead of reading it here.
        /// </summary>
        [JsonIgnore]
        public string Label;
        [JsonIgnore] public bool IsCurrentUser;
    }

    /// <summary>
    /// Empty subclasses that only give names to a list of entries and to a map from int keys to
    /// such lists.
    /// </summary>
    public class DanmuScenarioData : List<DanmakuJsonData>
    {

    }

    public class DanmakuLabelData : Dictionary<int, DanmuScenarioData>
    {

    }

    /// <summary>
    /// Top-level success payload: a status string plus a data object;
    /// DanmakuFileManager.ParseContent deserializes text into this type.
    /// </summary>
    public class DanmakuJsonResponse
    {
        [JsonProperty(PropertyName = "status")]
        public string Status
        {
            get; set;
        }
        [JsonProperty(PropertyName = "data")]
        public DanmakuResponseData Data
        {
            get; set;
        }
    }

    public class DanmakuResponseData
    {
        [JsonProperty(PropertyName = "label")]
        public string Label
        {
            get; set;
        }
        [JsonProperty(PropertyName = "items")]
        public List<DanmakuJsonData> DataList
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Error payload with a status, a numeric code and two message fields.
    /// </summary>
    public class DanmakuResponseError
    {
        [JsonProperty(PropertyName = "status")]
        public string Status
        {
            get; set;
        }
        [JsonProperty(PropertyName = "errorcode")]
        public int ErrorCode
        {
            get; set;
        }
        [JsonProperty(PropertyName = "errmsg")]
        public string ErrorMsg
        {
            get; set;
        }
        [JsonProperty(PropertyName = "errmsgen")]
        public string ErrorMsgEn
        {
            get;
            set;
        }
    }

}
