// Stand-in for the image-labelling service that the AR talk event sends its photo to (Google Cloud
// Vision's images:annotate at https://vision.googleapis.com): a loopback HTTP server that answers each
// annotate POST with the labels and web entities that a run or a test placed, and records what it
// received. It looks at no image and recognises nothing itself.
//
//   var vision = new ImageService();
//   vision.Start();                                    // binds 127.0.0.1 on a free port (LoopbackServer)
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
using System.Text;
using System.Text.Json.Nodes;
using ServerStandIn;

namespace VisionStandIn
{
    public class ImageService : LoopbackServer
    {
        public const string Origin = "https://vision.googleapis.com";

        readonly object lock_ = new object();
        readonly List<ReceivedRequest> requests_ = new List<ReceivedRequest>();
        string[] labels_ = new string[0], webEntities_ = new string[0];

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

        protected override void Handle(HttpListenerContext context)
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
                    Send(context.Response, 404, Encoding.UTF8.GetBytes("not found: " + path));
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
                Send(context.Response, 200, Encoding.UTF8.GetBytes(new JsonObject { ["responses"] = responses }.ToJsonString()), "application/json; charset=utf-8");
            }
            finally
            {
                lock (lock_) requests_.Add(received);
            }
        }
    }
}
