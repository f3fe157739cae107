// Stand-in for Unity's WWW and WWWForm: real HTTP through System.Net.Http on a background task, file:// URLs and plain paths read the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        volatile float progressRaw;
        byte[] data;
        string errorText;
        Texture2D tex;
        AssetBundle bundle;
        bool bundleTried;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Fetch(url, postData, headers));
        }

        public string url { get; }
        public bool isDone { get { return done; } }
        public float progress { get { return done ? 1f : progressRaw; } }
        public string error { get { return done ? errorText : null; } }
        public byte[] bytes { get { return done && data != null ? data : Array.Empty<byte>(); } }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public override bool keepWaiting { get { return !done; } }

        public Texture2D texture
        {
            get
            {
                if (tex == null && done)
                {
                    tex = new Texture2D(2, 2);
                    tex.LoadImage(bytes);
                }
                return tex;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!bundleTried && done && errorText == null)
                {
                    bundleTried = true;
                    bundle = AssetBundle.LoadFromMemory(bytes);
                }
                return bundle;
            }
        }

        async Task Fetch(string target, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri;
                if (!Uri.TryCreate(target, UriKind.Absolute, out uri) || uri.IsFile)
                {
                    data = await File.ReadAllBytesAsync(uri != null && uri.IsFile ? uri.LocalPath : target, cancel.Token);
                    return;
                }
                using var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                if (headers != null)
                {
                    foreach (var h in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using HttpResponseMessage response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                lock (responseHeaders)
                {
                    responseHeaders["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers)
                    {
                        responseHeaders[h.Key] = string.Join(", ", h.Value);
                    }
                    foreach (var h in response.Content.Headers)
                    {
                        responseHeaders[h.Key] = string.Join(", ", h.Value);
                    }
                }
                long total = response.Content.Headers.ContentLength ?? -1;
                var ms = new MemoryStream();
                using (Stream s = await response.Content.ReadAsStreamAsync(cancel.Token))
                {
                    var buf = new byte[16384];
                    int n;
                    while ((n = await s.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0)
                    {
                        ms.Write(buf, 0, n);
                        if (total > 0)
                        {
                            progressRaw = Math.Min(0.99f, (float)ms.Length / total);
                        }
                    }
                }
                data = ms.ToArray();
                if (!response.IsSuccessStatusCode)
                {
                    errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                errorText = e is OperationCanceledException ? "Request aborted" : e.Message;
            }
            finally
            {
                done = true;
            }
        }

        public void Dispose()
        {
            if (!done)
            {
                cancel.Cancel();
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mime)> fields = new List<(string, byte[], string, string)>();
        readonly string boundary = "----form" + Guid.NewGuid().ToString("N");
        bool binary;

        public void AddField(string fieldName, string value) { fields.Add((fieldName, Encoding.UTF8.GetBytes(value ?? ""), null, "text/plain; charset=\"utf-8\"")); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            binary = true;
            // Unity checks whether the contents start with the PNG signature and then defaults to
            // a .png name and image/png type. This stub always falls back to fieldName + ".dat"
            // and application/octet-stream. Unity also reads contents.Length there, so null
            // contents throw in Unity but become an empty field here.
            fields.Add((fieldName, contents ?? Array.Empty<byte>(), fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { ["Content-Type"] = binary ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" }; }
        }

        public byte[] data
        {
            get
            {
                var ms = new MemoryStream();
                void W(string s) { byte[] b = Encoding.UTF8.GetBytes(s); ms.Write(b, 0, b.Length); }
                for (int i = 0; i < fields.Count; i++)
                {
                    var f = fields[i];
                    if (!binary)
                    {
                        W((i > 0 ? "&" : "") + WWW.EscapeURL(f.name) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.data)));
                        continue;
                    }
                    W("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.name + "\"" + (f.fileName != null ? "; filename=\"" + f.fileName + "\"" : "") + "\r\nContent-Type: " + f.mime + "\r\n\r\n");
                    ms.Write(f.data, 0, f.data.Length);
                    W("\r\n");
                }
                if (binary)
                {
                    W("--" + boundary + "--\r\n");
                }
                return ms.ToArray();
            }
        }
    }
}
