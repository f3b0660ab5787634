/*
 * Keeps one lottery's draw records in step with a remote JSON endpoint, through a single shared
 * instance that registers its job with BackgroundServiceBase when it is built. The base class
 * drives the schedule: LoadDay pulls every page of a day's history through Fetch, and Poll retries
 * TryFetch with PollLatest, which reads only the newest item. Both paths turn a PageItem into a
 * QuoteEntry with ten numbers. Both also skip any issue already in base.GetEntries() and any item
 * whose time, after an optional one-day shift, lies past Clock.Now().
 */
using Utilities;
using App.KeyResolution;
using Services;
using ApiModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;

namespace Sources
{
    /// <summary>
    /// Only one instance exists, because the constructor is private and the static field below
    /// creates it once, when the type initializes.
    /// </summary>
    [Description("YGFT,")]
    class MarketSyncService : BackgroundServiceBase
    {
        /// <summary>
        /// Rows asked for per history page. LoadHistory also divides Total by this value to get the
        /// page count, so the request size and the page arithmetic always share it.
        /// </summary>
        const int PageSize = 100;

        /// <summary>
        /// Returns the same singleton as Instance, typed as object.
        /// </summary>
        [Description("gc")]
        public static object GetServiceObject()
        {
            return Instance();
        }

        public static MarketSyncService Instance()
        {
            return instance;
        }
        private static readonly MarketSyncService instance = new MarketSyncService();

        /// <summary>
        /// Each TimeSpan uses the hours, minutes, seconds overload, so DayStart is 4 min 30 s,
        /// FirstDraw 8 min 15 s and LastDraw 3 min 15 s. SetLottery runs before RegisterJob, so the
        /// lottery is set by the time the job is registered.
        /// </summary>
        MarketSyncService()
        {
            base.DayStart = new TimeSpan(0, 4, 30);
            base.FirstDraw = new TimeSpan(0, 8, 15);
            base.LastDraw = new TimeSpan(0, 3, 15);
            base.SetLottery(AppRuntime.ApiStrings.nL());
            base.RegisterJob(this.RunLoop);
        }

        /// <summary>
        /// Job body handed to the base class; it passes the cancellation token and the current
        /// clock time to RunSchedule, which owns all timing.
        /// </summary>
        void RunLoop(CancellationToken token)
        {
            this.RunSchedule(token, Clock.Now());
        }

        /// <summary>
        /// Loads the whole day first, then logs only when the shared list is non-empty. The logged
        /// count covers every held entry, not just those added for this date.
        /// </summary>
        protected override void LoadDay(DateTime date)
        {
            this.LoadHistory(date);
            if (base.GetEntries().Count > 0)
            {
                Log.Debug(m => m(AppRuntime.ApiStrings.BQY(), this.Lottery, this.Source, base.GetEntries().Count, date.ToString(AppRuntime.ApiStrings.nx())));
            }
        }

