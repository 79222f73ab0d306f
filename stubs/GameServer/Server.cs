// Stand-in for the game's server: HTTP plumbing, routing, authorization and the host hooks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GameServer
{
    /// <summary>
    /// The game's server in memory, on http://127.0.0.1:port/ only. One lock guards all state and one
    /// seeded Random draws every outcome, so a run repeats for a seed and a request order. Hooks:
    /// InjectFault, CloseSessions, QueueSymbols, QueuePicks, users by login, and the request log
    /// ("METHOD /path?query body").
    /// </summary>
    public sealed partial class Server : IDisposable
    {
        const int NoAuth = 0, AnyAuth = 1, PasswordAuth = 2;

        readonly object gate = new object();
        readonly Random random;
        readonly List<Route> routes = new List<Route>();
        readonly List<string> log = new List<string>();
        readonly List<Fault> faults = new List<Fault>();
        readonly Dictionary<string, User> users = new Dictionary<string, User>();
        readonly Queue<int[]> presets = new Queue<int[]>();
        readonly Queue<int> picks = new Queue<int>();
        HttpListener listener;

        public Server(int port, int seed)
        {
            BaseUrl = "http://127.0.0.1:" + port;
            random = new Random(seed);
            MapUsers();
            MapCatalogue();
            MapGames();
            MapSocial();
        }

        public string BaseUrl { get; }

        public Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;

        public int Requests { get { lock (gate) return log.Count; } }

        public string[] RequestLog { get { lock (gate) return log.ToArray(); } }

        public User GetUser(string login)
        {
            lock (gate) return users.TryGetValue(login ?? "", out var user) ? user : null;
        }

        public User AddUser(string login)
        {
            lock (gate) return CreateUser(login);
        }

        public void InjectFault(string pathPrefix, int status, string sysName, string message, int times = 1)
        {
            lock (gate) faults.Add(new Fault { Prefix = pathPrefix, Status = status, SysName = sysName, Message = message, Times = times });
        }

        /// <summary>The symbols of the next spin (cell = reel * 3 + row) instead of a draw; queued in order.</summary>
        public void QueueSymbols(params int[] symbols)
        {
            lock (gate) presets.Enqueue(symbols);
        }

        /// <summary>The coefficients of the next bonus picks (0 a loss) instead of a draw; queued in order.</summary>
        public void QueuePicks(params int[] coefs)
        {
            lock (gate) foreach (int coef in coefs) picks.Enqueue(coef);
        }

        /// <summary>The outcomes of the next bonus picks, a won one with a drawn coefficient.</summary>
        public void QueuePicks(params bool[] wins)
        {
            QueuePicks(Array.ConvertAll(wins, win => win ? -1 : 0));
        }

        public void CloseSessions()
        {
            lock (gate)
            {
                foreach (var user in users.Values)
                {
                    user.Session = null;
                }
            }
        }

        /// <summary>
        /// Retries when .NET's managed listener on Linux throws ArgumentNullException because a client
        /// connected the instant it bound (dotnet/corefx#35191); the socket that the failed listener
        /// left bound is freed by its finalizer first.
        /// </summary>
        public void Start()
        {
            for (int attempt = 1; ; attempt++)
            {
                listener = new HttpListener();
                listener.Prefixes.Add(BaseUrl + "/");
                try
                {
                    listener.Start();
                    break;
                }
                catch (ArgumentNullException) when (attempt < 5)
                {
                    GC.Collect();
                    GC.WaitForPendingFinalizers();
                }
            }
            Task.Run(() => Loop(listener));
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            if (l != null && l.IsListening)
            {
                l.Close();
            }
        }

        public void Dispose() => Stop();

        async Task Loop(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = await l.GetContextAsync();
                }
                catch (Exception)
                {
                    break;
                }
                ctx.Response.StatusCode = 503; // what a request cut off by Stop gets instead of the listener's empty 200
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var rq = ctx.Request;
            string body;
            using (var reader = new StreamReader(rq.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            var raw = rq.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            var call = new Call
            {
                Method = rq.HttpMethod,
                Path = Decode(q < 0 ? raw : raw.Substring(0, q), false),
                Query = Parse(q < 0 ? "" : raw.Substring(q + 1), false),
                Form = Parse(body, true)
            };
            int status = 200;
            string type = "application/json; charset=utf-8";
            byte[] data;
            lock (gate)
            {
                log.Add(call.Method + " " + raw + (body.Length > 0 ? " " + body : ""));
                try
                {
                    var fault = faults.FirstOrDefault(f => call.Path.StartsWith(f.Prefix, StringComparison.Ordinal));
                    if (fault != null)
                    {
                        if (--fault.Times <= 0) faults.Remove(fault);
                        throw new ApiException(fault.Status, fault.SysName, fault.Message);
                    }
                    var route = Find(call);
                    call.Now = Clock();
                    if (route.Auth != NoAuth) call.User = Authorize(rq.Headers["Authorization"], route.Auth == PasswordAuth);
                    var result = route.Handle(call);
                    data = result as byte[] ?? Json(result);
                    if (result is byte[]) type = "application/octet-stream";
                }
                catch (ApiException e)
                {
                    status = e.Status;
                    data = Json(new { code = e.Status, sysName = e.SysName, message = e.Message });
                }
                catch (Exception e)
                {
                    status = 500;
                    data = Json(new { code = 500, sysName = "INTERNAL_ERROR", message = e.Message });
                }
            }
            try
            {
                var resp = ctx.Response;
                resp.StatusCode = status;
                resp.ContentType = type;
                resp.ContentLength64 = data.Length;
                resp.OutputStream.Write(data, 0, data.Length);
                resp.Close();
            }
            catch (Exception)
            {
            }
        }

        void Map(string method, string path, int auth, Func<Call, object> handle)
        {
            routes.Add(new Route { Method = method, Path = path, Auth = auth, Handle = handle });
        }

        Route Find(Call call)
        {
            Route best = null;
            bool otherMethod = false;
            foreach (var r in routes)
            {
                bool match = r.Path == call.Path || r.Path.EndsWith("/") && call.Path.StartsWith(r.Path, StringComparison.Ordinal);
                if (!match) continue;
                if (r.Method != call.Method)
                {
                    otherMethod = true;
                }
                else if (best == null || r.Path == call.Path || best.Path != call.Path && r.Path.Length > best.Path.Length)
                {
                    best = r;
                }
            }
            if (best == null && otherMethod) throw new ApiException(405, "METHOD_NOT_ALLOWED", call.Method + " is not allowed on " + call.Path);
            if (best == null) throw NotFound("No such path: " + call.Path);
            call.Arg = call.Path.Substring(Math.Min(best.Path.Length, call.Path.Length));
            return best;
        }

        User Authorize(string header, bool passwordOnly)
        {
            if (header != null && header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                var pair = FromBase64(header.Substring(6).Trim()) ?? "";
                int i = pair.IndexOf(':');
                if (i > 0 && users.TryGetValue(pair.Substring(0, i), out var user))
                {
                    var secret = pair.Substring(i + 1);
                    if (secret == user.Password || !passwordOnly && user.Session != null && secret == user.Session) return user;
                }
            }
            throw new ApiException(401, "UNAUTHORIZED", passwordOnly ? "Login or password is wrong" : "Login, password or session is wrong");
        }

        static byte[] Json(object o) => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(o));

        static Dictionary<string, string> Parse(string s, bool form)
        {
            var d = new Dictionary<string, string>();
            foreach (var part in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = part.IndexOf('=');
                d[Decode(i < 0 ? part : part.Substring(0, i), form)] = i < 0 ? "" : Decode(part.Substring(i + 1), form);
            }
            return d;
        }

        static string Decode(string s, bool form)
        {
            try
            {
                return form ? WebUtility.UrlDecode(s) : Uri.UnescapeDataString(s);
            }
            catch (Exception)
            {
                return s;
            }
        }

        static string FromBase64(string s)
        {
            try
            {
                return Encoding.ASCII.GetString(Convert.FromBase64String(s));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        static long Millis(DateTime t) => (t.Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerMillisecond;

        string Secret(int length)
        {
            const string chars = "abcdefghijkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            var c = new char[length];
            for (int i = 0; i < length; i++) c[i] = chars[random.Next(chars.Length)];
            return new string(c);
        }

        string Uuid()
        {
            var bytes = new byte[16];
            random.NextBytes(bytes);
            return new Guid(bytes).ToString();
        }

        static ApiException Bad(string message) => new ApiException(400, "BAD_REQUEST", message);

        static ApiException NotFound(string message) => new ApiException(404, "NOT_FOUND", message);

        static ApiException Conflict(string sysName) => new ApiException(409, sysName, sysName);

        sealed class Route
        {
            public string Method, Path;
            public int Auth;
            public Func<Call, object> Handle;
        }

        sealed class Fault
        {
            public string Prefix, SysName, Message;
            public int Status, Times;
        }

        sealed class Call
        {
            public string Method, Path, Arg;
            public Dictionary<string, string> Query, Form;
            public User User;
            public DateTime Now;

            public string this[string key] => Form.TryGetValue(key, out var v) || Query.TryGetValue(key, out v) ? v : null;

            public string Need(string key)
            {
                var v = this[key];
                if (string.IsNullOrEmpty(v)) throw Bad(key + " may not be empty");
                return v;
            }

            public int Int(string key)
            {
                if (!int.TryParse(Need(key), out int v)) throw Bad(key + " must be an integer");
                return v;
            }
        }
    }

    /// <summary>An error reply: HTTP status plus {"code","sysName","message"}.</summary>
    public sealed class ApiException : Exception
    {
        public ApiException(int status, string sysName, string message) : base(message)
        {
            Status = status;
            SysName = sysName;
        }

        public int Status { get; }

        public string SysName { get; }
    }
}
