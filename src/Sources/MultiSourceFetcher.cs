using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Xml;
using App.KeyResolution;
using Services;
using Common.Logging;
using GwinProviders;
using Newtonsoft.Json;
using ApiStrings = AppRuntime.ApiStrings;
using Clock = Utilities.Clock;

namespace Sources;

/// <summary>
/// Created on first access. It tries a JSON latest-draw source, then a primary JSON history, then
/// an XML history page.
/// </summary>
[Description("JSSCPK10,SGWIN")]
internal class MultiSourceFetcher : BackgroundServiceBase
{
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
        DayStart = new TimeSpan(0, 0, 0);
        FirstDraw = new TimeSpan(0, 0, 30);
        LastDraw = new TimeSpan(23, 59, 15);
        Source = ApiStrings.aHb();
        base.SetLottery(ApiStrings.FE());
    }

    protected MultiSourceFetcher(string l) : this()
    {
        Source = l;
        RegisterJob(RunJob);
    }

    private void RunJob(CancellationToken l)
    {
        RunSchedule(l, Clock.Now());
    }

    /// <summary>
    /// Both checks look at the whole stored list, not at what this call added. Once anything is
    /// stored, the secondary history is not tried from here.
    /// </summary>
    protected override void LoadDay(DateTime l)
    {
        FetchPrimaryHistory(l);
        if (base.GetEntries().Count > 0)
        {
            Log.Debug(m => m(ApiStrings.bMw(), Lottery, Source, base.GetEntries().Count, l.ToString(ApiStrings.nx())));
            return;
        }
        FetchSecondaryHistory(l);
        if (base.GetEntries().Count > 0)
        {
            Log.Debug(m => m(ApiStrings.bMX(), Lottery, Source, base.GetEntries().Count, l.ToString(ApiStrings.nx())));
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

    private void FetchPrimaryHistory(DateTime l)
    {
        Fetch(l, DownloadPrimaryHistory, ParsePrimaryHistory);
    }

    private string RequestPrimaryHistory(DateTime l)
    {
        // The date is put into the path between two fixed parts.
        var request = Utilities.HttpRequestFactory.Create(base.GetBaseAddress() + ApiStrings.BqC() + l.ToString(ApiStrings.Fj()) + ApiStrings.BsD(), null);
        request.Accept = ApiStrings.ed();
        request.Headers.Add(ApiStrings.eE(), ApiStrings.ee());
        request.Headers.Add(ApiStrings.eF(), ApiStrings.ef());
        request.Headers.Add(ApiStrings.eG(), ApiStrings.Bx());
        request.Timeout = 5000;
        return ReadResponse(request);
    }

    private void FetchSecondaryHistory(DateTime l)
    {
        Fetch(l, DownloadSecondaryHistory, ParseSecondaryHistory);
    }

    private string RequestSecondaryHistory(DateTime l)
    {
        // An absolute URL, so it does not use base.GetBaseAddress(). Host is set explicitly below.
        var request = Utilities.HttpRequestFactory.Create(ApiStrings.Bsd() + l.ToString(ApiStrings.Fj()), null);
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

    private string DownloadLatest(DateTime l)
    {
        return RequestLatest();
    }

    private QuoteEntry ParseLatest(string l)
    {
        var data = JsonConvert.DeserializeObject<StatusResponse>(l);

        // With nothing stored, the maximum is 0, so any positive issue number passes that test.
        var maxIssueNo = base.GetEntries().Any() ? base.GetEntries().Max(r => r.Issue) : 0;
        // Returns null when the payload is missing, the draw is not yet due, or the issue is not
        // newer than the highest stored one.
        if (data?.Lu?.Lv == null || data.Lu.Lv.Ls > Clock.Now() ||
            data.Lu.Lv.LS <= maxIssueNo || base.GetEntries().Any(r => r.Issue == data.Lu.Lv.LS))
        {
            return null;
        }

        var entry = data.Lu.Lv;
        var txArr = entry.GetNumbers();
        return new QuoteEntry(GetSender())
        {
            Time = entry.Ls.AddSeconds(-3),
            Issue = entry.LS,
            Number1 = txArr[0],
            Number2 = txArr[1],
            Number3 = txArr[2],
            Number4 = txArr[3],
            Number5 = txArr[4],
            Number6 = txArr[5],
            Number7 = txArr[6],
            Number8 = txArr[7],
            Number9 = txArr[8],
            Number10 = txArr[9],
            Lottery = KeyResolver.GetLottery(GetSender()),
            Source = KeyResolver.GetSource(GetSender())
        };
    }

    private string DownloadPrimaryHistory(DateTime l)
    {
        return RequestPrimaryHistory(l);
    }

    private List<QuoteEntry> ParsePrimaryHistory(string l)
    {
        var records = new List<QuoteEntry>();
        var data = JsonConvert.DeserializeObject<StatusList>(l);
        if (data?.LQ?.LR == null)
        {
            return records;
        }

        // Duplicates are skipped with continue, not break, so every entry is read whatever the
        // order.
        foreach (var model in data.LQ.LR.Where(e =>
                     e.Ls <= Clock.Now()))
        {
            if (records.Any(item => model.LS == item.Issue) || base.GetEntries().Any(item => model.LS == item.Issue) ||
                model.Ls > Clock.Now())
            {
                continue;
            }

            var txArr = model.GetNumbers();
            records.Add(new QuoteEntry(GetSender())
            {
                Time = model.Ls.AddSeconds(-3),
                Issue = model.LS,
                Number1 = txArr[0],
                Number2 = txArr[1],
                Number3 = txArr[2],
                Number4 = txArr[3],
                Number5 = txArr[4],
                Number6 = txArr[5],
                Number7 = txArr[6],
                Number8 = txArr[7],
                Number9 = txArr[8],
                Number10 = txArr[9],
                Lottery = KeyResolver.GetLottery(GetSender()),
                Source = KeyResolver.GetSource(GetSender())
            });
        }

        return records;
    }

    private string DownloadSecondaryHistory(DateTime l)
    {
        return RequestSecondaryHistory(l);
    }

    private List<QuoteEntry> ParseSecondaryHistory(string l)
    {
        var List = new List<QuoteEntry>();
        var index = l.IndexOf(ApiStrings.Brt());
        var endIndex = l.IndexOf(ApiStrings.BrU(), index);
        // The text between the two markers is prefixed with Bft() before loading.
        var json = l.Substring(index, endIndex - index);
        var xd = new XmlDocument();

        xd.LoadXml(ApiStrings.Bft() + json);
        var u = xd.DocumentElement.FirstChild.ChildNodes;
        foreach (XmlNode item in u)
        {
            // Entries whose first child matches Bru() are skipped silently.
            if (item.FirstChild.InnerText == ApiStrings.Bru())
            {
                continue;
            }

            // A non-numeric or zero id is logged with the raw XML and skipped, not thrown.
            if (!long.TryParse(item.FirstChild.InnerText, out var Code) || Code == 0)
            {
                Log.Error(m => m(ApiStrings.bmK(), Lottery, Source, item.InnerXml));
                continue;
            }
            // Stops at the first stored id. Unlike PageRecordFetcher, this batch itself is not
            // checked for repeats.
            if (base.GetEntries().Any(r => Code == r.Issue))
            {
                break;
            }
            var EndTime = Convert.ToDateTime(item.ChildNodes[1].InnerText);
            // A draw not yet due is skipped, and reading continues.
            if (EndTime > Clock.Now())
            {
                continue;
            }
            List.Add(new QuoteEntry(GetSender())
            {
                Time = EndTime,
                Issue = Code,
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

        return List;
    }
}
