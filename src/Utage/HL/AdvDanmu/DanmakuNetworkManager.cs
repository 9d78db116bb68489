/*
 * Posts user comments to a server and fetches comment lists over HTTP, both as signed JSON. Each
 * call serializes its data object, signs that JSON with SigKey, and wraps the data and signature
 * in an envelope. PostRequest then sends the envelope as a UTF-8 JSON body with a game-specific
 * User-Agent. Replies arrive later in BestHTTP callbacks, where the status field of the JSON body
 * decides which caller callback runs.
 */
using UnityEngine;
using BestHTTP;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.Events;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Utage.HL.AdvDanmu
{
    public class DanmakuNetworkManager : MonoBehaviour
    {
        /// <summary>
        /// Compared against the reply's status field; only an exact match counts as success.
        /// </summary>
        private const string Success = "SUCCESS";
        
        /// <summary>
        /// GetDanmaku treats this status as a server-reported error and reads the body as a
        /// DanmakuResponseError.
        /// </summary>
        private const string Failed = "FAIELD";
        
        public string GameTitle = "SunnyrainLovestory";
        
        public string GameVersion = "1.0";
        
        public string Language = "chs";

        /// <summary>
        /// Key passed with each JSON payload to StringEncryption.Md5Signature in GetSignature.
        /// </summary>
        private string SigKey = "YOUR_SIGNATURE_KEY";

        public void SendDanmaku(string url, DanmakuJsonData data, UnityAction onSuccess, UnityAction onFailed)
        {
            // Copies the caller's fields into a fresh payload and adds a new nonce, so the
            // caller's DanmakuJsonData is not itself signed or sent.
            DanmakuUserSendData userSendData = new DanmakuUserSendData();
            userSendData.Label = data.Label;
            userSendData.ScenarioId = data.ScenarioId;
            userSendData.Content = data.Content;
            userSendData.Color = data.Color;
            userSendData.Time = data.Time;
            userSendData.SteamId = 123456;
            userSendData.SteamName = data.SteamName;
            userSendData.Nonce = StringEncryption.GenerateNonce();
            
            string jsonStr = JsonConvert.SerializeObject(userSendData);
            // The signature covers only the payload's own JSON; the envelope below serializes the
            // same object again under data and adds the signature as sig.
            string sig = GetSignature(jsonStr);

            string postData = JsonConvert.SerializeObject(new DanmakuPostJsonData()
            {
                Data = userSendData,
                Signature = sig
            });

            PostRequest(url, postData, (request, response) =>
            {
                Debug.Log(response?.DataAsText);
                // Success needs a reply, HTTP 200 and a JSON object whose status equals Success. A
                // missing reply, any other code, a non-object body or any other status runs
                // onFailed.
                if (response != null && response.StatusCode == 200 && (JsonConvert.DeserializeObject(response.DataAsText) as JObject)?["status"]?.ToString() == Success)
                    onSuccess?.Invoke();
                else
                    onFailed?.Invoke();
            });
        }
        
        private void OnSendDanmakuComplete(HTTPRequest originalrequest, HTTPResponse response)
        {
            Debug.Log("On send danmaku complete: " + response.DataAsText);
        }

        public void GetDanmaku(DanmakuRequest request, Action<DanmakuResponseData> onSuccess, Action<DanmakuResponseError> onFailed)
        {
            string jsonStr = JsonConvert.SerializeObject(request.Data);
            // Signs only the Data part and writes the signature into the caller's request object,
            // which is then serialized whole; JsonIgnore keeps Url out of the body.
            request.Signature = GetSignature(jsonStr);

            string postData = JsonConvert.SerializeObject(request);
            PostRequest(request.Url, postData, (originalRequest, response) =>
            {
                if (response != null && response.StatusCode == 200)
                {
                    JObject jsonObj = JsonConvert.DeserializeObject(response.DataAsText) as JObject;
                    string status = jsonObj?["status"]?.ToString();
                    // A status that is neither Success nor Failed invokes neither callback.
                    if (status != null)
                    {
                        if (status.Equals(Success))
                        {
                            DanmakuJsonResponse jsonResponse = JsonConvert.DeserializeObject<DanmakuJsonResponse>(response.DataAsText);
                            onSuccess?.Invoke(jsonResponse.Data);
                        }
                        else if (status.Equals(Failed))
                        {
                            DanmakuResponseError error = JsonConvert.DeserializeObject<DanmakuResponseError>(response.DataAsText);
                            onFailed.Invoke(error);
                        }
                    }
                    else
                    {
                        // Code -1 means the reply was 200 but held no readable status field.
                        var error = new DanmakuResponseError
                        {
                            ErrorCode = -1,
                            ErrorMsg = "Can not get status in response",
                        };
                        onFailed.Invoke(error);
                    }
                }
                else
                {
                    // Code -2 means there was no reply or a non-200 code; no message is set.
                    var error = new DanmakuResponseError
                    {
                        ErrorCode = -2,
                    };
                    onFailed.Invoke(error);
                }
            });
        }

        private void PostRequest(string url, string postData, OnRequestFinishedDelegate onRequestFinishedDelegate)
        {
            var request = new HTTPRequest(new Uri(url), HTTPMethods.Post, onRequestFinishedDelegate);
            request.SetHeader("Content-Type", "application/json; charset=UTF-8");
            request.SetHeader("User-Agent", GetUserAgent());
 
            // The body is the UTF-8 bytes of the JSON, which matches the charset declared in the
            // Content-Type header.
            request.RawData = Encoding.UTF8.GetBytes(postData);
 
            request.Send();
        }

        private string GetSignature(string json)
        {
            return StringEncryption.Md5Signature(json, SigKey);
        }

        /// <summary>
        /// With GameVersion 1.0 and Language chs on a Windows player, the result is GameTitle
        /// followed by /1.0 (Windows; chs).
        /// </summary>
        private string GetUserAgent()
        {
            // [{appid}]/[{version} ([{platform}; {language}])

            return string.Format(GameTitle + "/" + GameVersion + " (" + GetPlatformName() + "; " + Language + ")");
        }

        private string GetPlatformName()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                    return "OSXEditor";
                case RuntimePlatform.OSXPlayer:
                    return "OSX";
                case RuntimePlatform.WindowsPlayer:
                    return "Windows";
                case RuntimePlatform.WindowsEditor:
                    return "WindowsEditor";
                case RuntimePlatform.IPhonePlayer:
                    return "iPhone";
                case RuntimePlatform.Android:
                    return "Android";
                // Any platform not listed above, such as Linux or WebGL, reports Unknown.
                default:
                    return "Unknown";
            }
        }
    }
    
    /// <summary>
    /// Envelope for a fetch: GetDanmaku serializes and signs Data, fills in Signature, and posts
    /// the whole envelope to Url.
    /// </summary>
    public class DanmakuRequest
    {
        [JsonProperty(PropertyName = "data")]
        public DanmakuRequestData Data;

        [JsonProperty(PropertyName = "sig")]
        public string Signature;
        
        [JsonIgnore]
        public string Url;
    }
    
    public class DanmakuRequestData
    {
        [JsonProperty(PropertyName = "label")]
        public string Label;
        
        /// <summary>
        /// One entry per scenario to fetch. It starts as an empty list rather than null, so it
        /// serializes as an empty array.
        /// </summary>
        [JsonProperty(PropertyName = "scns")]
        public List<DanmakuRequestScenarioItem> Scns = new List<DanmakuRequestScenarioItem>();
        
        [JsonProperty(PropertyName = "time")]
        public int Time;

        [JsonProperty(PropertyName = "nonce")]
        public string Nonce;
    }

    public class DanmakuRequestScenarioItem
    {
        [JsonProperty(PropertyName="s")]
        public int Id;

        /// <summary>
        /// Sent as -1 unless the caller sets it.
        /// </summary>
        [JsonProperty(PropertyName="t")]
        public int CacheTime = -1;
    }
}
