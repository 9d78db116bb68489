// Stand-in for UnityEngine.Networking.UnityWebRequest: real HTTP through HttpClient and file:// reads,
// run off the loop thread and completed on a later frame.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequest request;
        public override float progress => request.downloadProgress;
        public override bool isDone => request.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly HttpRequestMessage message;
        byte[] body;

        public string url { get; }
        public string method { get; set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public long responseCode { get; private set; }
        public float downloadProgress { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            message = new HttpRequestMessage();
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET");
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return new UnityWebRequest(uri, "PUT") { body = Encoding.UTF8.GetBytes(bodyData) };
        }

        public void SetRequestHeader(string name, string value)
        {
            message.Headers.TryAddWithoutValidation(name, value);
            if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
            {
                contentType = value;
            }
        }

        string contentType;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Nothing here rejects a second send, so each call starts another Fetch. Unity throws
            // InvalidOperationException when a request that was already sent is sent again.
            Task.Run(Fetch);
            return new UnityWebRequestAsyncOperation { request = this };
        }

        async Task Fetch()
        {
            byte[] data = null;
            string err = null;
            bool network = false;
            long code = 0;
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    data = await File.ReadAllBytesAsync(uri.LocalPath);
                    code = 200;
                }
                else
                {
                    message.Method = new HttpMethod(method);
                    message.RequestUri = uri;
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        if (contentType != null)
                        {
                            message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                        }
                    }
                    using var response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead);
                    code = (long)response.StatusCode;
                    long total = response.Content.Headers.ContentLength ?? -1;
                    using var stream = await response.Content.ReadAsStreamAsync();
                    var buffer = new MemoryStream();
                    var chunk = new byte[16384];
                    int n;
                    while ((n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                    {
                        buffer.Write(chunk, 0, n);
                        if (total > 0)
                        {
                            downloadProgress = Math.Min(0.99f, (float)buffer.Length / total);
                        }
                    }
                    data = buffer.ToArray();
                    if (code >= 400)
                    {
                        err = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception ex)
            {
                network = true;
                err = ex is FileNotFoundException || ex is DirectoryNotFoundException ? "Cannot connect to destination host" : ex.Message;
            }
            HostPlayer.Post(() =>
            {
                responseCode = code;
                downloadHandler.data = data;
                error = err;
                isNetworkError = network;
                isHttpError = !network && err != null;
                downloadProgress = 1;
                isDone = true;
            });
        }

        public void Dispose()
        {
            message.Dispose();
        }
    }
}
