// Stand-in for Unity's WWW and WWWForm: real HTTP through the Networking transport.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<string[]> files = new List<string[]>();   // field, file name, mime type
        readonly List<byte[]> fileData = new List<byte[]>();
        /// <summary>
        /// This boundary is fixed here; Unity generates a random one for each form.
        /// </summary>
        readonly string boundary = "----form-boundary-7a3f";

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? ""))); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            files.Add(new[] { fieldName, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream" });
            fileData.Add(contents ?? new byte[0]);
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", files.Count > 0 ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                    return Encoding.ASCII.GetBytes(string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WebUtility.UrlEncode(Encoding.UTF8.GetString(f.Value)))));
                var m = new MemoryStream();
                Action<string> w = s => { var b = Encoding.UTF8.GetBytes(s); m.Write(b, 0, b.Length); };
                foreach (var f in fields)
                {
                    w("--" + boundary + "\r\nContent-Type: text/plain; charset=\"utf-8\"\r\nContent-disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n");
                    m.Write(f.Value, 0, f.Value.Length);
                    w("\r\n");
                }
                for (int i = 0; i < files.Count; i++)
                {
                    w("--" + boundary + "\r\nContent-Type: " + files[i][2] + "\r\nContent-disposition: form-data; name=\"" + files[i][0] + "\"; filename=\"" + files[i][1] + "\"\r\n\r\n");
                    m.Write(fileData[i], 0, fileData[i].Length);
                    w("\r\n");
                }
                w("--" + boundary + "--\r\n");
                return m.ToArray();
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpJob job;
        readonly Op op;
        bool done;

        class Op : AsyncOperation
        {
            public WWW owner;
            internal override bool Poll() { return owner.Poll(); }
        }

        public WWW(string url) : this(url, null, new Dictionary<string, string>()) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            job = new HttpJob(postData == null ? "GET" : "POST", url, headers ?? new Dictionary<string, string>(), postData,
                              postData != null ? "application/x-www-form-urlencoded" : null, 0);
            op = new Op { owner = this };
            Engine.AddOperation(op);
        }

        bool Poll()
        {
            if (done) return true;
            if (!job.Poll()) return false;
            done = true;
            return true;
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        public string error
        {
            get
            {
                if (!done) return null;
                if (job.networkError) return job.error;
                if (job.status >= 400) return job.status + " " + job.reason;
                return null;
            }
        }
        public string text { get { return done ? Encoding.UTF8.GetString(job.body) : ""; } }
        public Dictionary<string, string> responseHeaders
        {
            get
            {
                if (!done) return new Dictionary<string, string>();
                var h = new Dictionary<string, string>(job.headers, StringComparer.OrdinalIgnoreCase);
                if (!job.networkError) h["STATUS"] = "HTTP/1.1 " + job.status + " " + job.reason;
                return h;
            }
        }

        public void Dispose() { if (!done) job.Abort(); }

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        /// <summary>
        /// The encoding argument is ignored here and UTF-8 is always used, whereas Unity escapes
        /// with the given encoding.
        /// </summary>
        public static string EscapeURL(string s, Encoding e) { return s == null ? null : WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        /// <summary>
        /// The encoding argument is ignored here, whereas Unity unescapes with the given encoding.
        /// </summary>
        public static string UnEscapeURL(string s, Encoding e) { return s == null ? null : WebUtility.UrlDecode(s); }
    }
}
