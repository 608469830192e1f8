// Stand-in for the game's leaderboard server (a game's server, not rebuilt). Listens on
// 127.0.0.1; a POST of name and score keeps the higher of that name's scores, and the answer is
// the ranked list in the shape that LeaderBoardController.ReceiveData reads:
// [{"data":[{"stt":1,"name":"ann","score":"120","me":false}, ...]}] and a newline, the first six
// ranks, and the asker's own row, marked "me", also when it is ranked lower.
// Start: dotnet run --project stubs/LeaderboardServer -- PORT
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class LeaderboardServer
{
    readonly Dictionary<string, int> _best = new Dictionary<string, int>();
    readonly HttpListener _listener = new HttpListener();

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
        new LeaderboardServer().Start(port);
        Console.WriteLine("Leaderboard listening on http://127.0.0.1:" + port + "/");
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start(int port)
    {
        _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        _listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        _listener.Close();
    }

    void Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=', 2))
                .ToDictionary(kv => WebUtility.UrlDecode(kv[0]), kv => kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : string.Empty);
            byte[] answer = Encoding.UTF8.GetBytes(Submit(form.GetValueOrDefault("name", string.Empty), int.Parse(form.GetValueOrDefault("score", "0"))));
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }

    public string Submit(string name, int score)
    {
        lock (_best)
        {
            _best[name] = Math.Max(score, _best.GetValueOrDefault(name, int.MinValue));
            var ranked = _best.OrderByDescending(kv => kv.Value).ThenBy(kv => kv.Key, StringComparer.Ordinal).ToList();
            var rows = ranked.Select((kv, i) => new { stt = i + 1, name = kv.Key, score = kv.Value.ToString(), me = kv.Key == name })
                .Where(row => row.stt <= 6 || row.me);
            return "[" + JsonSerializer.Serialize(new { data = rows }) + "]\n";
        }
    }
}
