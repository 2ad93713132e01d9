// Stands in for the game's backend. Not the real server: a small HTTP/1.1 server on 127.0.0.1 that
// answers the client's network layer (NetworkManager / DotNetMobileServer) with the JSON its own
// model classes read, computed from the player state it keeps. It rebuilds no game maths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    /// <summary>
    /// The stand-in backend. <c>new StandInServer(port: 0)</c> picks a free port; <c>Start()</c>
    /// begins listening on 127.0.0.1; <c>BaseUrl</c> is what the client's base URL setting points at.
    /// Requests are handled one at a time under one lock, as the client sends them.
    /// </summary>
    public sealed class StandInServer : IDisposable
    {
        private readonly int requestedPort;
        private TcpListener listener;
        private Thread acceptThread;
        private volatile bool running;
        private readonly object gate = new object();
        private readonly Router router;
        private readonly List<Failure> failures = new List<Failure>();

        public StandInServer(int port = 0, string assetFolder = null)
        {
            requestedPort = port;
            AssetFolder = assetFolder;
            State = new ServerState();
            router = new Router(this);
        }

        /// <summary>
        /// Adds a game id to the index's Games map (served like the others at games/&lt;id&gt;), e.g. a
        /// GameEngine2 game's EndpointKey from its configuration, with its cost to play (its paylines and side
        /// wager), by which its client scales the win celebration's thresholds.
        /// </summary>
        public void AddGame(string gameId, long costToPlay = 1)
        {
            lock (gate)
            {
                if (!ExtraGames.Contains(gameId))
                {
                    ExtraGames.Add(gameId);
                }
                ExtraGameCosts[gameId] = costToPlay;
            }
        }

        internal readonly List<string> ExtraGames = new List<string>();

        internal readonly Dictionary<string, long> ExtraGameCosts = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// When set (e.g. "2.0"), a request whose X-Client-Version is older answers 403 with
        /// UpgradeRequired, the client's forced-upgrade path.
        /// </summary>
        public string MinimumClientVersion { get; set; }

        /// <summary>Folder served under <c>assets/</c> (the startup's AssetRootUrl); null serves nothing.</summary>
        public string AssetFolder { get; private set; }

        /// <summary>Players, coupons, processed receipts: everything the server keeps.</summary>
        public ServerState State { get; private set; }

        public int Port { get; private set; }

        /// <summary>How far the server's clock (the <c>Date</c> header) is ahead of this machine's; zero by default.</summary>
        public TimeSpan ClockOffset { get; set; }

        /// <summary>The heartbeat interval that startup gives the client (seconds); 60 by default.</summary>
        public int HeartbeatIntervalSeconds { get; set; } = 60;

        /// <summary>For example "http://127.0.0.1:5123/" (ends with a slash, as the client resolves relative paths against it).</summary>
        public string BaseUrl { get { return "http://127.0.0.1:" + Port.ToString(CultureInfo.InvariantCulture) + "/"; } }

        public bool IsRunning { get { return running; } }

        /// <summary>A file that keeps the players across runs (read by Start, written by Stop); null keeps them in memory only.</summary>
        public string PlayersFile { get; set; }

        public void Start()
        {
            if (running)
            {
                return;
            }
            if (PlayersFile != null && File.Exists(PlayersFile))
            {
                JsonConvert.PopulateObject(File.ReadAllText(PlayersFile), State.Players);
            }
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "StandInServer" };
            acceptThread.Start();
        }

        public void Stop()
        {
            if (!running)
            {
                return;
            }
            running = false;
            try { listener.Stop(); } catch (SocketException) { }
            if (acceptThread != null && acceptThread != Thread.CurrentThread)
            {
                acceptThread.Join(2000);
            }
            if (PlayersFile != null)
            {
                lock (gate)
                {
                    File.WriteAllText(PlayersFile, JsonConvert.SerializeObject(State.Players));
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Makes the next request whose path starts with <paramref name="pathPrefix"/> (e.g.
        /// "startup", "games/riodreams/spin") fail once with <paramref name="status"/> and the given
        /// JSON body (an anonymous object, e.g. <c>new { UpgradeRequired = true }</c>), so a test can
        /// reach the client's error paths: server error, forced upgrade, play elsewhere, account reset.
        /// </summary>
        public void FailNext(string pathPrefix, int status, object body = null)
        {
            lock (gate)
            {
                failures.Add(new Failure { PathPrefix = (pathPrefix ?? string.Empty).Trim('/').ToLowerInvariant(), Status = status, Body = body ?? new { Message = "Stand-in failure" } });
            }
        }

        /// <summary>
        /// A store receipt that the server's validation accepts as paid for the given bundle id
        /// (see Purchases): a JSON object <c>{"Paid":true,"BundleId":id,"TransactionId":"..."}</c>.
        /// The billing stand-in never writes one; only a test's own call does.
        /// </summary>
        public static string PaidReceiptForTest(int bundleId)
        {
            return JsonConvert.SerializeObject(new { Paid = true, BundleId = bundleId, TransactionId = Guid.NewGuid().ToString("N") });
        }

        private void AcceptLoop()
        {
            while (running)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                Task.Run(() => Serve(client));
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    var request = HttpRequestReader.Read(stream);
                    if (request == null)
                    {
                        return;
                    }
                    Response response;
                    lock (gate)
                    {
                        response = TakeFailure(request) ?? router.Handle(request);
                    }
                    Write(stream, response);
                }
                catch (IOException)
                {
                }
                catch (SocketException)
                {
                }
            }
        }

        private Response TakeFailure(Request request)
        {
            for (int i = 0; i < failures.Count; i++)
            {
                if (request.Path.StartsWith(failures[i].PathPrefix, StringComparison.Ordinal))
                {
                    var failure = failures[i];
                    failures.RemoveAt(i);
                    return Response.Json(failure.Status, failure.Body);
                }
            }
            return null;
        }

        private void Write(Stream stream, Response response)
        {
            string reason = Reason(response.Status);
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(response.Status).Append(' ').Append(reason).Append("\r\n");
            head.Append("Date: ").Append((DateTime.UtcNow + ClockOffset).ToString("R", CultureInfo.InvariantCulture)).Append("\r\n");
            // The client reads its error code from a STATUS header, as the engine's WWW reports it.
            head.Append("STATUS: HTTP/1.1 ").Append(response.Status).Append(' ').Append(reason).Append("\r\n");
            head.Append("Content-Type: ").Append(response.ContentType).Append("\r\n");
            head.Append("Content-Length: ").Append(response.Body.Length).Append("\r\n");
            head.Append("Connection: close\r\n\r\n");
            var headBytes = Encoding.ASCII.GetBytes(head.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(response.Body, 0, response.Body.Length);
            stream.Flush();
        }

        private static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 400: return "Bad Request";
                case 401: return "Unauthorized";
                case 403: return "Forbidden";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                case 409: return "Conflict";
                case 500: return "Internal Server Error";
                case 503: return "Service Unavailable";
                default: return "Status";
            }
        }

        private sealed class Failure
        {
            public string PathPrefix;
            public int Status;
            public object Body;
        }
    }

    /// <summary>One request as the router sees it: the effective verb (X-HTTP-Method-Override wins), lower-case path segments, query and JSON body.</summary>
    public sealed class Request
    {
        public string Method;
        public string Path;
        public string[] Segments;
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public string Body = string.Empty;
        private JToken json;
        private bool parsed;

        public string Header(string name)
        {
            string value;
            return Headers.TryGetValue(name, out value) ? value : null;
        }

        /// <summary>The body parsed as JSON, or null when it is empty or not JSON (the client pads empty POSTs with one space).</summary>
        public JToken Json
        {
            get
            {
                if (!parsed)
                {
                    parsed = true;
                    var text = (Body ?? string.Empty).Trim();
                    if (text.Length > 0)
                    {
                        try { json = JToken.Parse(text); } catch (JsonException) { json = null; }
                    }
                }
                return json;
            }
        }

        /// <summary>A field of the JSON body object, matched ignoring case; null when absent.</summary>
        public JToken Field(string name)
        {
            var obj = Json as JObject;
            if (obj == null)
            {
                return null;
            }
            JToken value;
            return obj.TryGetValue(name, StringComparison.OrdinalIgnoreCase, out value) ? value : null;
        }
    }

    public sealed class Response
    {
        public int Status;
        public byte[] Body;
        public string ContentType = "application/json; charset=utf-8";

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateTimeZoneHandling = DateTimeZoneHandling.Utc,
            NullValueHandling = NullValueHandling.Include,
        };

        public static Response Json(int status, object body)
        {
            return new Response { Status = status, Body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, Settings)) };
        }

        public static Response Ok(object body)
        {
            return Json(200, body);
        }

        /// <summary>An error with the generic ErrorResponse body the client checks on every failure.</summary>
        public static Response Error(int status, string message)
        {
            return Json(status, new { Message = message, SessionAcquiredElsewhere = false, UpgradeRequired = false });
        }

        public static Response File(byte[] bytes, string contentType)
        {
            return new Response { Status = 200, Body = bytes, ContentType = contentType };
        }
    }

    internal static class HttpRequestReader
    {
        /// <summary>Reads one HTTP/1.1 request (headers, then a Content-Length or chunked body).</summary>
        public static Request Read(Stream stream)
        {
            var headerBytes = new List<byte>();
            while (true)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }
                headerBytes.Add((byte)b);
                int n = headerBytes.Count;
                if (n >= 4 && headerBytes[n - 4] == '\r' && headerBytes[n - 3] == '\n' && headerBytes[n - 2] == '\r' && headerBytes[n - 1] == '\n')
                {
                    break;
                }
            }
            var lines = Encoding.ASCII.GetString(headerBytes.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.None);
            var first = lines[0].Split(' ');
            if (first.Length < 2)
            {
                return null;
            }
            var request = new Request();
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                {
                    request.Headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                }
            }
            byte[] body = new byte[0];
            string length = request.Header("Content-Length");
            if (length != null)
            {
                body = ReadExactly(stream, int.Parse(length, CultureInfo.InvariantCulture));
            }
            else if ((request.Header("Transfer-Encoding") ?? string.Empty).IndexOf("chunked", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                body = ReadChunked(stream);
            }
            request.Body = Encoding.UTF8.GetString(body);

            string overrideMethod = request.Header("X-HTTP-Method-Override");
            request.Method = (string.IsNullOrEmpty(overrideMethod) ? first[0] : overrideMethod).ToUpperInvariant();

            string target = first[1];
            int schemeEnd = target.IndexOf("://", StringComparison.Ordinal);
            if (schemeEnd >= 0)
            {
                int pathStart = target.IndexOf('/', schemeEnd + 3);
                target = pathStart >= 0 ? target.Substring(pathStart) : "/";
            }
            // Paths may arrive with an escaped query ("available%3Flat=1"), so unescape before splitting.
            target = Uri.UnescapeDataString(target);
            string query = string.Empty;
            int q = target.IndexOf('?');
            if (q >= 0)
            {
                query = target.Substring(q + 1);
                target = target.Substring(0, q);
            }
            foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    request.Query[pair.Substring(0, eq)] = pair.Substring(eq + 1);
                }
                else
                {
                    request.Query[pair] = string.Empty;
                }
            }
            request.Segments = target.ToLowerInvariant().Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            request.Path = string.Join("/", request.Segments);
            return request;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    break;
                }
                read += n;
            }
            return buffer;
        }

        private static byte[] ReadChunked(Stream stream)
        {
            var result = new MemoryStream();
            while (true)
            {
                string sizeLine = ReadLine(stream);
                int semi = sizeLine.IndexOf(';');
                if (semi >= 0)
                {
                    sizeLine = sizeLine.Substring(0, semi);
                }
                int size = int.Parse(sizeLine.Trim(), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                if (size == 0)
                {
                    ReadLine(stream);
                    break;
                }
                var chunk = ReadExactly(stream, size);
                result.Write(chunk, 0, chunk.Length);
                ReadLine(stream);
            }
            return result.ToArray();
        }

        private static string ReadLine(Stream stream)
        {
            var sb = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b == '\n')
                {
                    break;
                }
                if (b != '\r')
                {
                    sb.Append((char)b);
                }
            }
            return sb.ToString();
        }
    }
}
