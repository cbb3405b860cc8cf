// Stands in for the game's server: an HttpListener on 127.0.0.1 that answers ServerApiMN's form posts
// from the players' state it keeps in memory. Routes are registered per part (Api.cs; PvP/PvE add theirs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Base URL without a trailing slash, e.g. http://127.0.0.1:5123</summary>
        public string Url { get; private set; }

        private HttpListener _Listener;
        private readonly object _Lock = new object();
        private readonly Dictionary<string, Func<Dictionary<string, string>, string>> _Routes =
            new Dictionary<string, Func<Dictionary<string, string>, string>>();

        /// <summary>Starts listening on 127.0.0.1:port (0 = a free port).</summary>
        public static Server Start(int port = 0)
        {
            Server server = new Server();
            server.AddMainRoutes();
            server.AddPvpRoutes();
            server.AddPveRoutes();
            for (int attempt = 0; ; attempt++)
            {
                int p = port != 0 ? port : FreePort();
                HttpListener listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { listener.Start(); }
                catch (HttpListenerException) when (port == 0 && attempt < 5) { continue; }
                server._Listener = listener;
                server.Url = "http://127.0.0.1:" + p;
                break;
            }
            Task.Run(server.Loop);
            return server;
        }

        public void Stop()
        {
            try { _Listener.Stop(); _Listener.Close(); } catch (ObjectDisposedException) { }
        }

        private static int FreePort()
        {
            TcpListener tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return port;
        }

        private async Task Loop()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _Listener.GetContextAsync(); }
                catch (Exception) { return; }
                Handle(ctx);
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            string reply;
            try
            {
                string path = string.Join("/", ctx.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries));
                Dictionary<string, string> form = ReadForm(ctx.Request);
                Func<Dictionary<string, string>, string> route;
                if (_Routes.TryGetValue(path, out route))
                {
                    lock (_Lock) reply = route(form);
                }
                else
                {
                    status = 404;
                    reply = "NOT_FOUND";
                }
            }
            catch (Exception e)
            {
                status = 500;
                reply = e.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = reply.StartsWith("{") ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        /// <summary>Form fields of a urlencoded post.</summary>
        private static Dictionary<string, string> ReadForm(HttpListenerRequest req)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string body;
            using (StreamReader reader = new StreamReader(req.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                form[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return form;
        }
    }
}
