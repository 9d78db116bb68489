/*
 * Sends HTTP requests two ways: a BestHTTP POST that reports through a callback, and
 * UnityWebRequest POST and GET coroutines that a caller must run with StartCoroutine. Awake stores
 * this component in a static field, so instance points at the last one awakened. Each method
 * reports through optional success and fail callbacks, either of which may be null.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class HLWebRequest : MonoBehaviour
{
    public static HLWebRequest instance;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Posts JSON and passes the reply as UTF-8 text; no response or a non-2xx status goes to fail.
    /// </summary>
    public void Post_BestHttp(string url,string data, Action<string> success = null, Action<string> fail = null)
    {
        OnRequestFinishedDelegate OnFinish = (HTTPRequest re, HTTPResponse response) =>
        {
            if (response == null || response.StatusCode < 200 || response.StatusCode >= 300)
            {
                fail?.Invoke(response == null ? "no response" : "HTTP " + response.StatusCode);
                return;
            }
            success?.Invoke(Encoding.UTF8.GetString(response.Data));
        };
        // new Uri throws here on a malformed url, before any request is sent.
        HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post);
        request.SetHeader("Content-Type", "application/json;charset=utf-8");
        request.RawData = Encoding.UTF8.GetBytes(data);
        request.Callback = OnFinish;
        request.Send();
    }
    public IEnumerator Post(string url,string data,Action<DownloadHandler> success = null, Action<string> fail = null)
    {
        // Put uploads the string body; the method is then switched to POST so the body is posted.
        using (UnityWebRequest request = UnityWebRequest.Put(url, data))
        {
            request.method = "POST";

            request.SetRequestHeader("Content-Type", "application/json;charset=utf-8");
     
            // Yielding on SendWebRequest normally resumes once the request is done; the loop below
            // still waits if it is not.
            yield return request.SendWebRequest();
            while (!request.isDone)
            {
                yield return false;
            }
            // A timeout and any network or HTTP error both pass request.error to fail.
            if (request.error == "Request timeout")
            {
                fail?.Invoke(request.error);
            }
            else if (request.isNetworkError || request.isHttpError)
            {
                fail?.Invoke(request.error);
            }
            else
            {
                success?.Invoke(request.downloadHandler);
            }
            yield return true;
        }    
    }
    /// <summary>
    /// process receives the download fraction from 0 to 1 once per frame until done; success gets
    /// the raw body bytes.
    /// </summary>
    public IEnumerator Get(string url,Action<float> process = null,Action<byte[]> success = null, Action<string> fail = null)
    {
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            var request = uwr.SendWebRequest();
            while (!request.isDone)
            {
                process?.Invoke(request.progress);
                yield return false;
            }
            if (uwr.error == "Request timeout")
            {
                fail?.Invoke(uwr.error);
            }
            else if (uwr.isNetworkError || uwr.isHttpError)
            {
                fail?.Invoke(uwr.error);
            }
            else
            {
                success?.Invoke(uwr.downloadHandler.data);
            }
            uwr.Dispose();
            yield return true;
        }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
