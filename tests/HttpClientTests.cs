/*
 * HttpServerTest starts an HttpListener on a free loopback port and serves it from a background
 * task. It records each request's path, content type and body for later checks. Its constructor
 * also clears HttpClientManager's private unusedHttp pool by reflection, so every test starts with
 * no pooled clients. Answer turns a callback-based request into a plain return value by stepping
 * frames until the callback fires. HttpClientTests uses the server to check HttpClientManager,
 * HttpClient, HttpDownloader and HttpRequest, including retries, timeouts and delivery on the test
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// A local server: /fail answers 500, /png a 3x2 picture, /default a 5x4 one, /check {"code":1} when
// the query holds "/ok" (else 2); anything else echoes method, path, query and body.
public abstract class HttpServerTest : BundleTest
{
    protected readonly string baseUrl;
    protected readonly List<(string path, string contentType, string body)> received = new List<(string, string, string)>();
    readonly HttpListener server = new HttpListener();
    readonly byte[] png = new Texture2D(3, 2).EncodeToPNG();
    readonly byte[] defaultPng = new Texture2D(5, 4).EncodeToPNG();

    protected HttpServerTest()
    {
        // HttpListener prefixes must end with '/', which baseUrl therefore keeps for callers to
        // append paths to.
        baseUrl = "http://127.0.0.1:" + FreePort() + "/";
        server.Prefixes.Add(baseUrl);
        server.Start();
        // Serve runs as an unawaited task until Close makes GetContextAsync throw.
        Task.Run(Serve);
        ((List<HttpClient>)typeof(HttpClientManager).GetField("unusedHttp", BindingFlags.NonPublic | BindingFlags.Instance)
            .GetValue(Singleton<HttpClientManager>.Instance)).Clear();
    }

    async Task Serve()
    {
        while (true)
        {
            HttpListenerContext ctx;
            try
            {
                ctx = await server.GetContextAsync();
            }
            catch (Exception)
            {
                // Any failure to get a context, including the listener being closed, ends the
                // loop.
                return;
            }
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = ctx.Request.Url.AbsolutePath, query = ctx.Request.Url.Query;
            lock (received)
            {
                // Locked because Received and the JSON test read the list on the test thread while
                // requests arrive here.
                received.Add((path, ctx.Request.ContentType, body));
            }
            // The echo puts a space before the body even when the body is empty, so expected GET
            // answers end in a space. /check decodes the query first, so an encoded %2Fok counts
            // as "/ok".
            byte[] answer = path.StartsWith("/png") ? png : path == "/default" ? defaultPng
                : Encoding.UTF8.GetBytes(path == "/check" ? "{\"code\":" + (WebUtility.UrlDecode(query).Contains("/ok") ? 1 : 2) + "}"
                    : ctx.Request.HttpMethod + " " + path + query + " " + body);
            // /fail still carries the echo body; only the status code marks it as an error.
            ctx.Response.StatusCode = path == "/fail" ? 500 : 200;
            ctx.Response.OutputStream.Write(answer, 0, answer.Length);
            ctx.Response.Close();
        }
    }

    protected int Received(string path)
    {
        lock (received)
        {
            return received.FindAll(r => r.path == path).Count;
        }
    }

    // Makes the request and steps frames until its callback gives the answer.
    protected static T Answer<T>(Action<Action<T>> request)
    {
        bool done = false;
        T got = default;
        request(t =>
        {
            got = t;
            done = true;
        });
        // Until steps the player loop on the test thread, so callbacks queued for the main loop
        // can run and set done.
        Until(() => done);
        return got;
    }

    public override void Dispose()
    {
        // Closing first stops Serve before the base class resets the loop and deletes the data
        // folder.
        server.Close();
        base.Dispose();
    }
}

public class HttpClientTests : HttpServerTest
{
    [Fact]
    public void WebHttpGetAndPostBringTheAnswerToTheMainThread()
    {
        string got = null;
        int thread = -1;
        Singleton<HttpClientManager>.Instance.WebHttpGet(baseUrl + "get", "a=1&b=2", text =>
        {
            got = text;
            thread = Thread.CurrentThread.ManagedThreadId;
        });
        Singleton<HttpClientManager>.Instance.WebHttpPost(baseUrl + "post", "x=5&y=6");

        // The POST has no callback, so its completion is seen only through this log line.
        Until(() => got != null && Logged("HttpPostLoomSync retString:"));

        Assert.Equal("GET /get?a=1&b=2 ", got);
        // The callback ran on the test thread, so the answer was handed over through the player
        // loop rather than on a worker.
        Assert.Equal(Thread.CurrentThread.ManagedThreadId, thread);
        Assert.True(Logged("HttpPostLoomSync retString:POST /post x=5&y=6"));
    }

    [Fact]
    public void WebHttpGetCallsBackWithNullWhenTheServerFails()
    {
        Assert.Null(Answer<string>(a => Singleton<HttpClientManager>.Instance.WebHttpGet(baseUrl + "fail", "", a)));
    }

    [Fact]
    public void ManagerRequestGetsTextAndReusesThePooledClient()
    {
        var answers = new List<HttpClient.HttpResponseData>();
        Singleton<HttpClientManager>.Instance.Request(baseUrl + "one", answers.Add);
        Until(() => answers.Count == 1);
        HttpClient first = UnityEngine.Object.FindObjectsOfType<HttpClient>()[0];
        Singleton<HttpClientManager>.Instance.Request(baseUrl + "two", answers.Add);
        Until(() => answers.Count == 2);

        Assert.Equal(HttpClient.HttpState.Success, answers[1].state);
        Assert.Equal("GET /one ", answers[0].text);
        Assert.Equal("GET /two ", answers[1].text);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<HttpClient>());
        // The second request reused the single HttpClient created for the first.
        Assert.Same(first, UnityEngine.Object.FindObjectsOfType<HttpClient>()[0]);
    }

    [Fact]
    public void RequestToSilentServerTimesOutRetriesThenReportsTimeOut()
    {
        // This server accepts connections and never answers, so every request waits until its
        // timeout.
        var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        var sockets = new List<Socket>();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    Socket s = silent.AcceptSocket();
                    lock (sockets)
                    {
                        sockets.Add(s);
                    }
                }
            }
            catch (Exception)
            {
            }
        }) { IsBackground = true }.Start();
        var client = new GameObject("HttpClient").AddComponent<HttpClient>();
        client.Reset();
        client.timeOut = 0.5f;
        // With a 0.5 s timeout and one retry, two connections are expected, and the timeout should
        // be reported after about 1 s of game time.
        client.tryCount = 1;
        var answers = new List<HttpClient.HttpResponseData>();
        float reportedAt = 0f;
        client.Request("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/", r =>
        {
            answers.Add(r);
            reportedAt = Time.time;
        });

        // Fifteen 0.1 s steps advance game time by 1.5 s, with short sleeps so the connection
        // attempts can run.
        for (int i = 0; i < 15; i++)
        {
            PlayerLoop.Step(0.1f);
            Thread.Sleep(20);
        }
        // The second connection may be accepted slightly later in wall-clock time, so this waits
        // for it.
        Until(() =>
        {
            lock (sockets)
            {
                return sockets.Count >= 2;
            }
        });
        silent.Stop();
        lock (sockets)
        {
            Assert.Equal(2, sockets.Count);
            sockets.ForEach(s => s.Close());
        }

        Assert.Single(answers);
        Assert.Equal(HttpClient.HttpState.TimeOut, answers[0].state);
        // reportedAt is game time from the steps; 0.95 to 1.15 allows for the 0.1 s frame size
        // around the expected 1 s.
        Assert.InRange(reportedAt, 0.95f, 1.15f);
    }

    [Fact]
    public void DownloadFileSucceedsOrTriesTwiceThenReportsFailure()
    {
        var results = new List<(bool ok, string text)>();
        CoroutineManager.Instance.StartCoroutine(HttpDownloader.DownloadFile(baseUrl + "file", false, (ok, www) => results.Add((ok, www.text))));
        CoroutineManager.Instance.StartCoroutine(HttpDownloader.DownloadFile(baseUrl + "fail", false, (ok, www) => results.Add((ok, www.error))));

        Until(() => results.Count == 2);

        Assert.Contains((true, "GET /file "), results);
        Assert.Contains((false, "500 Internal Server Error"), results);
        Assert.Equal(2, Received("/fail"));
        // /fail was requested twice, and the log marks the second failed attempt.
        Assert.True(Logged("[2]: download failed"));
    }

    [Fact]
    public void HttpRequestByUrlGivesTheTextOrNull()
    {
        Assert.Equal("GET /get?q=1 ", Answer<string>(a => HttpRequest.Instance.RequestByUrl(baseUrl + "get?q=1", a)));
        Assert.Null(Answer<string>(a => HttpRequest.Instance.RequestByUrl(baseUrl + "fail", a)));
    }

    [Fact]
    public void HttpRequestByUrlSendsALuaTableAsTheQuery()
    {
        using var env = new XLua.LuaEnv();
        // Lua does not fix the iteration order of a table's keys, so the checks below look for
        // each pair rather than the whole query.
        var table = (XLua.LuaTable)env.DoString("return { name = 'ann', lv = '3' }")[0];
        string got = Answer<string>(a => HttpRequest.Instance.RequestByUrl(baseUrl + "lua", a, table));
        Assert.Contains("name=ann", got);
        Assert.Contains("lv=3", got);
    }

    [Fact]
    public void HttpRequestByFormPostsTheForm()
    {
        var form = new WWWForm();
        form.AddField("k", "v w");
        // WWWForm encodes the space as '+', and the fields are posted as the body.
        Assert.Equal("POST /form k=v+w", Answer<string>(a => HttpRequest.Instance.RequestByForm(baseUrl + "form", a, form)));
    }

    [Fact]
    public void HttpRequestTextureByUrlGivesTheTexture()
    {
        // /png serves the 3x2 image, so the texture is 3 wide.
        Assert.Equal(3, Answer<Texture>(a => HttpRequest.Instance.RequestTextureByUrl(baseUrl + "png", a)).width);
    }

    [Fact]
    public void HttpRequestVoiceByUrlGivesTheBytes()
    {
        // The bytes come back unchanged, so the echo text decodes as UTF-8.
        Assert.Equal("GET /voice ", Encoding.UTF8.GetString(Answer<byte[]>(a => HttpRequest.Instance.RequestVoiceByUrl(baseUrl + "voice", a))));
    }

    [Fact]
    public void HttpRequestBaiduVoiceApiPostsTheSpeechAsJson()
    {
        string got = Answer<string>(a => HttpRequest.Instance.RequestBaiduVoiceAPI(baseUrl + "baidu", a, new byte[] { 1, 2, 3 }, "tok", "cu"));
        // Strips the echo prefix, leaving the posted JSON body.
        var baidu = LitJson.JsonMapper.ToObject(got.Substring("POST /baidu ".Length));
        // speech holds the bytes {1, 2, 3} in base64, and len holds their count.
        Assert.Equal("AQID", (string)baidu["speech"]);
        Assert.Equal(3, (int)baidu["len"]);
        Assert.Equal("amr", (string)baidu["format"]);
        Assert.Equal("tok", (string)baidu["token"]);
        Assert.Equal("cu", (string)baidu["cuid"]);
        lock (received)
        {
            // The request's content type is recorded with the path and checked here.
            Assert.Equal("application/json", received.Find(r => r.path == "/baidu").contentType);
        }
    }
}
