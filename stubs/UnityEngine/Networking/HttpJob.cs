// Stand-in for Unity's native HTTP transport: a real request sent with System.Net.Http, seen done by the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpJob
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler
        {
            UseCookies = false,
            UseProxy = false,
            AllowAutoRedirect = true,
            AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate,
        }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly CancellationTokenSource cts = new CancellationTokenSource();
        readonly Task task;
        public long status;
        public string reason;
        public readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] body = new byte[0];
        public string error;
        public bool networkError;

        public HttpJob(string method, string url, IEnumerable<KeyValuePair<string, string>> requestHeaders, byte[] data, string contentType, int timeoutSeconds)
        {
            var msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), url);
            string ct = contentType;
            foreach (var h in requestHeaders)
            {
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) { ct = h.Value; continue; }
                msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            if (data != null)
            {
                msg.Content = new ByteArrayContent(data);
                if (!string.IsNullOrEmpty(ct)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
            }
            if (timeoutSeconds > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
            task = Run(msg);
        }

        async Task Run(HttpRequestMessage msg)
        {
            try
            {
                using (var resp = await client.SendAsync(msg, cts.Token).ConfigureAwait(false))
                {
                    status = (long)resp.StatusCode;
                    reason = resp.ReasonPhrase;
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
                    body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException)
            {
                networkError = true;
                error = aborted ? "Request aborted" : "Request timeout";
            }
            catch (Exception e)
            {
                networkError = true;
                error = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
            }
        }

        bool aborted;
        public void Abort() { aborted = true; cts.Cancel(); }

        // each frame: a finished request is taken in; a loopback request is waited for so that runs stay reproducible
        public bool Poll()
        {
            if (!task.IsCompleted)
            {
                // Unlike Unity, where a pending request never holds up the frame, a poll here
                // blocks for up to ten seconds waiting for the request to finish.
                try { task.Wait(TimeSpan.FromSeconds(10)); } catch (AggregateException) { }
            }
            return task.IsCompleted;
        }
    }
}
