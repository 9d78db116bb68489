// Stand-in for UniWebView (in-app web view): no rendering; records loads, and the host delivers navigations with Navigate.
using System;
using System.Collections.Generic;
using System.Web;
using UnityEngine;

public class UniWebViewMessage
{
    public string Scheme { get; }
    public Dictionary<string, string> Args { get; } = new Dictionary<string, string>();

    // "scheme://path?key=value&..." with url-decoded values.
    public UniWebViewMessage(string rawMessage)
    {
        var uri = new Uri(rawMessage);
        Scheme = uri.Scheme;
        var query = HttpUtility.ParseQueryString(uri.Query);
        foreach (string key in query)
        {
            Args[key] = query[key];
        }
    }
}

public class UniWebView : MonoBehaviour
{
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event MessageReceivedDelegate OnMessageReceived;
    public event ShouldCloseDelegate OnShouldClose;

    readonly List<string> schemes = new List<string>();

    public Rect Frame { get; set; }
    public string Url { get; private set; }
    public bool IsShowing { get; private set; }

    public void AddUrlScheme(string scheme)
    {
        if (!schemes.Contains(scheme))
        {
            schemes.Add(scheme);
        }
    }

    public bool Show(bool fade = false)
    {
        IsShowing = true;
        return true;
    }

    public bool Hide(bool fade = false)
    {
        IsShowing = false;
        return true;
    }

    public void Load(string url)
    {
        Url = url;
        Debug.Log("UniWebView load: " + url);
    }

    // Host side: the page navigates to url; a registered scheme becomes a message, anything else a load.
    public void Navigate(string url)
    {
        var message = new UniWebViewMessage(url);
        if (schemes.Contains(message.Scheme))
        {
            OnMessageReceived?.Invoke(this, message);
        }
        else
        {
            Load(url);
        }
    }

    // Host side: the user closes the view (back key / close button); it closes when no handler refuses.
    public bool Close()
    {
        bool close = OnShouldClose == null || OnShouldClose(this);
        if (close)
        {
            Hide();
        }
        return close;
    }
}
