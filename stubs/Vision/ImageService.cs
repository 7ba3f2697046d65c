// Stand-in for the image-labelling service that the AR talk event sends its photo to (Google Cloud
// Vision's images:annotate at https://vision.googleapis.com): a loopback HTTP server that answers each
// annotate POST with the labels and web entities that a run or a test placed, and records what it
// received. It looks at no image and recognises nothing itself.
//
//   var vision = new ImageService();
//   vision.Start();                                    // binds 127.0.0.1 on a free port, as GameServer does
//   UnityWebRequest.Hosts[ImageService.Origin] = vision.Address;   // the service's address leads here
//   vision.Labels("Flower", "Plant");                  // what LABEL_DETECTION answers (labelAnnotations)
//   vision.WebEntities("Tokyo Tower");                 // what WEB_DETECTION answers (webDetection.webEntities)
//   vision.Requests                                    // what was received: per image its "content" and
//                                                      // each feature's "type" and "maxResults"; "key" of the query
//
// Each image of the body's "requests" gets its response, in order, with what was placed for each feature
// type it asks (at most its maxResults); a feature type asked and nothing placed answers an empty list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using ServerStandIn;

namespace VisionStandIn
{
    public class ImageService : IDisposable
    {
        public const string Origin = "https://vision.googleapis.com";

        readonly object lock_ = new object();
        readonly List<ReceivedRequest> requests_ = new List<ReceivedRequest>();
        string[] labels_ = new string[0], webEntities_ = new string[0];
        HttpListener listener_;
        Thread thread_;

        public int Port { get; private set; }
        public string Address { get { return "http://127.0.0.1:" + Port + "/"; } }

        public void Start()
        {
            for (int attempt = 0; ; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                listener_ = new HttpListener();
                listener_.Prefixes.Add(Address);
                try
                {
                    listener_.Start();
                    break;
                }
                catch (HttpListenerException)
                {
                    listener_.Close();
                    if (attempt >= 10) throw;
                }
            }
            thread_ = new Thread(Loop) { IsBackground = true, Name = "ImageService" };
            thread_.Start();
        }

        public void Dispose()
        {
            if (listener_ == null) return;
            listener_.Close();
            listener_ = null;
            thread_.Join(1000);
        }

        public void Labels(params string[] descriptions)
        {
            lock (lock_) labels_ = descriptions;
        }

        public void WebEntities(params string[] descriptions)
        {
            lock (lock_) webEntities_ = descriptions;
        }

        public List<ReceivedRequest> Requests
        {
            get { lock (lock_) return new List<ReceivedRequest>(requests_); }
        }

        void Loop()
        {
            var listener = listener_;
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[ImageService] " + e);
                    try { Send(context.Response, 400, "{\"error\":{\"code\":400,\"message\":\"" + e.Message.Replace("\"", "'") + "\"}}"); } catch (Exception) { }
                }
            }
        }

        void Handle(HttpListenerContext context)
        {
            var req = context.Request;
            string path = req.Url.AbsolutePath.TrimStart('/');
            var received = new ReceivedRequest { Name = path.Substring(path.LastIndexOf('/') + 1), Path = path, Method = req.HttpMethod, UserAgent = req.UserAgent };
            received.Fields.Add(new KeyValuePair<string, string>("key", req.QueryString["key"]));
            string body;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            try
            {
                if (req.HttpMethod != "POST" || path != "v1/images:annotate")
                {
                    Send(context.Response, 404, "{\"error\":{\"code\":404,\"message\":\"not found: " + path + "\"}}");
                    return;
                }
                var responses = new JsonArray();
                foreach (var image in JsonNode.Parse(body)["requests"].AsArray())
                {
                    received.Fields.Add(new KeyValuePair<string, string>("content", (string)image["image"]["content"]));
                    var response = new JsonObject();
                    foreach (var feature in image["features"].AsArray())
                    {
                        string type = (string)feature["type"];
                        int max = feature["maxResults"] != null ? (int)feature["maxResults"] : 10;
                        received.Fields.Add(new KeyValuePair<string, string>("type", type));
                        received.Fields.Add(new KeyValuePair<string, string>("maxResults", max.ToString()));
                        string[] placed;
                        lock (lock_) placed = type == "LABEL_DETECTION" ? labels_ : type == "WEB_DETECTION" ? webEntities_ : null;
                        if (placed == null) continue;
                        var list = new JsonArray(placed.Take(max).Select(d => (JsonNode)new JsonObject { ["description"] = d }).ToArray());
                        if (type == "LABEL_DETECTION") response["labelAnnotations"] = list;
                        else response["webDetection"] = new JsonObject { ["webEntities"] = list };
                    }
                    responses.Add(response);
                }
                Send(context.Response, 200, new JsonObject { ["responses"] = responses }.ToJsonString());
            }
            finally
            {
                lock (lock_) requests_.Add(received);
            }
        }

        static void Send(HttpListenerResponse response, int status, string text)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.ContentType = "application/json; charset=UTF-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }
    }
}
