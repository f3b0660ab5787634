// Stand-in for the lottery draw sites that the program's draw services read, which can't be
// reached from here. It draws by its own schedules (Lottery.cs) and publishes a draw only once its
// time has come, in the formats that the services parse:
//   /oa/history?date=D                     the OA page
//   /sgwin/latest, /sgwin2/latest          the SGWIN latest draw (JSON)
//   /sgwin/history/D.json (and /sgwin2/)   the SGWIN draws of a day (JSON)
//   /kj/history?date=D                     the secondary page, with a header row
//   /yg/history?page=P&size=S&lottery=L&date=D, /yg/latest?lottery=L&t=T   the YG pages (JSON)
// Run: mono DrawServer.exe [prefix], by default http://127.0.0.1:8801/.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace DrawServer;

public class Server
{
    private readonly HttpListener listener = new();
    private readonly Func<DateTime> now;

    public Server(string prefix, Func<DateTime> now)
    {
        listener.Prefixes.Add(prefix);
        this.now = now;
    }

    public static void Main(string[] args)
    {
        var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8801/";
        new Server(prefix, () => DateTime.Now).Start();
        Console.WriteLine("DrawServer listening on " + prefix);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try
                {
                    var context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
                catch (HttpListenerException)
                {
                }
            }
        }) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Stop();
    }

    private void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        var path = request.Url.AbsolutePath;
        var time = now();
        string body = null, type = "application/json";
        try
        {
            if (path == "/oa/history")
            {
                type = "text/html";
                body = "<html><body><draws><list>" + string.Concat(JSSCPK10(request, time).Select(d =>
                    $"<i>{d.Issue}</i><t>{d.Time:yyyy-MM-dd HH:mm:ss}</t>{Balls(d)}")) + "</list></draws><!--end--></body></html>";
            }
            else if (path == "/kj/history")
            {
                type = "text/html";
                body = "<html><body><draws><list><item><i>issue</i><t>time</t><n/></item>" + string.Concat(JSSCPK10(request, time).Select(d =>
                    $"<item><i>{d.Issue}</i><t>{d.Time:yyyy-MM-dd HH:mm:ss}</t>{Balls(d)}</item>")) + "</list></draws><!--end--></body></html>";
            }
            else if (path == "/sgwin/latest" || path == "/sgwin2/latest")
            {
                var draw = Lottery.JSSCPK10.Latest(time);
                body = "{\"Lu\":{\"Lv\":" + (draw == null ? "null" : Sgwin(draw)) + "}}";
            }
            else if ((path.StartsWith("/sgwin/history/") || path.StartsWith("/sgwin2/history/")) && path.EndsWith(".json"))
            {
                var day = Day(path.Substring(path.LastIndexOf('/') + 1).Replace(".json", ""));
                body = "{\"LQ\":{\"LR\":[" + string.Join(",", Lottery.JSSCPK10.Published(day, time).Select(Sgwin)) + "]}}";
            }
            else if (path == "/yg/history")
            {
                var day = Day(request.QueryString["date"]);
                var size = int.Parse(request.QueryString["size"]);
                var draws = Yg(request).Published(day, time);
                body = YgPage(draws.Skip((int.Parse(request.QueryString["page"]) - 1) * size).Take(size), draws.Count, day);
            }
            else if (path == "/yg/latest")
            {
                var draw = Yg(request).Latest(time);
                body = draw == null ? YgPage(new Draw[0], 0, time) : YgPage(new[] { draw }, 1, Day(draw));
            }
        }
        catch (Exception e) when (e is FormatException || e is ArgumentNullException || e is KeyNotFoundException)
        {
            context.Response.StatusCode = 400;
        }
        if (body == null && context.Response.StatusCode == 200)
        {
            context.Response.StatusCode = 404;
        }
        var bytes = Encoding.UTF8.GetBytes(body ?? "");
        context.Response.ContentType = type + "; charset=utf-8";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    private static DateTime Day(string date)
    {
        return DateTime.ParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture);
    }

    /// <summary>The draw day of a draw, the date its issue begins with.</summary>
    private static DateTime Day(Draw draw)
    {
        return DateTime.ParseExact(draw.Issue.ToString().Substring(0, 8), "yyyyMMdd", CultureInfo.InvariantCulture);
    }

    private static List<Draw> JSSCPK10(HttpListenerRequest request, DateTime time)
    {
        return Lottery.JSSCPK10.Published(Day(request.QueryString["date"]), time);
    }

    private static Lottery Yg(HttpListenerRequest request)
    {
        return new Dictionary<string, Lottery> { ["YGKLC"] = Lottery.YGKLC, ["YGFT"] = Lottery.YGFT }[request.QueryString["lottery"] ?? ""];
    }

    private static string Balls(Draw draw)
    {
        return "<n>" + string.Concat(draw.Numbers.Select(n => $"<b>{n}</b>")) + "</n>";
    }

    /// <summary>A SGWIN draw; Ls is when it was published, 3 s after the draw.</summary>
    private static string Sgwin(Draw draw)
    {
        return $"{{\"Ls\":\"{draw.Time.AddSeconds(3):yyyy-MM-ddTHH:mm:ss}\",\"LS\":{draw.Issue},\"Numbers\":\"{string.Join(",", draw.Numbers)}\"}}";
    }

    /// <summary>A YG page; a draw after the day D is written at its time on D with Day 1.</summary>
    private static string YgPage(IEnumerable<Draw> draws, int total, DateTime day)
    {
        return "{\"Ng\":0,\"Nh\":{\"NI\":" + total + ",\"Ni\":[" + string.Join(",", draws.Select(d =>
            $"{{\"Issue\":\"{d.Issue}\",\"Time\":\"{day:yyyy-MM-dd} {d.Time:HH:mm:ss}\",\"Day\":\"{(d.Time.Date > day ? 1 : 0)}\",\"Numbers\":\"{string.Join(",", d.Numbers)}\"}}")) + "]}}";
    }
}
