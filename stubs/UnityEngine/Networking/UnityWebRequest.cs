// Stand-in for Unity's UnityEngine.Networking web requests: real HTTP through HttpJob.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] data_;
        public byte[] data { get { return data_; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { data_ = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] data_;
        public bool isDone { get; internal set; }
        public byte[] data { get { return data_; } }
        /// <summary>
        /// Always decoded as UTF-8 here; Unity uses the charset named in the response's
        /// Content-Type when there is one.
        /// </summary>
        public string text { get { return data_ == null ? null : Encoding.UTF8.GetString(data_); } }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        internal override bool Poll() { return webRequest.Poll(); }
    }

    public class UnityWebRequest : IDisposable
    {
        // host/tests: like a hosts file, an outside address whose requests go to a stand-in on this machine
        // ("https://vision.googleapis.com" -> "http://127.0.0.1:<port>/"); the request's url stays as the code gave it
        public static readonly Dictionary<string, string> Hosts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        HttpJob job;
        UnityWebRequestAsyncOperation op;
        bool done;

        public UnityWebRequest() { method = "GET"; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public bool isDone { get { return done; } }
        public string error
        {
            get
            {
                if (!done) return null;
                if (job.networkError) return job.error;
                if (job.status >= 400) return "HTTP/1.1 " + job.status + " " + job.reason;
                return null;
            }
        }
        public long responseCode { get { return done ? job.status : -1; } }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second send returns the same operation here, whereas Unity throws
            // InvalidOperationException.
            if (op != null) return op;
            job = new HttpJob(method, Route(url), requestHeaders, uploadHandler != null ? uploadHandler.data : null,
                              uploadHandler != null ? uploadHandler.contentType : null, timeout);
            op = new UnityWebRequestAsyncOperation { webRequest = this };
            Engine.AddOperation(op);
            return op;
        }

        static string Route(string url)
        {
            foreach (var h in Hosts)
                if (url != null && url.StartsWith(h.Key + "/", StringComparison.OrdinalIgnoreCase)) return h.Value.TrimEnd('/') + url.Substring(h.Key.Length);
            return url;
        }

        internal bool Poll()
        {
            if (done) return true;
            if (!job.Poll()) return false;
            done = true;
            if (downloadHandler != null && !job.networkError)
            {
                downloadHandler.data_ = job.body;
                downloadHandler.isDone = true;
            }
            return true;
        }

        public void Abort() { if (job != null && !done) job.Abort(); }
        /// <summary>
        /// Does nothing here; Unity frees the request and, by default, its upload and download
        /// handlers.
        /// </summary>
        public void Dispose() { }
    }
}
