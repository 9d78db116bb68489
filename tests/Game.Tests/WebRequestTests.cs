/*
 * Serves the persistent data folder from a local StandInServer and checks HLWebRequest's Get and
 * Post coroutines and its Post_BestHttp callback. It covers the request the server receives and
 * the fail path for missing targets. Each test gets its own server, a three-byte data file and a
 * web component, and Dispose stops the server.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// HLWebRequest's Get, Post and Post_BestHttp against the loopback stand-in server.
public class WebRequestTests : PlayerTest
{
    readonly StandInServer server;
    readonly HLWebRequest web;

    public WebRequestTests()
    {
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "data.bin"), new byte[] { 1, 2, 3 });
        server = new StandInServer(Application.persistentDataPath).Start(0);
        web = Build.Add<HLWebRequest>("web");
    }

    public override void Dispose()
    {
        server.Stop();
        base.Dispose();
    }

    [Fact]
    public void GetsBytesWithProgressPostsJsonAndReadsTheBestHttpReply()
    {
        var progress = new List<float>();
        byte[] bytes = null;
        string posted = null, reply = null;
        web.StartCoroutine(web.Get(server.FilesUrl + "data.bin", progress.Add, b => bytes = b));
        web.StartCoroutine(web.Post(server.PostUrl, "{\"a\":1}", d => posted = d.text));
        // Post_BestHttp is called directly rather than as a coroutine, and it hands back the reply
        // text through its callback.
        web.Post_BestHttp(server.LoginUrl, "{\"steamId\":\"7\"}", r => reply = r);

        // All three requests run at once and are awaited together.
        Assert.True(HostPlayer.RunUntil(() => bytes != null && posted != null && reply != null, 60));
        Assert.Equal(new byte[] { 1, 2, 3 }, bytes);
        Assert.NotEmpty(progress);
        var post = server.Requests.Single(r => r.Path == "/danmaku/post");
        Assert.Equal("POST", post.Method);
        Assert.Equal("{\"a\":1}", post.Body);
        Assert.StartsWith("application/json", post.Headers["Content-Type"]);
        // The login reply arrives as raw text through the success callback, even though its body
        // reports code 500.
        Assert.Equal("{\"code\":500,\"message\":\"not purchased\"}", reply);
    }

    [Fact]
    public void AMissingFileOrEndpointReachesFail()
    {
        string getError = null, postError = null;
        // A null progress callback is passed here. A 404 reaches the fail callback with the status
        // in its text.
        web.StartCoroutine(web.Get(server.FilesUrl + "missing.bin", null, b => getError = "got", e => getError = e));
        web.StartCoroutine(web.Post(server.BaseUrl + "missing", "{}", d => postError = "posted", e => postError = e));
        Assert.True(HostPlayer.RunUntil(() => getError != null && postError != null, 60));
        Assert.Contains("404", getError);
        Assert.Contains("404", postError);
    }
}
