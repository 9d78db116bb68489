// Stand-in for the game's servers (comments get/post, Steam login, update files): one HttpListener on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utage.HL.AdvDanmu;

public class StandInServer
{
    public const int DefaultPort = 18668; // the IP in Resources/url.txt
    public const string SignatureKey = "YOUR_SIGNATURE_KEY";

    public class ReceivedRequest
    {
        public string Method;
        public string Path;
        public string Body;
        public Dictionary<string, string> Headers;
    }

    readonly string filesFolder;
    readonly List<ReceivedRequest> requests = new List<ReceivedRequest>();
    readonly Dictionary<string, List<DanmakuJsonData>> comments = new Dictionary<string, List<DanmakuJsonData>>();
    readonly HashSet<string> owned = new HashSet<string>();
    readonly object gate = new object();
    HttpListener listener;
    int lastId;

    public int Port { get; private set; }
    public string BaseUrl => "http://127.0.0.1:" + Port + "/";
    public string GetUrl => BaseUrl + "danmaku/get";
    public string PostUrl => BaseUrl + "danmaku/post";
    public string LoginUrl => BaseUrl + "login";
    public string FilesUrl => BaseUrl + "files/";

    public StandInServer(string filesFolder = null)
    {
        this.filesFolder = filesFolder;
    }

    public List<ReceivedRequest> Requests
    {
        get { lock (gate) return new List<ReceivedRequest>(requests); }
    }

