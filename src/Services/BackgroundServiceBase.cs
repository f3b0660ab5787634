using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Common.Logging;
using ApiStrings = AppRuntime.ApiStrings;
using Clock = Utilities.Clock;

namespace Services;

/// <summary>
/// The base of every draw service: it keeps the day's draws by issue and runs the service's job,
/// which loads the day's history when the draw day opens and polls for new draws inside the draw
/// window.
/// </summary>
internal abstract class BackgroundServiceBase
{
    protected static readonly ILog Log = LogManager.GetLogger<BackgroundServiceBase>();

    /// <summary>The time of day at which the draw day opens.</summary>
    protected TimeSpan DayStart;

    /// <summary>The first draw of the day.</summary>
    protected TimeSpan FirstDraw;

    /// <summary>The last draw of the day, on the next day when earlier than FirstDraw.</summary>
    protected TimeSpan LastDraw;

    /// <summary>Draws in a day; 0 sets no limit.</summary>
    protected int DrawsPerDay;

    /// <summary>A poll makes AttemptLimit - 1 attempts.</summary>
    protected int AttemptLimit = 10;

    /// <summary>The source.</summary>
    protected string Source;

    /// <summary>The lottery.</summary>
    protected string Lottery;

    /// <summary>The newest stored draw.</summary>
    public QuoteEntry Latest;

    private readonly List<QuoteEntry> entries = new();
    private Action<CancellationToken> job;
    private CancellationTokenSource cancellation;

    /// <summary>A copy of the stored draws, by issue.</summary>
    public List<QuoteEntry> GetEntries()
    {
        lock (entries)
        {
            return new List<QuoteEntry>(entries);
        }
    }

    /// <summary>The service itself, the sender of its entries.</summary>
    protected object GetSender()
    {
        return this;
    }

    /// <summary>The source's base address, the setting stored under Source.</summary>
    protected string GetBaseAddress()
    {
        return ApiStrings.Get(Source);
    }

    protected void SetLottery(string lottery)
    {
        Lottery = lottery;
    }

    protected void RegisterJob(Action<CancellationToken> job)
    {
        this.job = job;
    }

    /// <summary>Runs the registered job on a background thread; nothing when none is registered.</summary>
    public void Start()
    {
        if (job == null)
        {
            return;
        }
        cancellation = new CancellationTokenSource();
        var token = cancellation.Token;
        new Thread(() => job(token)) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        cancellation?.Cancel();
    }

    /// <summary>
    /// The job's loop until cancelled, a round every 5 s, the first at now: a new draw day clears
    /// the draws and loads the history; inside the draw window, while fewer than DrawsPerDay draws are
    /// stored, it polls. What throws is logged and tried again on the next round.
    /// </summary>
    protected void RunSchedule(CancellationToken token, DateTime now)
    {
        DateTime? loadedDay = null;
        while (!token.IsCancellationRequested)
        {
            try
            {
                var day = (now - DayStart).Date;
                if (day != loadedDay)
                {
                    lock (entries)
                    {
                        entries.Clear();
                    }
                    LoadDay(now);
                    loadedDay = day;
                }
                var last = day + LastDraw;
                if (LastDraw < FirstDraw)
                {
                    last = last.AddDays(1);
                }
                if (now >= day + FirstDraw && now <= last && (DrawsPerDay == 0 || GetEntries().Count < DrawsPerDay))
                {
                    Poll();
                }
            }
            catch (Exception e)
            {
                Log.Error(m => m(ApiStrings.BdS(), e));
            }
            token.WaitHandle.WaitOne(5000);
            now = Clock.Now();
        }
    }

    /// <summary>Loads a date's history.</summary>
    protected abstract void LoadDay(DateTime date);

    /// <summary>Polls for the newest draw.</summary>
    protected abstract void Poll();

    /// <summary>Runs the fetch; true when it stored new draws, as many as added.</summary>
    protected bool TryFetch(Action fetch, out int added)
    {
        var before = GetEntries().Count;
        fetch();
        added = GetEntries().Count - before;
        return added > 0;
    }

    protected void Fetch(DateTime date, Func<DateTime, string> download, Func<string, List<QuoteEntry>> parse)
    {
        Store(parse(download(date)));
    }

    protected void Fetch(DateTime date, Func<DateTime, string> download, Func<string, QuoteEntry> parse)
    {
        var entry = parse(download(date));
        if (entry != null)
        {
            Store(new List<QuoteEntry> { entry });
        }
    }

    /// <summary>The response body as UTF-8 text.</summary>
    protected string ReadResponse(HttpWebRequest request)
    {
        using var response = request.GetResponse();
        using var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8);
        return reader.ReadToEnd();
    }

    private void Store(List<QuoteEntry> found)
    {
        if (found == null || found.Count == 0)
        {
            return;
        }
        lock (entries)
        {
            entries.AddRange(found);
            entries.Sort((x, y) => x.Issue.CompareTo(y.Issue));
            Latest = entries[entries.Count - 1];
        }
    }
}
