/*
 * Gathers draw records from three endpoints. Latest is JSON relative to the base address, primary
 * history is JSON per day, and secondary history is HTML from an absolute URL. LoadDay tries
 * primary history first and falls back to secondary history only when the base still holds no
 * entries. Poll tries latest, then RunPrimary (which goes through LoadDay), then secondary, and
 * the first TryFetch success ends the round. Every parser drops future-dated draws and issues
 * already stored. Derived types use the protected constructor to supply their own Source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Xml;
using App.KeyResolution;
using Services;
using GwinProviders;
using Newtonsoft.Json;
using ApiStrings = AppRuntime.ApiStrings;
using Clock = Utilities.Clock;

namespace Sources;

[Description("JSSCPK10,SGWIN")]
internal class MultiSourceFetcher : BackgroundServiceBase
{
    /// <summary>
    /// Created on the first Instance access.
    /// </summary>
    private static MultiSourceFetcher instance;

    [Description("gc")]
    public static object GetInstance()
    {
        return Instance;
    }

    public static MultiSourceFetcher Instance
    {
        get
        {
            if (instance == null)
            {
                // The protected constructor runs the private one first for the schedule, then sets
                // Source and registers the job. Only this path registers RunJob.
                instance = new MultiSourceFetcher(ApiStrings.aHb());
            }
            return instance;
        }
    }

    private MultiSourceFetcher()
    {
        // The schedule runs from 00:00:00 to 23:59:15. DrawsPerDay is not set here.
        DayStart = new TimeSpan(0, 0, 0);
        FirstDraw = new TimeSpan(0, 0, 30);
        LastDraw = new TimeSpan(23, 59, 15);
        Source = ApiStrings.aHb();
        base.SetLottery(ApiStrings.FE());
    }

    protected MultiSourceFetcher(string source) : this()
    {
        // This replaces the Source set by the private constructor, which runs first through
        // this().
        Source = source;
        RegisterJob(RunJob);
    }

    private void RunJob(CancellationToken token)
    {
        RunSchedule(token, Clock.Now());
    }

    protected override void LoadDay(DateTime date)
    {
        FetchPrimaryHistory(date);
        // The count covers every entry the base holds, not only those added by this call. So any
        // stored entries make LoadDay return before the secondary history is tried.
        if (base.GetEntries().Count > 0)
        {
            Log.Debug(m => m(ApiStrings.bMw(), Lottery, Source, base.GetEntries().Count, date.ToString(ApiStrings.nx())));
            return;
        }
        FetchSecondaryHistory(date);
        if (base.GetEntries().Count > 0)
        {
            Log.Debug(m => m(ApiStrings.bMX(), Lottery, Source, base.GetEntries().Count, date.ToString(ApiStrings.nx())));
            return;
        }
    }

    /// <summary>
    /// Up to AttemptLimit - 1 rounds. Each round tries latest, then today's primary history, then the
    /// secondary history. The first success ends the loop, and a failed round waits 3 s.
    /// </summary>
    protected override void Poll()
    {
        for (var i = 1; i < AttemptLimit; i++)
        {
            try
            {
                Log.Debug(m => m(ApiStrings.bmD(), Lottery, Source, i));

                if (TryFetch(RunLatest, out var n))
                {
                    Log.Debug(m => m(ApiStrings.bMZ(), Lottery, Source, n, Latest.Issue));
                    break;
                }
                // RunPrimary goes through LoadDay, so this step can already fall back to the
                // secondary history before RunSecondary is tried.
                if (TryFetch(RunPrimary, out n))
                {
                    Log.Debug(m => m(ApiStrings.bml(), Lottery, Source, n, Latest.Issue));
                    break;
                }
                if (TryFetch(RunSecondary, out n))
                {
                    Log.Debug(m => m(ApiStrings.bmd(), Lottery, Source, n, Latest.Issue));
                    break;
                }
            }
            catch (Exception e)
            {
                Log.Fatal(m => m(ApiStrings.BdS(), e));
            }

            Thread.Sleep(3000);
        }
    }

    private void FetchLatest()
    {
        Fetch(Clock.Now(), DownloadLatest, ParseLatest);
    }

    private string RequestLatest()
    {
        // Relative to base.GetBaseAddress(). All three requests time out after 5 s.
        var request = Utilities.HttpRequestFactory.Create(base.GetBaseAddress() + ApiStrings.Bsc(), null);
        request.Accept = ApiStrings.ed();
        request.Headers.Add(ApiStrings.eE(), ApiStrings.ee());
        request.Headers.Add(ApiStrings.eF(), ApiStrings.ef());
        request.Headers.Add(ApiStrings.eG(), ApiStrings.Bx());
        request.Timeout = 5000;
        return ReadResponse(request);
    }

    private void FetchPrimaryHistory(DateTime date)
    {
        Fetch(date, DownloadPrimaryHistory, ParsePrimaryHistory);
    }

    private string RequestPrimaryHistory(DateTime date)
    {
        // The URL is the base address, a path, the date in the Fj() format, and a suffix.
        var request = Utilities.HttpRequestFactory.Create(base.GetBaseAddress() + ApiStrings.BqC() + date.ToString(ApiStrings.Fj()) + ApiStrings.BsD(), null);
        request.Accept = ApiStrings.ed();
        request.Headers.Add(ApiStrings.eE(), ApiStrings.ee());
        request.Headers.Add(ApiStrings.eF(), ApiStrings.ef());
        request.Headers.Add(ApiStrings.eG(), ApiStrings.Bx());
        request.Timeout = 5000;
        return ReadResponse(request);
    }

    private void FetchSecondaryHistory(DateTime date)
    {
        Fetch(date, DownloadSecondaryHistory, ParseSecondaryHistory);
    }

    private string RequestSecondaryHistory(DateTime date)
    {
        // An absolute URL, so it does not use base.GetBaseAddress(). Host is set explicitly below.
        var request = Utilities.HttpRequestFactory.Create(ApiStrings.Bsd() + date.ToString(ApiStrings.Fj()), null);
        // Compared with the primary request, this one differs in its Accept value, one header
        // value and the explicit Host.
        request.Accept = ApiStrings.Fy();
        request.Headers.Add(ApiStrings.eE(), ApiStrings.FZ());
        request.Headers.Add(ApiStrings.eF(), ApiStrings.ef());
        request.Headers.Add(ApiStrings.eG(), ApiStrings.Bx());
        request.Host = ApiStrings.BrS();
        request.Timeout = 5000;
        return ReadResponse(request);
    }

    private void RunLatest()
    {
        FetchLatest();
    }

    private void RunPrimary()
    {
        LoadDay(Clock.Now());
    }

    private void RunSecondary()
    {
        FetchSecondaryHistory(Clock.Now());
    }

    private string DownloadLatest(DateTime date)
    {
        return RequestLatest();
    }

    private QuoteEntry ParseLatest(string json)
    {
        var data = JsonConvert.DeserializeObject<StatusResponse>(json);

        // This is 0 when nothing is stored. For example, with stored issues 100 and 101, a latest
        // issue of 101 is rejected and 102 is accepted.
        var maxIssueNo = base.GetEntries().Any() ? base.GetEntries().Max(r => r.Issue) : 0;
        // Null is returned for a missing entry, a publish time in the future, or an issue that is
        // not newer than every stored one.
        if (data?.Latest?.Entry == null || data.Latest.Entry.Published > Clock.Now() ||
            data.Latest.Entry.Issue <= maxIssueNo || base.GetEntries().Any(r => r.Issue == data.Latest.Entry.Issue))
        {
            return null;
        }

        var entry = data.Latest.Entry;
        var numbers = entry.GetNumbers();
        return new QuoteEntry(GetSender())
        {
            Time = entry.Published.AddSeconds(-3),
            Issue = entry.Issue,
            Number1 = numbers[0],
            Number2 = numbers[1],
            Number3 = numbers[2],
            Number4 = numbers[3],
            Number5 = numbers[4],
            Number6 = numbers[5],
            Number7 = numbers[6],
            Number8 = numbers[7],
            Number9 = numbers[8],
            Number10 = numbers[9],
            Lottery = KeyResolver.GetLottery(GetSender()),
            Source = KeyResolver.GetSource(GetSender())
        };
    }

    private string DownloadPrimaryHistory(DateTime date)
    {
        return RequestPrimaryHistory(date);
    }

    private List<QuoteEntry> ParsePrimaryHistory(string json)
    {
        var records = new List<QuoteEntry>();
        var data = JsonConvert.DeserializeObject<StatusList>(json);
        if (data?.Page?.Entries == null)
        {
            return records;
        }

        // Future entries are filtered here.
        foreach (var model in data.Page.Entries.Where(e =>
                     e.Published <= Clock.Now()))
        {
            // Issues already in this batch or already stored are skipped with continue, so later
            // entries are still read.
            if (records.Any(item => model.Issue == item.Issue) || base.GetEntries().Any(item => model.Issue == item.Issue) ||
                model.Published > Clock.Now())
            {
                continue;
            }

            var numbers = model.GetNumbers();
            records.Add(new QuoteEntry(GetSender())
            {
                Time = model.Published.AddSeconds(-3),
                Issue = model.Issue,
                Number1 = numbers[0],
                Number2 = numbers[1],
                Number3 = numbers[2],
                Number4 = numbers[3],
                Number5 = numbers[4],
                Number6 = numbers[5],
                Number7 = numbers[6],
                Number8 = numbers[7],
                Number9 = numbers[8],
                Number10 = numbers[9],
                Lottery = KeyResolver.GetLottery(GetSender()),
                Source = KeyResolver.GetSource(GetSender())
            });
        }

        return records;
    }

    private string DownloadSecondaryHistory(DateTime date)
    {
        return RequestSecondaryHistory(date);
    }

    private List<QuoteEntry> ParseSecondaryHistory(string html)
    {
        var records = new List<QuoteEntry>();
        // The fragment is cut between the same two markers as the page source: from the start
        // marker up to, but not including, the end marker.
        var index = html.IndexOf(ApiStrings.Brt());
        var endIndex = html.IndexOf(ApiStrings.BrU(), index);
        var xml = html.Substring(index, endIndex - index);
        var document = new XmlDocument();

        // Only a prefix is added before the fragment. Each child of the root's first child is one
        // row: cell 0 is the issue, cell 1 the time and cell 2 holds ten number nodes.
        document.LoadXml(ApiStrings.Bft() + xml);
        var nodes = document.DocumentElement.FirstChild.ChildNodes;
        foreach (XmlNode item in nodes)
        {
            // Rows whose first cell equals Bru() are skipped without logging.
            if (item.FirstChild.InnerText == ApiStrings.Bru())
            {
                continue;
            }

            // A first cell that is not numeric, or is 0, is logged with the row's XML and skipped.
            if (!long.TryParse(item.FirstChild.InnerText, out var issue) || issue == 0)
            {
                Log.Error(m => m(ApiStrings.bmK(), Lottery, Source, item.InnerXml));
                continue;
            }
            // Only stored entries are checked here, not this batch. The first stored issue ends
            // the scan.
            if (base.GetEntries().Any(r => issue == r.Issue))
            {
                break;
            }
            var time = Convert.ToDateTime(item.ChildNodes[1].InnerText);
            if (time > Clock.Now())
            {
                continue;
            }
            records.Add(new QuoteEntry(GetSender())
            {
                Time = time,
                Issue = issue,
                Number1 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[0].InnerText),
                Number2 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[1].InnerText),
                Number3 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[2].InnerText),
                Number4 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[3].InnerText),
                Number5 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[4].InnerText),
                Number6 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[5].InnerText),
                Number7 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[6].InnerText),
                Number8 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[7].InnerText),
                Number9 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[8].InnerText),
                Number10 = Convert.ToInt32(item.ChildNodes[2].ChildNodes[9].InnerText),
                Lottery = KeyResolver.GetLottery(GetSender()),
                Source = KeyResolver.GetSource(GetSender())
            });
        }

        return records;
    }
}
