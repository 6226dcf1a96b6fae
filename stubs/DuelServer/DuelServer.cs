// Stand-in for the game's duel server: an HTTP server on 127.0.0.1 that signs players in with their Steam ticket, swaps parties between players turn by turn and keeps their ranking points.
// Every reply is HTTP 200 with the outcome in its JSON statusCode, as the client reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

public static class DuelServer
{
    private class Player
    {
        public int Points, Turn, Gold, Silver, Bronze;
    }

    private const int MaxTurns = 10;
    private const int Season = 1;
    private static readonly object gate = new object();
    private static HttpListener listener;
    private static readonly HashSet<string> signed = new HashSet<string>();
    private static readonly Dictionary<int, string> tokens = new Dictionary<int, string>();
    private static readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
    private static readonly Dictionary<int, List<(string id, JObject party)>> parties = new Dictionary<int, List<(string, JObject)>>();

    /// <summary>Host only: every call the server answered, with the JSON it was sent.</summary>
    public static readonly List<(string call, JObject body)> Received = new List<(string, JObject)>();

    /// <summary>Host only: starts an empty server on 127.0.0.1 (port 0: a free port) and gives the client's base address.</summary>
    public static string Start(int port = 0)
    {
        if (port == 0)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        HttpListener serving = listener;
        Task.Run(async () =>
        {
            while (serving.IsListening)
            {
                HttpListenerContext context;
                try { context = await serving.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Answer(context));
            }
        });
        return $"http://127.0.0.1:{port}/duel/";
    }

    /// <summary>Host only: stops the server and forgets what it held.</summary>
    public static void Stop()
    {
        listener?.Close();
        listener = null;
        lock (gate)
        {
            signed.Clear();
            tokens.Clear();
            players.Clear();
            parties.Clear();
            Received.Clear();
        }
    }

    private static void Answer(HttpListenerContext context)
    {
        string call = context.Request.Url.Segments.Last();
        JObject reply;
        try
        {
            using var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8);
            JObject body = JObject.Parse(reader.ReadToEnd());
            lock (gate)
            {
                Received.Add((call, body));
                reply = call switch
                {
                    "Login" => Login(body),
                    "RunAdvance" => RunAdvance(body),
                    "RunEnd" => RunEnd(body),
                    _ => Error(404, "Unknown call " + call),
                };
            }
        }
        catch (Exception e)
        {
            reply = Error(400, "Bad request: " + e.Message);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(reply.ToString());
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    /// <summary>Host only: a party another player sent for a turn, as if that player had played it.</summary>
    public static void SeedParty(int turn, string playerId, JObject party)
    {
        lock (gate)
        {
            if (!parties.TryGetValue(turn, out var held))
                parties[turn] = held = new List<(string, JObject)>();
            held.Add((playerId, party));
        }
    }

    private static JObject Error(int statusCode, string error) => new JObject { { "statusCode", statusCode }, { "error", error } };

    private static Player PlayerOf(string id) => players.TryGetValue(id, out var player) ? player : players[id] = new Player();

    /// <summary>A stand-in Steam ticket starts with the 64-bit id of the user it was made for.</summary>
    private static bool TicketOf(string steamID, string ticketCode)
    {
        try
        {
            byte[] ticket = Convert.FromHexString(ticketCode ?? "");
            return ticket.Length >= 8 && BitConverter.ToUInt64(ticket, 0).ToString() == steamID;
        }
        catch (FormatException)
        {
            return false;
        }
    }

    private static JObject Login(JObject body)
    {
        string id = (string)body["steamID"];
        if (!TicketOf(id, (string)body["ticketCode"]))
            return Error(502, "Steam ticket not valid, log in again");
        if ((bool?)body["signature"] == true)
            signed.Add(id);
        if (!signed.Contains(id))
            return Error(504, "Terms of Service not signed");
        int token;
        do token = RandomNumberGenerator.GetInt32(1, int.MaxValue); while (tokens.ContainsKey(token));
        tokens[token] = id;
        Player player = PlayerOf(id);
        return new JObject
        {
            { "statusCode", 200 }, { "authToken", token }, { "season", Season }, { "arena", player.Points / 100 },
            { "winsGold", player.Gold }, { "winsSilver", player.Silver }, { "winsBronze", player.Bronze },
        };
    }

    private static bool Session(JObject body, out string id) =>
        tokens.TryGetValue((int?)body["ticketCode"] ?? 0, out id) && id == (string)body["steamID"];

    /// <summary>Keeps the party for its turn and answers with the last party another player sent for that turn.</summary>
    private static JObject RunAdvance(JObject body)
    {
        if (!Session(body, out string id))
            return Error(502, "Session expired, log in again");
        int turn = (int)body["currentTurn"];
        if (!parties.TryGetValue(turn, out var held))
            parties[turn] = held = new List<(string, JObject)>();
        var enemy = held.LastOrDefault(p => p.id != id);
        held.RemoveAll(p => p.id == id);
        held.Add((id, (JObject)body["partyData"]));
        PlayerOf(id).Turn = turn;
        var reply = new JObject { { "statusCode", 200 }, { "difficulty", Math.Min(3, 1 + (turn - 1) / 3) } };
        if (enemy.party != null)
        {
            var enemyParty = (JObject)enemy.party.DeepClone();
            enemyParty["playerId"] = enemy.id;
            reply["enemyParty"] = enemyParty;
        }
        return reply;
    }

    /// <summary>A run scores the turn it reached, and 10 more when won; a win is a gold trophy, a loss on the last turn silver, past half way bronze.</summary>
    private static JObject RunEnd(JObject body)
    {
        if (!Session(body, out string id))
            return Error(502, "Session expired, log in again");
        bool won = (bool)body["result"];
        Player player = PlayerOf(id);
        player.Points += player.Turn + (won ? 10 : 0);
        if (won) player.Gold++;
        else if (player.Turn == MaxTurns) player.Silver++;
        else if (player.Turn > MaxTurns / 2) player.Bronze++;
        player.Turn = 0;
        return new JObject { { "statusCode", 200 }, { "currentPoints", player.Points } };
    }
}
