using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using Utilities;
using Services;
using DrawServer;
using Xunit;

// The tests share the program's clock and the draw sites' address, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The draw sites' stand-in, run in the tests' process on the program's clock.</summary>
internal static class DrawSite
{
    public const string Address = "http://127.0.0.1:8801/";

    private static readonly Lazy<Server> Site = new(() =>
    {
        var server = new Server(Address, () => Clock.Now());
        server.Start();
        return server;
    });

    /// <summary>Starts the site, and the clock at the given time.</summary>
    public static void StartAt(DateTime start)
    {
        _ = Site.Value;
        var elapsed = Stopwatch.StartNew();
        Clock.TimeSource = () => start + elapsed.Elapsed;
    }

    public static void LoadHistory(BackgroundServiceBase service, DateTime date)
    {
        typeof(BackgroundServiceBase).GetMethod("LoadDay", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(DateTime) }, null)
            .Invoke(service, new object[] { date });
    }

    public static List<string> Stored(BackgroundServiceBase service)
    {
        return service.GetEntries().Select(e => $"{e.Issue} {e.Time:yyyy-MM-dd HH:mm:ss} " + string.Join(",",
            new[] { e.Number1, e.Number2, e.Number3, e.Number4, e.Number5, e.Number6, e.Number7, e.Number8, e.Number9, e.Number10 }.Where(n => n != 0))).ToList();
    }

    /// <summary>What the site has published of the draw day by now, by issue.</summary>
    public static List<string> Published(Lottery lottery, DateTime day)
    {
        return lottery.Published(day, Clock.Now()).OrderBy(d => d.Issue)
            .Select(d => $"{d.Issue} {d.Time:yyyy-MM-dd HH:mm:ss} {string.Join(",", d.Numbers)}").ToList();
    }
}

/// <summary>Answers the requests under a path of the site with a fixed body while it is open.</summary>
internal sealed class SiteOverride : IDisposable
{
    private readonly HttpListener listener = new();

    public SiteOverride(string path, string body)
    {
        listener.Prefixes.Add(DrawSite.Address + path);
        listener.Start();
        new Thread(() =>
        {
            while (true)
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
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        listener.Close();
    }
}
