// Stand-in for BestHTTP (HTTPRequest/HTTPResponse): requests over one shared HttpClient, callback on the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace BestHTTP
{
    /// <summary>
    /// This stub has only Get and Post. BestHTTP's HTTPMethods also has Head, Put, Delete, Patch
    /// and others.
    /// </summary>
    public enum HTTPMethods
    {
        Get,
        Post
    }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPResponse
    {
        public int StatusCode { get; }
        public byte[] Data { get; }
        public string DataAsText => Data == null ? null : Encoding.UTF8.GetString(Data);

        public HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }
    }

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        readonly Uri uri;
        readonly HTTPMethods method;
        public OnRequestFinishedDelegate Callback { get; set; }
        public byte[] RawData { get; set; }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback = null)
        {
            this.uri = uri;
            this.method = method;
            Callback = callback;
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        public HTTPRequest Send()
        {
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    response = await SendAsync();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogWarning("HTTPRequest " + uri + " failed: " + e.Message);
                }
                // On failure the callback still runs with a null response, as in BestHTTP. This
                // stub, however, has no State or Exception on the request to tell why it failed.
                UnityEngine.HostPlayer.Post(() => Callback?.Invoke(this, response));
            });
            return this;
        }

        async Task<HTTPResponse> SendAsync()
        {
            using var message = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), uri);
            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            foreach (var header in headers)
            {
                // Content headers (Content-Type...) go on the body, the rest on the request.
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    message.Content ??= new ByteArrayContent(Array.Empty<byte>());
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            using var reply = await client.SendAsync(message);
            return new HTTPResponse((int)reply.StatusCode, await reply.Content.ReadAsByteArrayAsync());
        }
    }
}
