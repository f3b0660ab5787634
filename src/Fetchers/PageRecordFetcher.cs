/*
 * Fetches draw records from a single HTML page source and keeps them in the base background
 * service. The singleton is built eagerly, and its constructor registers a job that hands the
 * current time to RunSchedule. Poll calls TryFetch with FetchNow, which loads the current day.
 * LoadDay passes DownloadPage and ParseRecords to the base Fetch. DownloadPage cuts an XML
 * fragment out of the page, and ParseRecords turns each group of three nodes into one QuoteEntry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Xml;
using App.KeyResolution;
using Services;
using ApiStrings = AppRuntime.ApiStrings;
using Clock = Utilities.Clock;

namespace Fetchers;

[Description("JSSCPK10,OA")]
internal class PageRecordFetcher : BackgroundServiceBase
{
    [Description("gc")]
    public static object GetInstance()
    {
        return Instance;
    }

    private static readonly PageRecordFetcher instance = new();

    public static PageRecordFetcher Instance
    {
        get { return instance; }
    }

    private PageRecordFetcher()
    {
        DayStart = new TimeSpan(8, 0, 5);
        FirstDraw = new TimeSpan(8, 1, 15);
        LastDraw = new TimeSpan(4, 0, 0);
        Source = ApiStrings.agx();
        base.SetLottery(ApiStrings.FE());
        DrawsPerDay = 960;
        // The job is registered in the constructor, so creating the eager static instance is
        // enough to register it.
        RegisterJob(RunJob);
    }

    private void RunJob(CancellationToken token)
    {
        RunSchedule(token, Clock.Now());
    }

    protected override void Poll()
    {
        // Makes AttemptLimit - 1 attempts at most, and none when AttemptLimit is 1 or less. The first success ends the
        // loop. Exceptions are logged and the loop waits 3 s before retrying.
        for (var attempt = 1; attempt < AttemptLimit; attempt++)
        {
            try
            {
                Log.Debug(m => m(ApiStrings.bmD(), Lottery, Source, attempt));
                if (TryFetch(FetchNow, out var count))
                {
                    Log.Debug(m => m(ApiStrings.bmn(), Lottery, Source, count, Latest.Issue));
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

    protected override void LoadDay(DateTime date)
    {
        Fetch(date, DownloadPage, ParseRecords);
    }

    private string RequestPage(DateTime date)
    {
        var request = Utilities.HttpRequestFactory.Create(ApiStrings.Bsb() + date.ToString(ApiStrings.Fj()), null);
        request.Accept = ApiStrings.HP();
        request.Headers.Add(ApiStrings.eE(), ApiStrings.FZ());
        request.Headers.Add(ApiStrings.eF(), ApiStrings.Fn());
        request.Host = ApiStrings.BSM();
        request.Referer = ApiStrings.BsC();
        request.Headers.Add(ApiStrings.eG(), ApiStrings.Bx());
        request.Timeout = 30000;

        var html = ReadResponse(request);

        // The slice starts at the start marker and stops before the end marker, which is searched
        // for only after the start. For example, a start at 10 and an end at 50 give 40
        // characters. If either marker is missing, an empty string is returned.
        var index = html.IndexOf(ApiStrings.Brt());
        if (index > -1)
        {
            var endIndex = html.IndexOf(ApiStrings.BrU(), index);
            if (endIndex > -1)
            {
                return html.Substring(index, endIndex - index);
            }
        }

        return string.Empty;
    }

    private void FetchNow()
    {
        LoadDay(Clock.Now());
    }

    private string DownloadPage(DateTime date)
    {
        return RequestPage(date);
    }

    private List<QuoteEntry> ParseRecords(string xml)
    {
        var records = new List<QuoteEntry>();
        var document = new XmlDocument();
        // The prefix and suffix give the fragment a single root for LoadXml. The three FirstChild
        // steps then reach the list of record nodes.
        document.LoadXml(ApiStrings.BeU() + xml + ApiStrings.Beu());
        var nodes = document.DocumentElement.FirstChild.FirstChild
            .FirstChild.ChildNodes;
        // Nodes come in groups of three: issue, time, then a node holding ten number children. For
        // example, nine nodes give records at i = 0, 3 and 6.
        for (var i = 0; i < nodes.Count; i += 3)
        {
            var id = Convert.ToInt64(nodes[i].InnerText);
            // This is break, not continue, so the first issue already in this batch or already
            // stored ends the scan, and no later nodes are read.
            if (records.Any(r => id == r.Issue) || base.GetEntries().Any(r => id == r.Issue))
            {
                break;
            }

            var time = Convert.ToDateTime(nodes[i + 1].InnerText);
            // Records stamped later than Clock.Now() are skipped, and the scan moves on to the
            // next group.
            if (time > Clock.Now())
            {
                continue;
            }

            // Lottery and Source on each entry come from KeyResolver for GetSender(), not from
            // this service's fields.
            records.Add(new QuoteEntry(GetSender())
            {
                Time = time,
                Issue = id,
                Number1 = Convert.ToInt32(nodes[i + 2].ChildNodes[0].InnerText),
                Number2 = Convert.ToInt32(nodes[i + 2].ChildNodes[1].InnerText),
                Number3 = Convert.ToInt32(nodes[i + 2].ChildNodes[2].InnerText),
                Number4 = Convert.ToInt32(nodes[i + 2].ChildNodes[3].InnerText),
                Number5 = Convert.ToInt32(nodes[i + 2].ChildNodes[4].InnerText),
                Number6 = Convert.ToInt32(nodes[i + 2].ChildNodes[5].InnerText),
                Number7 = Convert.ToInt32(nodes[i + 2].ChildNodes[6].InnerText),
                Number8 = Convert.ToInt32(nodes[i + 2].ChildNodes[7].InnerText),
                Number9 = Convert.ToInt32(nodes[i + 2].ChildNodes[8].InnerText),
                Number10 = Convert.ToInt32(nodes[i + 2].ChildNodes[9].InnerText),
                Lottery = KeyResolver.GetLottery(GetSender()),
                Source = KeyResolver.GetSource(GetSender())
            });
        }

        return records;
    }
}
