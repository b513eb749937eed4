// Stand-in for the game's web server and the time server.
// GET /robots.txt answers with a Date header (TimeManager reads only that header), GET /version with the
// server's version string, POST /iap with a purchase check that always answers unpaid, and the daily routes
// keep the records they are sent per day of the week, in memory, and answer the day's ranking from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

public static class GameServer
{
    public const string VersionString = "1.0.0";

    class DayRecords
    {
        public string DateStr;
        public Dictionary<string, int> Scores = new Dictionary<string, int>();
    }

    class Running : IDisposable
    {
        public HttpListener Listener;
        public Thread Thread;
        public readonly Dictionary<int, DayRecords> Days = new Dictionary<int, DayRecords>();

        public void Dispose()
        {
            try { Listener.Stop(); Listener.Close(); } catch (Exception) { }
            Thread.Join(2000);
        }
    }

    public static IDisposable Start(int port)
    {
        var running = new Running();
        running.Listener = new HttpListener();
        running.Listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        running.Listener.Start();
        running.Thread = new Thread(() => Serve(running)) { IsBackground = true, Name = "GameServer" };
        running.Thread.Start();
        Console.WriteLine("[Server] listening on http://127.0.0.1:{0}/", port);
        return running;
    }

    public static void Main(string[] args)
    {
        int port = 5080;
        string env = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
        if (!string.IsNullOrEmpty(env)) port = int.Parse(env);
        using (Start(port))
        {
            Thread.Sleep(Timeout.Infinite);
        }
    }

    static void Serve(Running running)
    {
        while (running.Listener.IsListening)
        {
            HttpListenerContext context;
            try { context = running.Listener.GetContext(); }
            catch (Exception) { return; }

            try
            {
                Handle(running, context);
            }
            catch (Exception e)
            {
                Console.WriteLine("[Server] error: " + e.Message);
                try { Answer(context.Response, 500, "error"); } catch (Exception) { }
            }
        }
    }

    static void Handle(Running running, HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string body = string.Empty;
        if (request.HasEntityBody)
        {
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
        }
        string path = request.Url.AbsolutePath;
        Console.WriteLine("[Server] {0} {1} {2}", request.HttpMethod, path, body);

        if (request.HttpMethod == "GET" && path == "/robots.txt")
        {
            context.Response.Headers["Date"] = DateTime.UtcNow.ToString("r");
            Answer(context.Response, 200, "User-agent: *\n");
        }
        else if (request.HttpMethod == "GET" && path == "/version")
        {
            Answer(context.Response, 200, VersionString);
        }
        else if (request.HttpMethod == "POST" && path == "/iap")
        {
            // A purchase check that never finds a payment: the request comes back not valid, with
            // PurchaseState 1 (not purchased) and Result 0 (failed).
            JsonObject iap = ParseObject(body);
            iap["Valid"] = false;
            iap["PurchaseState"] = 1;
            iap["Result"] = 0;
            Answer(context.Response, 200, iap.ToJsonString());
        }
        else if (request.HttpMethod == "POST" && path == "/daily/record")
        {
            JsonObject record = ParseObject(body);
            lock (running.Days)
            {
                AddRecord(running, (int)record["DayOfWeek"], (string)record["DateStr"], (string)record["UserId"], (int)record["Score"]);
            }
            record["Valid"] = true;
            Answer(context.Response, 200, record.ToJsonString());
        }
        else if (request.HttpMethod == "POST" && path == "/daily/rank")
        {
            JsonObject rank = ParseObject(body);
            lock (running.Days)
            {
                FillRank(running, (int)rank["DayOfWeek"], (string)rank["DateStr"], (string)rank["UserId"], rank);
            }
            rank["Valid"] = true;
            Answer(context.Response, 200, rank.ToJsonString());
        }
        else
        {
            Answer(context.Response, 404, "not found");
        }
    }

    static JsonObject ParseObject(string body)
    {
        return JsonNode.Parse(body).AsObject();
    }

    /// <summary>
    /// Each user keeps their lowest (best) score of the day; a record of another date for the same day of the
    /// week starts that day's list anew. A score of 0 or less is a play without a clear.
    /// </summary>
    static void AddRecord(Running running, int dayOfWeek, string dateStr, string userId, int score)
    {
        DayRecords day;
        if (!running.Days.TryGetValue(dayOfWeek, out day) || day.DateStr != dateStr)
        {
            day = new DayRecords { DateStr = dateStr };
            running.Days[dayOfWeek] = day;
        }

        int old;
        if (!day.Scores.TryGetValue(userId, out old) || old <= 0 || (score > 0 && score < old))
        {
            day.Scores[userId] = score;
        }
    }

    /// <summary>
    /// Rank is 1 + the number of cleared scores lower than the user's (0 when the user has no clear);
    /// TotalCount counts the players, ClearCount those who cleared, WorldAverage and FirstScore are the mean and
    /// the lowest of the cleared scores (0 when nobody cleared).
    /// </summary>
    static void FillRank(Running running, int dayOfWeek, string dateStr, string userId, JsonObject answer)
    {
        DayRecords day;
        if (!running.Days.TryGetValue(dayOfWeek, out day) || day.DateStr != dateStr)
        {
            day = new DayRecords { DateStr = dateStr };
        }

        List<int> cleared = day.Scores.Values.Where(s => s > 0).ToList();
        int mine;
        int rank = 0;
        if (userId != null && day.Scores.TryGetValue(userId, out mine) && mine > 0)
        {
            rank = 1 + cleared.Count(s => s < mine);
            answer["Score"] = mine;
        }

        answer["Rank"] = rank;
        answer["TotalCount"] = day.Scores.Count;
        answer["ClearCount"] = cleared.Count;
        answer["WorldAverage"] = cleared.Count > 0 ? (int)cleared.Average() : 0;
        answer["FirstScore"] = cleared.Count > 0 ? cleared.Min() : 0;
    }

    static void Answer(HttpListenerResponse response, int status, string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        response.StatusCode = status;
        response.ContentLength64 = bytes.Length;
        response.OutputStream.Write(bytes, 0, bytes.Length);
        response.OutputStream.Close();
    }
}
