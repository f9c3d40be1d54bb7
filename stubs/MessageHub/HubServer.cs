// Stand-in for the message hub: the classic SignalR 2 long-polling protocol (negotiate, connect, start, send, poll,
// abort) on an HttpListener; answers SendMessage register calls and pushes signed Callback messages to registered tills.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using MessageCenter.Entity;
using MessageCenter.Entity.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MessageHub
{
    /// <summary>
    /// Serves the SignalR long-polling endpoints from one listener loop, running one task per
    /// request. Negotiate creates a Conn keyed by a new token. Send runs Invoke, which checks the
    /// MD5 sign and records or drops a Till keyed by UniqueId. Push, called directly or through the
    /// push endpoint, queues a signed Callback on the registered till's Conn and releases its
    /// semaphore, so a waiting poll returns it at once rather than after its 10-second wait.
    /// </summary>
    public class HubServer
    {
        private class Conn
        {
            public string Hub;
            public int MessageId;
            public readonly ConcurrentQueue<JToken> Out = new ConcurrentQueue<JToken>();
            public readonly SemaphoreSlim Signal = new SemaphoreSlim(0);
        }

        private class Till
        {
            public string Token;
            public string ProfileId;
        }

        private static readonly TimeSpan PollTimeout = TimeSpan.FromSeconds(10);
        private readonly HttpListener listener = new HttpListener();
        private readonly CancellationTokenSource stop = new CancellationTokenSource();
        private readonly ConcurrentDictionary<string, Conn> conns = new ConcurrentDictionary<string, Conn>();
        private readonly ConcurrentDictionary<string, Till> tills = new ConcurrentDictionary<string, Till>();

        public string AppKey { get; set; }
        public string AppSecretKey { get; set; }

        public HubServer(string prefix, string appKey, string appSecretKey)
        {
            listener.Prefixes.Add(prefix);
            AppKey = appKey;
            AppSecretKey = appSecretKey;
        }

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (!stop.IsCancellationRequested)
                {
                    HttpListenerContext ctx;
                    try
                    {
                        ctx = await listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    var unused = Task.Run(() => Handle(ctx));
                }
            });
        }

        public void Stop()
        {
            stop.Cancel();
            listener.Close();
        }

        public bool IsRegistered(string uniqueId)
        {
            return tills.ContainsKey(uniqueId);
        }

        /// <summary>
        /// Sends a signed Callback message of the given type to the till registered under uniqueId (its PosID).
        /// </summary>
        public bool Push(string uniqueId, MessageType type)
        {
            Till till;
            Conn conn;
            if (!tills.TryGetValue(uniqueId, out till) || !conns.TryGetValue(till.Token, out conn))
            {
                return false;
            }
            var msg = new MessageCenterEntity { Type = type, UniqueId = Guid.NewGuid().ToString("N"), ProfileId = till.ProfileId, AppKey = AppKey };
            msg.Sign = Sign(msg, AppKey, AppSecretKey);
            conn.Out.Enqueue(new JObject { ["H"] = conn.Hub, ["M"] = "Callback", ["A"] = new JArray(JsonConvert.SerializeObject(msg)) });
            conn.Signal.Release();
            Console.WriteLine("pushed " + type + " to " + uniqueId);
            return true;
        }

        /// <summary>
        /// The client's sign: MD5 of appKey, "Name=value" of the properties sorted by name (AppKey and Sign left out) and the secret.
        /// </summary>
        private static string Sign(MessageCenterEntity m, string appKey, string appSecretKey)
        {
            string s = appKey + "Data=" + m.Data + "ProfileId=" + m.ProfileId + "Type=" + m.Type + "UniqueId=" + m.UniqueId + appSecretKey;
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(s))).Replace("-", "");
            }
        }

        private async Task Handle(HttpListenerContext ctx)
        {
            var q = ctx.Request.QueryString;
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            string action = path.Substring(path.LastIndexOf('/') + 1);
            string token = q["connectionToken"] ?? "";
            Conn conn;
            conns.TryGetValue(token, out conn);
            int status = 200;
            object reply = null;
            try
            {
                switch (action)
                {
                    case "negotiate":
                        string id = Guid.NewGuid().ToString();
                        conns[id] = new Conn();
                        reply = new
                        {
                            Url = "/signalr", ConnectionToken = id, ConnectionId = id, KeepAliveTimeout = 20.0, DisconnectTimeout = 30.0,
                            ConnectionTimeout = 110.0, TryWebSockets = false, ProtocolVersion = q["clientProtocol"] ?? "1.5",
                            TransportConnectTimeout = 5.0, LongPollDelay = 0.0
                        };
                        break;
                    case "connect":
                        if (conn == null || q["transport"] != "longPolling")
                        {
                            status = 400;
                            break;
                        }
                        reply = new { C = conn.MessageId.ToString(), S = 1, M = new object[0] };
                        break;
                    case "start":
                        reply = new { Response = "started" };
                        break;
                    case "poll":
                    case "reconnect":
                        if (conn == null)
                        {
                            status = 400;
                            break;
                        }
                        try
                        {
                            await conn.Signal.WaitAsync(PollTimeout, stop.Token);
                        }
                        catch (OperationCanceledException)
                        {
                        }
                        var m = new JArray();
                        JToken item;
                        while (conn.Out.TryDequeue(out item))
                        {
                            m.Add(item);
                        }
                        reply = new { C = (++conn.MessageId).ToString(), M = m };
                        break;
                    case "send":
                        string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                        reply = Invoke(token, conn, JObject.Parse(HttpUtility.ParseQueryString(body)["data"]));
                        break;
                    case "abort":
                        if (conns.TryRemove(token, out conn))
                        {
                            conn.Signal.Release();
                        }
                        break;
                    case "push":
                        MessageType type = (MessageType)Enum.Parse(typeof(MessageType), q["type"] ?? "", true);
                        status = Push(q["pos"] ?? "", type) ? 200 : 404;
                        break;
                    default:
                        status = 404;
                        break;
                }
            }
            catch (Exception ex)
            {
                status = 400;
                reply = ex.Message;
            }
            ctx.Response.StatusCode = status;
            if (reply != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply is string ? (string)reply : JsonConvert.SerializeObject(reply));
                ctx.Response.ContentType = "application/json; charset=UTF-8";
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            ctx.Response.Close();
        }

        /// <summary>
        /// A hub method call {"H","M","A","I"}: SendMessage with a signed Register or Deregister message.
        /// </summary>
        private object Invoke(string token, Conn conn, JObject call)
        {
            string callId = (string)call["I"];
            if (conn == null || !string.Equals((string)call["M"], "SendMessage", StringComparison.OrdinalIgnoreCase))
            {
                return new { I = callId, E = "unknown connection or method" };
            }
            conn.Hub = (string)call["H"];
            var msg = JsonConvert.DeserializeObject<MessageCenterEntity>((string)call["A"][0]);
            if (msg.AppKey != AppKey || msg.Sign != Sign(msg, AppKey, AppSecretKey))
            {
                return new { I = callId, E = "bad sign" };
            }
            if (msg.Type == MessageType.Register)
            {
                tills[msg.UniqueId] = new Till { Token = token, ProfileId = msg.ProfileId };
            }
            else if (msg.Type == MessageType.Deregister)
            {
                Till unused;
                tills.TryRemove(msg.UniqueId, out unused);
            }
            Console.WriteLine(msg.Type + " " + msg.UniqueId);
            return new { I = callId };
        }
    }
}
