// Stand-in for the game's server: a loopback HTTP server that answers each "<name>.do" with the
// reply a run or a test placed for it, and serves placed files (asset-bundle catalogue, bundles).
//
//   var server = new GameServer("data-folder");   // folder optional
//   server.Start();                               // binds 127.0.0.1 on a free port
//   server.Address                                // "http://127.0.0.1:<port>/"
//   server.Reply("Login", "{...}");               // or data-folder/Login.json
//   server.Reply("Home", req => "{...}");         // reply made per request
//   server.Place("ab/1/ja/catalog.json", text);   // or data-folder/ab/1/ja/catalog.json
//   server.AddKey(key);                           // a key the client may seal requests with
//   server.Requests / server.Last("Login")        // what was received (name + fields)
//   server.Stop();
//
// Any path ending in <name>.do gets the reply for <name>; a name with no reply gets 404. In a reply
// or placed text, the token {server} is replaced by Address, so GetUrl can hand out
// "{server}sim/" and "{server}chat/". Master data is kept readable in data-folder/basedata/<type>/*.json
// (each file a part of the tables, arrays and objects joined, {server} replaced too); GetBaseData with that type answers it in the game's
// format (base64 of its gzip). Nothing is accepted by default: purchase endpoints have no
// reply unless a test places one.
//
// Protocol (as TALVORA.Http.Connection speaks it): fields form-encoded in the query (GET) or an
// application/x-www-form-urlencoded body (POST) or the parts of a multipart/form-data body (POST);
// header User-Agent; cookie JSESSIONID=<sid> once Login handed one out. A sealed request carries
// the single field "e" = Base64(IV + AES-128-CBC cipher of the form text, PKCS7, key = MD5(UTF-8
// key string)); its reply is sealed the same way.
// The server opens it with a key given by AddKey or an "ek" value it sent in an earlier reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace ServerStandIn
{
    public class ReceivedRequest
    {
        public string Name;        // "Login" for .../Login.do; the path for other files
        public string Path;
        public string Method;
        public string UserAgent;
        public string SessionId;   // from the JSESSIONID cookie
        public string Key;         // the key the request was sealed with (null when plain)
        public List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public string Get(string field)
        {
            foreach (var f in Fields) if (f.Key == field) return f.Value;
            return null;
        }

        public string[] GetAll(string field)
        {
            var list = new List<string>();
            foreach (var f in Fields) if (f.Key == field) list.Add(f.Value);
            return list.ToArray();
        }

        public override string ToString()
        {
            var sb = new StringBuilder(Name);
            foreach (var f in Fields) sb.Append(' ').Append(f.Key).Append('=').Append(f.Value);
            return sb.ToString();
        }
    }

    public class GameServer : LoopbackServer
    {
        public const string ServerToken = "{server}";

        readonly object lock_ = new object();
        readonly Dictionary<string, Func<ReceivedRequest, string>> replies_ = new Dictionary<string, Func<ReceivedRequest, string>>();
        readonly Dictionary<string, byte[]> files_ = new Dictionary<string, byte[]>();
        readonly List<string> keys_ = new List<string>();
        readonly List<ReceivedRequest> requests_ = new List<ReceivedRequest>();

        public string DataFolder { get; set; }

        public GameServer(string dataFolder = null)
        {
            DataFolder = dataFolder;
        }

        /// <summary>Places the reply for "<name>.do".</summary>
        public void Reply(string name, string json)
        {
            Reply(name, _ => json);
        }

        public void Reply(string name, Func<ReceivedRequest, string> reply)
        {
            lock (lock_) replies_[name] = reply;
        }

        /// <summary>Drops a reply placed in code (the data-folder file, if any, answers again).</summary>
        public void Unreply(string name)
        {
            lock (lock_) replies_.Remove(name);
        }

        /// <summary>Places a file served at a path under Address (e.g. "ab/1/ja/catalog.json").</summary>
        public void Place(string path, string text)
        {
            Place(path, Encoding.UTF8.GetBytes(text));
        }

        public void Place(string path, byte[] data)
        {
            lock (lock_) files_[path.TrimStart('/')] = data;
        }

        public void AddKey(string key)
        {
            lock (lock_) if (!string.IsNullOrEmpty(key) && !keys_.Contains(key)) keys_.Add(key);
        }

        public List<ReceivedRequest> Requests
        {
            get { lock (lock_) return new List<ReceivedRequest>(requests_); }
        }

        public ReceivedRequest Last(string name)
        {
            lock (lock_)
            {
                for (int i = requests_.Count - 1; i >= 0; i--) if (requests_[i].Name == name) return requests_[i];
            }
            return null;
        }

        public void ClearRequests()
        {
            lock (lock_) requests_.Clear();
        }

        protected override void Handle(HttpListenerContext context)
        {
            var req = context.Request;
            string path = Uri.UnescapeDataString(req.Url.AbsolutePath).TrimStart('/');
            string form = req.Url.Query.Length > 1 ? req.Url.Query.Substring(1) : string.Empty;
            List<KeyValuePair<string, string>> parts = null;
            if (req.HasEntityBody)
            {
                var boundary = Regex.Match(req.ContentType ?? string.Empty, "^multipart/form-data;.*boundary=\"?([^\";]+)");
                if (boundary.Success)
                {
                    var raw = new MemoryStream();
                    req.InputStream.CopyTo(raw);
                    parts = Multipart(raw.ToArray(), boundary.Groups[1].Value);
                }
                else
                {
                    using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                    {
                        string body = reader.ReadToEnd();
                        if (body.Length > 0) form = form.Length > 0 ? form + "&" + body : body;
                    }
                }
            }

            var received = new ReceivedRequest
            {
                Path = path,
                Method = req.HttpMethod,
                UserAgent = req.UserAgent,
            };
            var cookie = req.Cookies["JSESSIONID"];
            if (cookie != null) received.SessionId = cookie.Value;

            var fields = ParseForm(form);
            if (fields.Count == 1 && fields[0].Key == "e")
            {
                string key;
                string opened = OpenWithKnownKey(fields[0].Value, out key);
                if (opened == null)
                {
                    received.Name = NameOf(path);
                    received.Fields = fields;
                    Record(received);
                    Send(context.Response, 400, Encoding.UTF8.GetBytes("no known key opens this request"));
                    return;
                }
                received.Key = key;
                fields = ParseForm(opened);
            }
            if (parts != null) fields.AddRange(parts);
            received.Fields = fields;

            if (path.EndsWith(".do", StringComparison.Ordinal))
            {
                received.Name = NameOf(path);
                Record(received);
                string reply = FindReply(received);
                if (reply == null)
                {
                    Send(context.Response, 404, Encoding.UTF8.GetBytes("no reply placed for " + received.Name));
                    return;
                }
                reply = reply.Replace(ServerToken, Address);
                LearnKeys(reply);
                byte[] body = Encoding.UTF8.GetBytes(received.Key != null ? Seal(reply, received.Key) : reply);
                Send(context.Response, 200, body, "application/json; charset=utf-8");
                return;
            }

            received.Name = path;
            Record(received);
            byte[] file = FindFile(path);
            if (file == null)
            {
                Send(context.Response, 404, Encoding.UTF8.GetBytes("not found: " + path));
                return;
            }
            Send(context.Response, 200, file);
        }

        static string NameOf(string path)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            return last.EndsWith(".do", StringComparison.Ordinal) ? last.Substring(0, last.Length - 3) : last;
        }

        void Record(ReceivedRequest received)
        {
            lock (lock_) requests_.Add(received);
        }

        string FindReply(ReceivedRequest received)
        {
            Func<ReceivedRequest, string> reply;
            lock (lock_) replies_.TryGetValue(received.Name, out reply);
            if (reply != null) return reply(received);
            if (DataFolder == null) return null;
            string file = Path.Combine(DataFolder, received.Name + ".json");
            if (File.Exists(file)) return File.ReadAllText(file);
            string type = received.Get("type");
            string folder = Path.Combine(DataFolder, "basedata", type ?? string.Empty);
            if (received.Name != "GetBaseData" || type == null || !Directory.Exists(folder)) return null;
            return "{\"res_code\":0,\"data\":\"" + Gzip(MasterData(folder).Replace(ServerToken, Address)) + "\"}";
        }

        // The files of one master-data type, merged in file-name order: arrays are joined, objects merged key by key.
        static string MasterData(string folder)
        {
            var data = new JsonObject();
            var files = Directory.GetFiles(folder, "*.json");
            Array.Sort(files, StringComparer.Ordinal);
            foreach (var file in files)
            {
                Join(data, JsonNode.Parse(File.ReadAllText(file)).AsObject());
            }
            return data.ToJsonString();
        }

        static void Join(JsonObject data, JsonObject part)
        {
            foreach (var pair in part)
            {
                var had = data[pair.Key];
                var add = pair.Value == null ? null : pair.Value.DeepClone();
                if (had is JsonArray && add is JsonArray) foreach (var item in add.AsArray()) had.AsArray().Add(item.DeepClone());
                else if (had is JsonObject && add is JsonObject) Join(had.AsObject(), add.AsObject());
                else data[pair.Key] = add;
            }
        }

        static string Gzip(string text)
        {
            var bytes = new MemoryStream();
            using (var gz = new System.IO.Compression.GZipStream(bytes, System.IO.Compression.CompressionLevel.Optimal))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                gz.Write(plain, 0, plain.Length);
            }
            return Convert.ToBase64String(bytes.ToArray());
        }

        byte[] FindFile(string path)
        {
            byte[] data;
            lock (lock_) files_.TryGetValue(path, out data);
            if (data == null && DataFolder != null)
            {
                string file = Path.GetFullPath(Path.Combine(DataFolder, path));
                if (file.StartsWith(Path.GetFullPath(DataFolder), StringComparison.Ordinal) && File.Exists(file))
                {
                    data = File.ReadAllBytes(file);
                }
            }
            if (data == null) return null;
            // text files get the server token replaced like replies
            string ext = Path.GetExtension(path);
            if (ext == ".json" || ext == ".txt")
            {
                data = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(data).Replace(ServerToken, Address));
            }
            return data;
        }

        void LearnKeys(string reply)
        {
            foreach (Match m in Regex.Matches(reply, "\"ek\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\""))
            {
                AddKey(Regex.Unescape(m.Groups[1].Value));
            }
        }

        string OpenWithKnownKey(string sealedText, out string key)
        {
            List<string> keys;
            lock (lock_) keys = new List<string>(keys_);
            // the most recently learned key first
            for (int i = keys.Count - 1; i >= 0; i--)
            {
                try
                {
                    string text = Open(sealedText, keys[i]);
                    if (IsForm(text))
                    {
                        key = keys[i];
                        return text;
                    }
                }
                catch (CryptographicException) { }
                catch (FormatException) { }
                catch (ArgumentException) { }
            }
            key = null;
            return null;
        }

        static bool IsForm(string text)
        {
            foreach (char c in text) if (c < 0x21 || c > 0x7e) return false;
            return true;
        }

        static List<KeyValuePair<string, string>> ParseForm(string form)
        {
            var list = new List<KeyValuePair<string, string>>();
            if (string.IsNullOrEmpty(form)) return list;
            foreach (string part in form.Split('&'))
            {
                if (part.Length == 0) continue;
                int eq = part.IndexOf('=');
                string k = eq < 0 ? part : part.Substring(0, eq);
                string v = eq < 0 ? string.Empty : part.Substring(eq + 1);
                list.Add(new KeyValuePair<string, string>(Unescape(k), Unescape(v)));
            }
            return list;
        }

        // a multipart/form-data body: each part's name and text (a file part's bytes kept one char a byte)
        static List<KeyValuePair<string, string>> Multipart(byte[] body, string boundary)
        {
            var list = new List<KeyValuePair<string, string>>();
            foreach (string part in Encoding.Latin1.GetString(body).Split("--" + boundary))
            {
                int head = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                var name = head < 0 ? Match.Empty : Regex.Match(part.Substring(0, head), "name=\"([^\"]*)\"");
                if (!name.Success) continue;
                string value = part.Substring(head + 4, part.Length - head - 4 - (part.EndsWith("\r\n", StringComparison.Ordinal) ? 2 : 0));
                if (part.Substring(0, head).IndexOf("filename=", StringComparison.Ordinal) < 0) value = Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
                list.Add(new KeyValuePair<string, string>(name.Groups[1].Value, value));
            }
            return list;
        }

        static string Unescape(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }


        static Aes MakeAes(string key)
        {
            var aes = Aes.Create();
            aes.Key = MD5.HashData(Encoding.UTF8.GetBytes(key));
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            return aes;
        }

        public static string Seal(string text, string key)
        {
            using (var aes = MakeAes(key))
            {
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher;
                using (var enc = aes.CreateEncryptor()) cipher = enc.TransformFinalBlock(plain, 0, plain.Length);
                byte[] all = new byte[aes.IV.Length + cipher.Length];
                Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
                return Convert.ToBase64String(all);
            }
        }

        public static string Open(string sealedText, string key)
        {
            byte[] all = Convert.FromBase64String(sealedText.Trim());
            using (var aes = MakeAes(key))
            {
                byte[] iv = new byte[16];
                Buffer.BlockCopy(all, 0, iv, 0, 16);
                aes.IV = iv;
                using (var dec = aes.CreateDecryptor()) return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, all.Length - 16));
            }
        }
    }
}
