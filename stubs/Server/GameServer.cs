// Stand-in for the game's server: sign-in, per-user progress (concept maps, kept in memory) and the
// asset bundle files, as JSON over HTTP on 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace StubServer
{
    public class User { public string user, pass, name, role; public int id; }
    public class Status { public int code; public string message; }
    public class Challenge { public int id; public int concept; public string conceptDate = ""; }
    public class Episode { public List<Challenge> challenges = new List<Challenge>(); public int releaseType; }
    public class ConceptMap { public Dictionary<string, Episode> episodes = new Dictionary<string, Episode>(); public int energyCubes; public string token = ""; }

    public sealed class GameServer : IDisposable
    {
        const int BlockByConcept = 0, AllowByConcept = 1, AllowByFirstAccess = 3, AllowForTeacher = 4;
        readonly string folder;
        readonly int port;
        readonly object gate = new object();
        readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
        readonly Dictionary<string, ConceptMap> maps = new Dictionary<string, ConceptMap>();
        HttpListener listener;

        public GameServer(string folder, int port = 0)
        {
            this.folder = folder;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            this.port = port;
        }

        public string BaseUrl => "http://127.0.0.1:" + port;

        public void Start()
        {
            if (listener != null) return;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl + "/");
            listener.Start();
            var l = listener;
            new Thread(() => Loop(l)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            l?.Close();
        }

        public void Dispose() => Stop();

        void Loop(HttpListener l)
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = l.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var res = ctx.Response;
            try
            {
                string path = req.Url.AbsolutePath, body = "";
                if (req.HasEntityBody)
                    using (var r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                if (path == "/login" && req.HttpMethod == "POST")
                    Send(res, 200, Json(Login(JsonConvert.DeserializeObject<User>(body))), "application/json; charset=utf-8");
                else if (path == "/api/concepts")
                {
                    User u;
                    lock (gate) tokens.TryGetValue(req.QueryString["token"] ?? "", out u);
                    if (u == null) Send(res, 401, Encoding.UTF8.GetBytes("{}"), "application/json");
                    else if (req.HttpMethod == "GET") Send(res, 200, Concepts(u, null), "application/json; charset=utf-8");
                    else if (req.HttpMethod == "POST") Send(res, 200, Concepts(u, JsonConvert.DeserializeObject<ConceptMap>(body)), "application/json; charset=utf-8");
                    else Send(res, 404, new byte[0], "text/plain");
                }
                else if (path.StartsWith("/bundles/") && req.HttpMethod == "GET")
                {
                    string name = Uri.UnescapeDataString(path.Substring(9)), file = Path.Combine(folder, "bundles", name);
                    if (name.Length > 0 && Path.GetFileName(name) == name && File.Exists(file))
                        Send(res, 200, File.ReadAllBytes(file), name.EndsWith(".json") ? "application/json" : "application/octet-stream");
                    else Send(res, 404, new byte[0], "text/plain");
                }
                else Send(res, 404, new byte[0], "text/plain");
            }
            catch (Exception e)
            {
                try { Send(res, 400, Encoding.UTF8.GetBytes(e.Message), "text/plain"); } catch { }
            }
        }

        static byte[] Json(object o) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o));

        static void Send(HttpListenerResponse res, int code, byte[] data, string type)
        {
            res.StatusCode = code;
            res.ContentType = type;
            res.ContentLength64 = data.Length;
            res.OutputStream.Write(data, 0, data.Length);
            res.Close();
        }

        object Login(User q)
        {
            var users = JsonConvert.DeserializeObject<List<User>>(File.ReadAllText(Path.Combine(folder, "users.json")));
            var u = users.FirstOrDefault(x => q != null && x.user == q.user && x.pass == q.pass);
            if (u == null) return new { status = new Status { code = 1, message = "Usuário ou senha inválidos." } };
            string token = Guid.NewGuid().ToString("N");
            lock (gate) tokens[token] = u;
            return new
            {
                status = new Status { code = 0, message = "OK" }, token, api = BaseUrl + "/api",
                assets_url = BaseUrl + "/bundles/", assets_version = "1", u.id, u.name, u.role
            };
        }

        byte[] Concepts(User u, ConceptMap posted)
        {
            lock (gate)
            {
                if (!maps.TryGetValue(u.user, out var map)) maps[u.user] = map = NewMap(u.role == "Professor");
                if (posted == null) return Json(map);
                map.energyCubes = posted.energyCubes;
                foreach (var kv in posted.episodes ?? new Dictionary<string, Episode>())
                {
                    if (!map.episodes.TryGetValue(kv.Key, out var ep)) { map.episodes[kv.Key] = kv.Value; continue; }
                    foreach (var c in kv.Value?.challenges ?? new List<Challenge>())
                    {
                        var s = ep.challenges.FirstOrDefault(x => x.id == c.id);
                        if (s == null) ep.challenges.Add(c);
                        else if (s.concept <= c.concept) { s.concept = c.concept; s.conceptDate = c.conceptDate; }
                    }
                }
                for (int n = 0; map.episodes.ContainsKey(n.ToString()); n++)
                    if (map.episodes[n.ToString()].challenges.Count(c => c.concept > 0) >= 4
                        && map.episodes.TryGetValue((n + 1).ToString(), out var next) && next.releaseType == BlockByConcept)
                        next.releaseType = AllowByConcept;
                return Json(map);
            }
        }

        static ConceptMap NewMap(bool teacher)
        {
            var map = new ConceptMap();
            for (int n = 0; n <= 32; n++)
            {
                var ep = new Episode { releaseType = teacher ? AllowForTeacher : n == 1 ? AllowByFirstAccess : BlockByConcept };
                for (int i = 1; i <= 4; i++) ep.challenges.Add(new Challenge { id = i, conceptDate = DateTime.MinValue.ToString() });
                map.episodes[n.ToString()] = ep;
            }
            return map;
        }
    }
}
