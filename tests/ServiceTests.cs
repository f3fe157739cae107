/*
 * Runs the network-facing components against the test base's local HTTP server. GUIHttpImage and
 * GUICustomImage download textures, VoiceManager uploads and plays voice data, SDK and push calls
 * show up as logged phone calls, and there is crash reporter setup and a main thread queue.
 * Received counts requests per path, and Until advances frames until a condition holds. The images
 * served under png are 3 pixels wide, and the custom image's default is 5.
 */
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : HttpServerTest
{
    [Fact]
    public void HttpImageShowsTheDownloadedTexture()
    {
        var image = new GameObject("icon").AddComponent<RawImage>().gameObject.AddComponent<GUIHttpImage>();
        Frames(1);
        image.LoadWWW(baseUrl + "png");

        // Until keeps running frames, so the download completes and reaches the RawImage.
        Until(() => image.rawImage.texture != null);

        Assert.Equal(3, image.rawImage.texture.width);
        Assert.True(image.rawImage.enabled);
    }

    [Fact]
    public void HttpImageKeepsTheHttpUrlOverAnOlderLocalLoad()
    {
        string local = Bundle("ui/tex/older.ab", "older.png");
        var image = new GameObject("icon").AddComponent<RawImage>().gameObject.AddComponent<GUIHttpImage>();
        Frames(1);
        image.LoadWWW(local);
        image.LoadWWW(baseUrl + "png");
        // The wait for the request, and the sleep after it, let the HTTP answer arrive while the
        // older local load is still pending.
        Assert.True(SpinWait.SpinUntil(() => Received("/png") == 1, 5000));
        Thread.Sleep(200);

        // Both loads must have finished before the width is checked, so the later HTTP texture is
        // seen to win over the older local one.
        Until(() => image.rawImage.texture != null && TextureManager.Instance.HasTextureLoaded(local));
        Frames(2);

        Assert.Equal(3, image.rawImage.texture.width);
    }

    [Fact]
    public void HttpImageDestroysTheTexturesItDownloaded()
    {
        var image = new GameObject("icon").AddComponent<RawImage>().gameObject.AddComponent<GUIHttpImage>();
        Frames(1);
        image.LoadWWW(baseUrl + "png/a");
        Until(() => image.rawImage.texture != null);
        Texture first = image.rawImage.texture;
        image.LoadWWW(baseUrl + "png/b");
        Until(() => image.rawImage.texture != first);
        Texture second = image.rawImage.texture;
        Frames(1);
        // A texture this component downloaded is destroyed once a new one replaces it; a destroyed
        // texture compares equal to null.
        Assert.True(first == null);

        Object.Destroy(image.gameObject);
        Frames(2);
        Assert.True(second == null);
    }

    [Fact]
    public void HttpImageDestroyedDuringItsDownloadTakesNoTexture()
    {
        var image = new GameObject("icon").AddComponent<RawImage>().gameObject.AddComponent<GUIHttpImage>();
        RawImage raw = image.rawImage;
        Frames(1);
        image.LoadWWW(baseUrl + "png");
        // The object is destroyed while its request is in flight.
        Object.Destroy(image.gameObject);
        Frames(1);

        Assert.True(SpinWait.SpinUntil(() => Received("/png") == 1, 5000));
        Thread.Sleep(200);
        Frames(3);

        // The response arrives after destruction, but the RawImage must not receive it.
        Assert.Null(raw.texture);
    }

    [Fact]
    public void CustomImageLoadsItsUrlOrAsksCheckUrlFirst()
    {
        // Each image gets the same check and default URLs, and differs only in its url and whether
        // it must ask checkUrl first.
        GUICustomImage Image(string url, bool needCheck)
        {
            var image = new GameObject("custom").AddComponent<RawImage>().gameObject.AddComponent<GUICustomImage>();
            image.needCheck = needCheck;
            image.checkUrl = baseUrl + "check";
            image.defaultUrl = baseUrl + "default";
            image.url = url;
            return image;
        }
        RawImage plain = Image(baseUrl + "png/plain", false).GetComponent<RawImage>();
        RawImage approved = Image(baseUrl + "png/ok", true).GetComponent<RawImage>();
        RawImage refused = Image(baseUrl + "png/no", true).GetComponent<RawImage>();

        Until(() => plain.texture != null && approved.texture != null && refused.texture != null);

        Assert.Equal(3, plain.texture.width);
        Assert.Equal(3, approved.texture.width);
        // The refused image falls back to the 5-pixel default.
        Assert.Equal(5, refused.texture.width);
        // Only the two images with needCheck asked /check.
        Assert.Equal(2, Received("/check"));
    }

    [Fact]
    public void CustomImageDestroysTheTexturesItDownloaded()
    {
        var image = new GameObject("custom").AddComponent<RawImage>().gameObject.AddComponent<GUICustomImage>();
        RawImage raw = image.GetComponent<RawImage>();
        image.url = baseUrl + "png/a";
        Until(() => raw.texture != null);
        Texture first = raw.texture;
        image.url = baseUrl + "png/b";
        Until(() => raw.texture != first);
        Texture second = raw.texture;
        Frames(1);
        Assert.True(first == null);

        Object.Destroy(image.gameObject);
        Frames(2);
        Assert.True(second == null);
    }

    [Fact]
    public void CustomImageDestroyedDuringItsDownloadTakesNoTexture()
    {
        var image = new GameObject("custom").AddComponent<RawImage>().gameObject.AddComponent<GUICustomImage>();
        RawImage raw = image.GetComponent<RawImage>();
        image.url = baseUrl + "png";
        Frames(1);
        Object.Destroy(image.gameObject);
        Frames(1);

        Assert.True(SpinWait.SpinUntil(() => Received("/png") == 1, 5000));
        Thread.Sleep(200);
        Frames(3);

        Assert.Null(raw.texture);
    }

    [Fact]
    public void VoiceIsUploadedAsMsgFileAndPlayedToTheVoiceFile()
    {
        // The singleton's private static field is cleared so a fresh VoiceManager is built for
        // this test.
        typeof(Singleton<VoiceManager>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        VoiceManager voice = Singleton<VoiceManager>.Instance;
        string answer = null, empty = null;
        voice.UpLoadVoice(baseUrl + "up", a => answer = a, new WWWForm(), new byte[] { 7, 8, 9 });
        voice.UpLoadVoice(baseUrl + "up", a => empty = a, new WWWForm(), null);
        // With null data the callback gets "" at once; no request is sent, as the single /up count
        // below shows.
        Assert.Equal("", empty);

        Until(() => answer != null);

        // The server echoes the request back, so the answer shows a multipart POST with the msg
        // file field and the bytes 7, 8, 9.
        Assert.StartsWith("POST /up --", answer);
        Assert.Contains("Content-Disposition: form-data; name=\"msg\"; filename=\"wavaudio.amr\"", answer);
        Assert.Contains("\u0007\u0008\u0009", answer);
        Assert.Equal(1, Received("/up"));
        voice.PlayVoice(new byte[] { 4, 5 }, "v1");
        Assert.Equal(new byte[] { 4, 5 }, File.ReadAllBytes(voice.PLAY_VOICE_DIC + voice.PLAY_VOICE_FILE_NAME));
    }

    [Fact]
    public void SdkAndPushCallsReachThePhoneAndTestButtonsMakeThem()
    {
        // The SDK is set up once per process, and later tests reuse the existing instance.
        if (SDK.Instance == null)
        {
            SDK.Init(new GameObject("GameRoot"));
        }
        SDK.Instance.Call(SDKFunction.Vibrate, 100);
        SDK.Instance.CallReturnBool(SDKFunction.IsSDCardExist);
        XGPush.unRegisterXGPush();
        new GameObject("push").AddComponent<XGPushTest>();
        Frames(1);
        // The buttons are pressed by their labels on the XGPushTest component.
        GUI.Click("set tag");
        GUI.Click("register");
        Frames(2);

        Assert.True(Logged("currentActivity.vibrate(100)"));
        Assert.True(Logged("currentActivity.isSDCardExist()"));
        Assert.True(Logged("currentActivity.unRegisterXGPush()"));
        Assert.True(Logged("currentActivity.setXGTag(alia2)"));
        Assert.True(Logged("currentActivity.registerXGPush(True)"));
        // setXGTag(alia1) is expected in exactly one log line, so it is sent only once.
        Assert.Single(logs.FindAll(l => l.EndsWith("setXGTag(alia1)")));
        Assert.False(Logged("deleteXGTag"));
    }

    [Fact]
    public void BuglyInitConfiguresTheReporterAndRemovesItself()
    {
        var go = new GameObject("bugly");
        go.AddComponent<BuglyInit>();
        Frames(1);

        Assert.True(Logged("[Bugly] ConfigDefault " + ApplicationConfig.FNChannel + " " + ApplicationConfig.resVersion));
        // The crash reporter's callback is expected to be BaseLogger's ProcessExceptionReport.
        Assert.Equal(typeof(BaseLogger).GetMethod("ProcessExceptionReport"), BuglyAgent.LogCallback.Method);
        // The component removes itself once configuration is done.
        Assert.Null(go.GetComponent<BuglyInit>());
    }

    [Fact]
    public void LoomRunsAnActionQueuedBeforeAnythingElse()
    {
        bool ran = false;
        // The action is queued before any frame has run, and it must still run on the first frame.
        Loom.QueueOnMainThread(() => ran = true);
        Frames(1);
        Assert.True(ran);
    }
}