        /// <summary>
        /// Makes AttemptLimit - 1 tries, since i starts at 1 and stops before AttemptLimit. With
        /// AttemptLimit 5 there are four tries, and with 1 or less there are none.
        /// </summary>
        protected override void Poll()
        {
            for (int i = 1; i < base.AttemptLimit; i++)
            {
                try
                {
                    Log.Debug(m => m(AppRuntime.ApiStrings.bMx(), this.Lottery, i));
                    // Success breaks out at once and skips the sleep. A false result or a thrown
                    // exception falls through to the 3-second pause and the next try.
                    if (this.TryFetch(this.PollLatest, out int added))
                    {
                        Log.Debug(m => m(AppRuntime.ApiStrings.bmN(), this.Lottery, added, this.Latest.Issue));
                        break;
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and swallowed, so one bad response does not end the
                    // retry loop.
                    Log.Fatal(m => m(AppRuntime.ApiStrings.BdS(), e));
                }
                Thread.Sleep(3000);
            }
        }

        /// <summary>
        /// Hands Fetch a getter for page 1 and a parser that requests the remaining pages itself.
        /// The getter ignores the date Fetch passes and uses the captured one.
        /// </summary>
        void LoadHistory(DateTime date)
        {
            this.Fetch(date, _ => this.RequestPage(date, 1), json =>
            {
                List<QuoteEntry> records = new List<QuoteEntry>();
                PageResponse page = JsonConvert.DeserializeObject<PageResponse>(json);
                // A null result, a non-zero Code or a page with no items yields an empty list.
                // Later pages are requested only after page 1 has items.
                if (page != null && page.Code == 0)
                {
                    if (page.Data?.Items?.Count > 0)
                    {
                        this.AddEntries(records, page.Data.Items);
                        // Ceiling division of Total by PageSize. Total 250 gives 2 + 1 = 3, so
                        // pages 2 and 3 are requested; Total 200 gives exactly 2; Total 0 gives 0
                        // and no more requests.
                        int pages = page.Data.Total / PageSize + ((page.Data.Total % PageSize != 0) ? 1 : 0);
                        for (int i = 2; i <= pages; i++)
                        {
                            json = this.RequestPage(date, i);
                            // An empty body, a null result or a failing Code on a later page skips
                            // only that page, and the loop continues without raising an error.
                            if (!string.IsNullOrEmpty(json))
                            {
                                page = JsonConvert.DeserializeObject<PageResponse>(json);
                                if (page != null && page.Code == 0)
                                {
                                    if (page.Data?.Items?.Count > 0)
                                    {
                                        this.AddEntries(records, page.Data.Items);
                                    }
                                }
                            }
                        }
                    }
                }

                return records;
            });
        }
        /// <summary>
        /// Appends every item that is not in the future and whose issue is in neither records nor
        /// base.GetEntries(). Repeats within a page, across pages and against stored entries are
        /// therefore dropped.
        /// </summary>
        void AddEntries(List<QuoteEntry> records, List<PageItem> items)
        {
            foreach (PageItem item in items)
            {
                DateTime time = item.GetTime();
                // When GetDay matches this ApiStrings value, the time moves forward one day before
                // the future check, so the shifted time decides whether the item is kept.
                if (item.GetDay() == AppRuntime.ApiStrings.Btq())
                {
                    time = time.AddDays(1);
                }

                if (time <= Clock.Now())
                {
                    long issue = item.GetIssue();
                    if (!records.Any(x => x.Issue == issue) && !base.GetEntries().Any(x => x.Issue == issue))
                    {
                        // Each item must carry at least ten numbers. With fewer, the indexer
                        // throws ArgumentOutOfRangeException, which propagates out of AddEntries.
                        List<int> numbers = item.GetNumbers();
                        records.Add(new QuoteEntry(base.GetSender())
                        {
                            Time = time,
                            Issue = item.GetIssue(),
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
                            Lottery = KeyResolver.GetLottery(base.GetSender()),
                            Source = KeyResolver.GetSource(base.GetSender())
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Runs the same Fetch pipeline as history loading, but with the current time, a getter
        /// that ignores it and ParseLatest, which yields at most one entry.
        /// </summary>
        void FetchLatest()
        {
            this.Fetch(Clock.Now(), this.GetLatestJson, this.ParseLatest);
        }

        string RequestLatestJson()
        {
            // The URL ends with the text of ToUnixMilliseconds(null). Create receives 20000, but
            // Timeout is reassigned to 5000 ms below, and that later value is the one set when
            // ReadResponse runs.
            HttpWebRequest httpWebRequest = HttpRequestFactory.Create(AppRuntime.ApiStrings.BtR() + UnixTimeConverter.ToUnixMilliseconds(null).ToString(), null, 20000, null);
            httpWebRequest.Accept = AppRuntime.ApiStrings.Brx();
            httpWebRequest.Headers.Add(AppRuntime.ApiStrings.eE(), AppRuntime.ApiStrings.ee());
            httpWebRequest.Headers.Add(AppRuntime.ApiStrings.eF(), AppRuntime.ApiStrings.ef());
            httpWebRequest.Headers.Add(AppRuntime.ApiStrings.EV(), AppRuntime.ApiStrings.Ev());
            // Setting Host replaces the header that HttpWebRequest would otherwise take from the
            // URL.
            httpWebRequest.Host = AppRuntime.ApiStrings.BrY();
            httpWebRequest.Referer = AppRuntime.ApiStrings.Bry();
            httpWebRequest.Timeout = 5000;
            return this.ReadResponse(httpWebRequest);
        }

        /// <summary>
        /// Joins ApiStrings fragments with the page number, PageSize and the date in the Fj format;
        /// page 3 puts 3 and then 100 into the text. Unlike the latest request, it adds no EV
        /// header and sends a different Accept value.
        /// </summary>
        string RequestPage(DateTime date, int page)
        {
            HttpWebRequest httpWebRequest = HttpRequestFactory.Create(AppRuntime.ApiStrings.BrZ() + page + AppRuntime.ApiStrings.Brz() + PageSize + AppRuntime.ApiStrings.Btr() + date.ToString(AppRuntime.ApiStrings.Fj()), null, 20000, null);
            httpWebRequest.Accept = AppRuntime.ApiStrings.ed();
            httpWebRequest.Headers.Add(AppRuntime.ApiStrings.eE(), AppRuntime.ApiStrings.ee());
            httpWebRequest.Headers.Add(AppRuntime.ApiStrings.eF(), AppRuntime.ApiStrings.ef());
            httpWebRequest.Host = AppRuntime.ApiStrings.BrY();
            httpWebRequest.Referer = AppRuntime.ApiStrings.Bry();
            httpWebRequest.Timeout = 5000;
            return this.ReadResponse(httpWebRequest);
        }
        void PollLatest()
        {
            this.FetchLatest();
        }
        string GetLatestJson(DateTime date)
        {
            return this.RequestLatestJson();
        }

        /// <summary>
        /// Uses only the first item of a successful, non-empty response and returns null for every
        /// other outcome.
        /// </summary>
        QuoteEntry ParseLatest(string json)
        {
            PageResponse page = JsonConvert.DeserializeObject<PageResponse>(json);
            if (page != null && page.Code == 0)
            {
                if (page.Data?.Items?.Count > 0)
                {
                    PageItem latest = page.Data.Items.First();
                    long issue = latest.GetIssue();
                    // This is a lifted comparison, so when base.Latest is null the result is false
                    // and nothing is returned. Otherwise only an issue strictly greater than the
                    // latest one passes.
                    if (issue > base.Latest?.Issue)
                    {
                        // An issue already held returns null instead of a duplicate entry.
                        if (base.GetEntries().Any(x => x.Issue == issue))
                        {
                            return null;
                        }
                        DateTime time = latest.GetTime();
                        // Applies the same one-day shift as AddEntries; a shifted time after
                        // Clock.Now() returns null.
                        if (latest.GetDay() == AppRuntime.ApiStrings.Btq())
                        {
                            time = time.AddDays(1);
                        }
                        if (time > Clock.Now())
                        {
                            return null;
                        }

                        // Needs at least ten numbers, as in AddEntries.
                        List<int> numbers = latest.GetNumbers();
                        return new QuoteEntry(base.GetSender())
                        {
                            Time = time,
                            Issue = issue,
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
                            Lottery = KeyResolver.GetLottery(base.GetSender()),
                            Source = KeyResolver.GetSource(base.GetSender())
                        };
                    }
                }
            }

            return null;
        }
    }
}
