/*
 * Serves one zip from a local HttpListener that stands in as the CDN root, then loads the same
 * bundle twice. The first load must come from the web, be written to the cache folder and be
 * recorded in ApplicationConfig.localItems with its MD5 and size. The second load must read the
 * cache without another request.
 */
using System.IO;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class BundleDownloadTests : BundleTest
{
    [Fact]
    public void WebLoadIsCachedAndTheNextLoadReadsTheCache()
    {
        byte[] zip = Zip("web.txt=from web");
        int port = FreePort();
        var server = new HttpListener();
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        // Written from the listener task and read on the test thread at the end; it is one only if
        // the second load never reaches the server.
        int served = 0;
        Task.Run(() =>
        {
            while (server.IsListening)
            {
                try
                {
                    HttpListenerContext ctx = server.GetContext();
                    served++;
                    // Only /ui/web.ab gets the zip; any other path gets a 404 with an empty body.
                    int status = ctx.Request.Url.AbsolutePath == "/ui/web.ab" ? 200 : 404;
                    ctx.Response.StatusCode = status;
                    ctx.Response.OutputStream.Write(zip, 0, status == 200 ? zip.Length : 0);
                    ctx.Response.Close();
                }
                catch (HttpListenerException)
                {
                }
            }
        });
        // cdnResRootUrl is global, so it is saved here and restored in finally for the tests that
        // run after this one.
        string oldRoot = ApplicationConfig.cdnResRootUrl;
        ApplicationConfig.cdnResRootUrl = "http://127.0.0.1:" + port + "/";
        try
        {
            string text = null;
            LoaderManager.Instance.Load("ui/web.ab", (ab, args) => text = ab.GetAsset<TextAsset>().text).loadFromCacheOrWebServer = true;
            // The wait also covers the localItems entry, so the cache record exists before it is
            // read, not just the load callback.
            Until(() => text != null && ApplicationConfig.localItems.ContainsKey("ui/web.ab"));
            Assert.Equal("from web", text);
            ResItem item = ApplicationConfig.localItems["ui/web.ab"];
            Assert.Equal(Engine.MD5Hash.Get(zip), item.md5);
            Assert.Equal(zip.Length, item.size);
            Assert.Equal(zip, File.ReadAllBytes(ApplicationConfig.cacheRootPath + "/ui/web.ab"));

            text = null;
            LoaderManager.Instance.Load("ui/web.ab", (ab, args) => text = ab.GetAsset<TextAsset>().text).loadFromCacheOrWebServer = true;
            Until(() => text != null);
            Assert.Equal("from web", text);
            Assert.Equal(1, served);
        }
        finally
        {
            ApplicationConfig.cdnResRootUrl = oldRoot;
            server.Stop();
        }
    }
}