    // Port 0 picks a free port.
    public StandInServer Start(int port = DefaultPort)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Port = port;
        listener = new HttpListener();
        listener.Prefixes.Add(BaseUrl);
        listener.Start();
        Task.Run(Serve);
        return this;
    }

    public void Stop()
    {
        listener?.Close();
        listener = null;
    }

    public void AddComment(string label, DanmakuJsonData comment)
    {
        lock (gate)
        {
            if (comment.DanmakuId == 0)
            {
                comment.DanmakuId = ++lastId;
            }
            lastId = Math.Max(lastId, comment.DanmakuId);
            comment.Label = label;
            if (!comments.TryGetValue(label, out var list))
            {
                comments[label] = list = new List<DanmakuJsonData>();
            }
            list.Add(comment);
        }
    }

    public List<DanmakuJsonData> GetComments(string label)
    {
        lock (gate) return comments.TryGetValue(label, out var list) ? new List<DanmakuJsonData>(list) : new List<DanmakuJsonData>();
    }

    // Only a test's own call marks a steam id as owning the game.
    public void MarkOwned(string steamId)
    {
        lock (gate) owned.Add(steamId);
    }

    async Task Serve()
    {
        HttpListener current = listener;
        while (current.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await current.GetContextAsync();
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                try
                {
                    Reply(context.Response, 500, "text/plain", e.Message);
                }
                catch (Exception)
                {
                    // the answer was already sent or the client left
                }
            }
        }
    }

    void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
        {
            body = reader.ReadToEnd();
        }
        string path = request.Url.AbsolutePath;
        lock (gate)
        {
            requests.Add(new ReceivedRequest
            {
                Method = request.HttpMethod,
                Path = path,
                Body = body,
                Headers = request.Headers.AllKeys.ToDictionary(k => k, k => request.Headers[k], StringComparer.OrdinalIgnoreCase),
            });
        }
        if (request.HttpMethod == "POST" && path == "/danmaku/get")
        {
            ReplyJson(context.Response, AnswerGet(body));
        }
        else if (request.HttpMethod == "POST" && path == "/danmaku/post")
        {
            ReplyJson(context.Response, AnswerPost(body));
        }
        else if (request.HttpMethod == "POST" && path == "/login")
        {
            ReplyJson(context.Response, AnswerLogin(body));
        }
        else if (request.HttpMethod == "GET" && path.StartsWith("/files/", StringComparison.Ordinal) && filesFolder != null)
        {
            string root = Path.GetFullPath(filesFolder) + Path.DirectorySeparatorChar;
            string file = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path.Substring("/files/".Length))));
            if (file.StartsWith(root, StringComparison.Ordinal) && File.Exists(file))
            {
                Reply(context.Response, 200, "application/octet-stream", File.ReadAllBytes(file));
            }
            else
            {
                Reply(context.Response, 404, "text/plain", "Not Found");
            }
        }
        else
        {
            Reply(context.Response, 404, "text/plain", "Not Found");
        }
    }

    // The signed envelope {"data":{...},"sig":md5}; returns the data or null with the error answer.
    static JObject ReadSigned(string body, out JObject error)
    {
        JObject root;
        try
        {
            using var reader = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Decimal };
            root = JToken.ReadFrom(reader) as JObject;
        }
        catch (JsonException)
        {
            root = null;
        }
        error = null;
        if (root == null)
        {
            error = Failed(1001, "unparsable request");
            return null;
        }
        if (!(root["data"] is JObject data))
        {
            error = Failed(1002, "missing data");
            return null;
        }
        if ((string)root["sig"] != StringEncryption.Md5Signature(data.ToString(Formatting.None), SignatureKey))
        {
            error = Failed(1003, "bad signature");
            return null;
        }
        return data;
    }

    static JObject Failed(int code, string message)
    {
        return new JObject { ["status"] = "FAIELD", ["errorcode"] = code, ["errmsg"] = message, ["errmsgen"] = message };
    }

    JObject AnswerGet(string body)
    {
        JObject data = ReadSigned(body, out JObject error);
        if (data == null)
        {
            return error;
        }
        string label = (string)data["label"];
        if (label == null || !(data["scns"] is JArray scns))
        {
            return Failed(1002, "missing label or scns");
        }
        var asked = new HashSet<int>(scns.Select(s => (int)s["s"]));
        var items = GetComments(label).Where(c => asked.Contains(c.ScenarioId)).ToList();
        var answer = new DanmakuJsonResponse { Status = "SUCCESS", Data = new DanmakuResponseData { Label = label, DataList = items } };
        return JObject.FromObject(answer);
    }

    JObject AnswerPost(string body)
    {
        JObject data = ReadSigned(body, out JObject error);
        if (data == null)
        {
            return error;
        }
        string label = (string)data["label"];
        if (label == null || data["txt"] == null)
        {
            return Failed(1002, "missing label or txt");
        }
        var comment = new DanmakuJsonData
        {
            ScenarioId = (int?)data["scn"] ?? 0,
            Time = (int?)data["time"] ?? 0,
            Content = (string)data["txt"],
            SteamName = (string)data["stn"],
        };
        if (data["col"] != null)
        {
            comment.Color = data["col"].ToObject<DanmakuColor>();
        }
        AddComment(label, comment);
        return new JObject { ["status"] = "SUCCESS", ["data"] = new JObject { ["id"] = comment.DanmakuId } };
    }

    JObject AnswerLogin(string body)
    {
        string steamId;
        try
        {
            steamId = (string)JObject.Parse(body)["steamId"];
        }
        catch (JsonException)
        {
            steamId = null;
        }
        bool isOwned;
        lock (gate) isOwned = steamId != null && owned.Contains(steamId);
        return isOwned
            ? new JObject { ["code"] = 0, ["message"] = "login complete" }
            : new JObject { ["code"] = 500, ["message"] = "not purchased" };
    }

    static void ReplyJson(HttpListenerResponse response, JObject json)
    {
        Reply(response, 200, "application/json; charset=utf-8", json.ToString(Formatting.None));
    }

    static void Reply(HttpListenerResponse response, int status, string contentType, string text)
    {
        Reply(response, status, contentType, Encoding.UTF8.GetBytes(text));
    }

    static void Reply(HttpListenerResponse response, int status, string contentType, byte[] data)
    {
        response.StatusCode = status;
        response.ContentType = contentType;
        response.ContentLength64 = data.Length;
        response.OutputStream.Write(data, 0, data.Length);
        response.Close();
    }
}
