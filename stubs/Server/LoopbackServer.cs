// The loopback HTTP server that the stand-ins of outside servers share (the game server's, the AR
// image service's): it binds 127.0.0.1 on a free port and hands each request to Handle on its own thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ServerStandIn
{
    public abstract class LoopbackServer : IDisposable
    {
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
            thread_ = new Thread(Loop) { IsBackground = true, Name = GetType().Name };
            thread_.Start();
        }

        public void Stop()
        {
            if (listener_ == null) return;
            listener_.Stop();
            listener_.Close();
            listener_ = null;
            if (thread_ != null) thread_.Join(1000);
            thread_ = null;
        }

        public void Dispose()
        {
            Stop();
        }

        void Loop()
        {
            var listener = listener_;
            while (listener != null && listener.IsListening)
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
                    Console.Error.WriteLine("[" + GetType().Name + "] " + e);
                    try { Send(context.Response, 500, Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
                }
            }
        }

        protected abstract void Handle(HttpListenerContext context);

        protected static void Send(HttpListenerResponse response, int status, byte[] body, string contentType = "application/octet-stream")
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.OutputStream.Close();
        }
    }
}
