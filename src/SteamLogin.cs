/*
 * Drives a Steam sign-in inside an embedded UniWebView, then logs in to the game server with the
 * returned Steam ID. OnOpen reads URL settings from a JSON text resource, builds the Steam OpenID
 * address, and opens a web view registered for a custom URL scheme. The page reports back through
 * that scheme as a message carrying code, message and steamId. A zero code stores the ID and posts
 * device data to the login URL, and the reply decides between the success and failure callbacks.
 * Closing the view by hand reports failure code -1, and a failed post reports -2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SteamLogin : MonoBehaviour
{
    public UniWebView webViewTemp;
    public GameObject backBtn;
    private string steamID;
    string steamBDingUrl;
    [HideInInspector]
    public string loginUrl;
    string urlScheme;
    urlJson urlJson;

    public HLWebRequest webRequest;
    UnityAction onLoginSuccess;
    UnityAction<int> onLoginFailed;
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static SteamLogin instance;
    public void Awake()
    {
        instance = this;
    }


    /// <summary>
    /// 打开Steam登陆界面处理
    /// </summary>
    /// <param name="_onLoginSuccess">登陆成功回调</param>
    /// <param name="_onLoginFailed">登陆失败回调</param>
    public void OnOpen(UnityAction _onLoginSuccess, UnityAction<int> _onLoginFailed)
    {

        gameObject.SetActive(true);
        Init();
        onLoginSuccess = _onLoginSuccess;
        onLoginFailed = _onLoginFailed;
        StartCoroutine(OpenUniWebView());

    }

    /// <summary>
    /// Must run before OpenUniWebView and Login, which use the URLs and the scheme it fills; every
    /// lowercase "ip" substring in the configured values is replaced by the IP field.
    /// </summary>
    void Init()
    {

        //读取url.txt
        string str = Resources.Load<TextAsset>("url").text;
        urlJson = JsonUtility.FromJson<urlJson>(str);
        steamBDingUrl = AppendUrl(urlJson, new StringBuilder(urlJson.SteamOpenIdURI));
        loginUrl = urlJson.LoginUrl.Replace("ip", urlJson.IP);
        urlScheme = urlJson.UrlScheme;
    }

    /// <summary>
    /// 拼接url
    /// </summary>
    public string AppendUrl(urlJson url, StringBuilder head)
    {
        // Appends name=value& for each entry; for head H? with pairs a=1 and b=2 this gives
        // H?a=1&b=2&, and the final character is then cut.
        foreach (var item in url.SteamUrl)
        {

            head.AppendFormat("{0}={1}&", item.name, EncodeUrl(item.value.Replace("ip", url.IP)));
        }
        // With an empty SteamUrl list, this cuts the last character of the head itself.
        head.Remove(head.Length - 1, 1);

        return head.ToString();
    }

    static string EncodeUrl(string url)
    {
        // Values without http are plain parameters and pass through unchanged.
        if (!url.Contains("http"))
        {
            return url;
        }
        try
        {
            // Backslashes become slashes, and System.Uri turns the value into its absolute escaped
            // form; a value it can't parse is logged and returned as given.
            return new System.Uri(url.Replace('\\', '/')).AbsoluteUri;
        }
        catch (System.Exception ex)
        {
            Debug.LogError(url + ":" + ex.Message);
            return url;
        }
    }

    IEnumerator OpenUniWebView()
    {
        // Each open makes a fresh copy of the template under this object; CloseUniWebView destroys
        // it again.
        GameObject webView = Instantiate(webViewTemp.gameObject, transform);
        UniWebView webViewComponent = webView.GetComponent<UniWebView>();
        // Navigation to the registered scheme is delivered to OnMessageRecvied as a message
        // instead of being loaded.
        webViewComponent.AddUrlScheme(urlScheme);
        webViewComponent.OnMessageReceived += OnMessageRecvied;
        webViewComponent.Frame = new Rect(0, 100, Screen.width, (Screen.height + 200));
        Debug.Log(webViewComponent.Frame);
        backBtn.SetActive(true);
        // Old listeners are cleared first so that repeated opens don't stack back actions.
        backBtn.GetComponent<Button>().onClick.RemoveAllListeners();
        backBtn.GetComponent<Button>().onClick.AddListener(() => StartCoroutine(ClickBack(webViewComponent, false)));
        webViewComponent.OnShouldClose += view =>
        {
            //还原
            StartCoroutine(ClickBack(webViewComponent, false));
            // Returning true lets the view close; ClickBack then reports failure -1.
            return true;
        };
        webViewComponent.Show(false);
        webViewComponent.Load(steamBDingUrl);
        yield return true;
    }

    IEnumerator ClickBack(UniWebView webView, bool autoClose)
    {
        // Forces landscape and waits frame by frame until the screen is no taller than it is wide,
        // then removes the view.
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        while (Screen.height>Screen.width)
        {
            yield return null;
        }

        CloseUniWebView(webView, autoClose);
    }

    void OnMessageRecvied(UniWebView view, UniWebViewMessage message)
    {
        string code = message.Args["code"];
        string returnValue = message.Args["message"];
        steamID = message.Args["steamId"];
        // The message is decoded only for this log line; int.Parse below throws if code is not a
        // whole number.
        Debug.Log(string.Format("code:{0} \n msg:{1} \n steamId:{2} \n", code, Decoding(returnValue), steamID));
        var value = int.Parse(code);
        // A nonzero code stores nothing and calls neither callback; the view is still closed below
        // with autoClose true, which suppresses the -1 failure.
        if (value == 0)
        {
            PlayerPrefs.SetString("steamID", steamID);
            Login(CallBack);
        }
        //还原
        StartCoroutine(ClickBack(view, true));
    }

    void CloseUniWebView(UniWebView view, bool autoClose)
    {
        backBtn.SetActive(false);
        if (view != null)
        {
            view.Hide(false);
            UnityEngine.Object.Destroy(view.gameObject);
        }
        // autoClose is true only when the page itself answered; otherwise the user left, which is
        // reported as -1.
        if (!autoClose)
        {
            onLoginFailed(-1);
        }
    }

    //解密
    private string Decoding(string returnValue)
    {

        // Converts URL-safe Base64 to the standard alphabet and restores the padding; a
        // 6-character value gets == to reach 8, while a length with remainder 1 gets none and
        // FromBase64String throws.
        string input = returnValue.Replace('_', '/').Replace('-', '+');
        switch (returnValue.Length % 4)
        {
            case 2: input += "=="; break;
            case 3: input += "="; break;
        }
        byte[] dstBuffer = System.Convert.FromBase64String(input);

        return System.Text.Encoding.GetEncoding("utf-8").GetString(dstBuffer);
    }

    /// <summary>
    /// 登陆服务器
    /// </summary>
    /// <param name="CallBack"></param>

    public void Login(Action<string> CallBack)
    {
        // Posts the JSON from GetLoginPostData; replies go to the callback passed in, and
        // transport failures go to PostFailCallBack.
        HLWebRequest.instance.Post_BestHttp(loginUrl, GetLoginPostData(), CallBack, PostFailCallBack);
    }

    public string GetLoginPostData()
    {
        // JsonUtility serializes by field name, so the body holds steamId plus deviceData, with
        // imei set to the device identifier and osName set to the device model.
        string imei = SystemInfo.deviceUniqueIdentifier;
        string deviceName = SystemInfo.deviceModel;
        Debug.Log("imei :" + imei + "  deviceName:" + deviceName);
        DeviceData deviceData = new DeviceData(imei, deviceName);
        loginInfo loginInfo = new loginInfo(steamID, deviceData);
        string json = JsonUtility.ToJson(loginInfo);
        return json;
    }

    void CallBack(string str)
    {
        loginBack loginBack = JsonUtility.FromJson<loginBack>(str);

        // Code 0 means success; any other server code is passed unchanged to the failure callback,
        // alongside -1 for a closed view and -2 for a network failure.
        if (loginBack.code == 0)
        {
            Debug.Log("Login complete" + loginBack.message);
            onLoginSuccess.Invoke();
        }
        else
        {
            Debug.Log("Login faied" + loginBack.message);
            onLoginFailed(loginBack.code);
        }


    }

    void PostFailCallBack(string error)
    {
        Debug.Log("post faied:" + error);
        onLoginFailed(-2);//-2网络错误
    }
}
/// <summary>
/// Shape of the server's login reply, filled by JsonUtility in CallBack.
/// </summary>
[System.Serializable]
public class loginBack
{
    public int code;
    public string message;
}

/// <summary>
/// Login request body; its field names become the JSON keys.
/// </summary>
[System.Serializable]
public class loginInfo
{
    public string steamId;
    public DeviceData deviceData;

    public loginInfo(string _steamId, DeviceData _deviceData)
    {
        steamId = _steamId;
        deviceData = _deviceData;
    }
}

[System.Serializable]
public class DeviceData
{
    public string imei;
    public string osName;
    public DeviceData(string _imei, string _osName)
    {
        imei = _imei;
        osName = _osName;
    }
}

/// <summary>
/// Fields of the url text resource; JsonUtility matches them to JSON keys by exact name.
/// </summary>
[System.Serializable]
public class urlJson
{
    public string SteamOpenIdURI;
    public List<pas> SteamUrl;
    public string LoginUrl;
    public string IP;
    public string UrlScheme;
    public string APPKey;
    public string UploadURL;
    public string DownloadURL;
}

/// <summary>
/// One query parameter of the Steam OpenID address, appended as name=value.
/// </summary>
[System.Serializable]
public class pas
{
    public string name;
    public string value;
}
