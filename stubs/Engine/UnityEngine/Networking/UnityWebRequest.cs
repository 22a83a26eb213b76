// Stand-in for UnityEngine.Networking.UnityWebRequest (Unity engine): real HTTP through one HttpClient,
// finished on the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient http = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        static readonly List<UnityWebRequest> pending = new List<UnityWebRequest>();
        static UnityWebRequest()
        {
            Host.AddTicker(_ =>
            {
                foreach (var r in pending.ToArray())
                    if (r.task.IsCompleted) { pending.Remove(r); r.Finish(); }
            });
            Host.AddResetter(() => { foreach (var r in pending) r.cts.Cancel(); pending.Clear(); });
        }

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        readonly CancellationTokenSource cts = new CancellationTokenSource();
        UnityWebRequestAsyncOperation op;
        Task task;
        long received, total = -1;
        byte[] body;
        string fail, reason;

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public bool isDone => op != null && op.isDone;
        public float downloadProgress => isDone ? 1 : total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public static UnityWebRequest Post(string uri, string postData) =>
            new UnityWebRequest(uri, "POST")
            {
                uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""))) { contentType = "application/x-www-form-urlencoded" },
                downloadHandler = new DownloadHandlerBuffer()
            };

        public void SetRequestHeader(string name, string value) => headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (op != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its method cannot be reused");
            op = new UnityWebRequestAsyncOperation();
            var msg = new HttpRequestMessage(new HttpMethod(method), url);
            msg.Headers.ConnectionClose = true; // a fresh connection each request: no race with a server closing an idle one
            if (uploadHandler != null)
            {
                msg.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                // When contentType is null, this stub sends no Content-Type at all, unlike Unity,
                // whose upload handler falls back to application/octet-stream.
                if (uploadHandler.contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
            }
            foreach (var h in headers)
                if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value) && msg.Content != null)
                {
                    msg.Content.Headers.Remove(h.Key);
                    msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            if (timeout > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeout));
            task = Run(msg);
            pending.Add(this);
            return op;
        }

        async Task Run(HttpRequestMessage msg)
        {
            try
            {
                using (msg)
                using (var resp = await http.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, cts.Token))
                {
                    responseCode = (long)resp.StatusCode;
                    reason = resp.ReasonPhrase;
                    total = resp.Content.Headers.ContentLength ?? -1;
                    var ms = new MemoryStream();
                    using (var s = await resp.Content.ReadAsStreamAsync(cts.Token))
                    {
                        var buf = new byte[16384];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length, cts.Token)) > 0) { ms.Write(buf, 0, n); Interlocked.Add(ref received, n); }
                    }
                    body = ms.ToArray();
                }
            }
            catch (OperationCanceledException) { fail = "Request timeout"; }
            catch (HttpRequestException e)
            {
                fail = e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host"
                    : e.HttpRequestError == HttpRequestError.ConnectionError ? "Cannot connect to destination host" : e.Message;
            }
            catch (Exception e) { fail = e.Message; }
        }

        void Finish()
        {
            if (fail != null) { isNetworkError = true; error = fail; responseCode = 0; }
            else
            {
                if (responseCode >= 400) error = "HTTP/1.1 " + responseCode + " " + reason;
                downloadHandler?.Receive(body);
            }
            op.SetDone();
        }

        public void Dispose() { if (op != null && !op.isDone) { pending.Remove(this); cts.Cancel(); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UploadHandler
    {
        internal byte[] bytes;
        public byte[] data => bytes;
        public string contentType { get; set; }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { bytes = data; }
    }

    public class DownloadHandler
    {
        byte[] bytes;
        internal void Receive(byte[] data) => bytes = data;
        public byte[] data => bytes;
        /// <summary>
        /// This stub always decodes the body as UTF-8, unlike Unity, which takes the encoding from
        /// the charset of the response's Content-Type and uses UTF-8 only when none is given.
        /// </summary>
        public string text => bytes == null ? "" : Encoding.UTF8.GetString(bytes);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }
}
