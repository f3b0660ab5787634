using Utilities;
using App.KeyResolution;
using Services;
using ApiModels;
using Common.Logging;
using GwinProviders;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;

namespace Sources
{
    [Description("YGKLC,")]
    class QuoteSyncService : BackgroundServiceBase
    {
        const int PageSize = 100;

        [Description("gc")]
        public static object GetServiceObject()
        {
            return Instance();
        }

        public static QuoteSyncService Instance()
        {
            return instance;
        }
        private static readonly QuoteSyncService instance = new QuoteSyncService();

        QuoteSyncService()
        {
            base.DayStart = new TimeSpan(0, 1, 30);
            base.FirstDraw = new TimeSpan(0, 3, 15);
            base.LastDraw = new TimeSpan(0, 0, 15);
            base.SetLottery(AppRuntime.ApiStrings.nl());
            base.RegisterJob(this.RunLoop);
        }

        void RunLoop(CancellationToken l)
        {
            this.RunSchedule(l, Clock.Now());
        }

        protected override void LoadDay(DateTime l)
        {
            this.LoadHistory(l);
            if (base.GetEntries().Count > 0)
            {
                Log.Debug(m => m.Invoke(AppRuntime.ApiStrings.BQY(), this.Lottery, this.Source, base.GetEntries().Count, l.ToString(AppRuntime.ApiStrings.nx())));
            }
        }

        protected override void Poll()
        {
            for (int i = 1; i < base.AttemptLimit; i++)
            {
                try
                {
                    Log.Debug(m => m.Invoke(AppRuntime.ApiStrings.bMx(), this.Lottery, i));
                    if (this.TryFetch(new Action(this.PollLatest), out int num))
                    {
                        Log.Debug(m => m.Invoke(AppRuntime.ApiStrings.bmN(), this.Lottery, num, this.Latest.Issue));
                        break;
                    }
                }
                catch (Exception l)
                {
                    Log.Fatal(m => m.Invoke(AppRuntime.ApiStrings.BdS(), l));
                }
                Thread.Sleep(3000);
            }
        }

        void LoadHistory(DateTime l)
        {
            this.Fetch(l, m => this.RequestPage(l, 1), m =>
            {
                List<QuoteEntry> list = new List<QuoteEntry>();
                PageResponse o = JsonConvert.DeserializeObject<PageResponse>(m);
                if (o != null && o.Ng == 0 && o != null)
                {
                    int? num = o.Nh?.Ni?.Count;
                    int num2 = 0;
                    if (num.GetValueOrDefault() > num2 & num.HasValue)
                    {
                        this.AddEntries(list, o.Nh.Ni);
                        int num3 = o.Nh.NI / PageSize + ((o.Nh.NI % PageSize != 0) ? 1 : 0);
                        for (int i = 2; i <= num3; i++)
                        {
                            m = this.RequestPage(l, i);
                            if (!string.IsNullOrEmpty(m))
                            {
                                o = JsonConvert.DeserializeObject<PageResponse>(m);
                                if (o != null && o.Ng == 0 && o != null)
                                {
                                    num = o.Nh?.Ni?.Count;
                                    num2 = 0;
                                    if (num.GetValueOrDefault() > num2 & num.HasValue)
                                    {
                                        this.AddEntries(list, o.Nh.Ni);
                                    }
                                }
                            }
                        }
                    }
                }
                return list;
            });
        }
        void AddEntries(List<QuoteEntry> l, List<PageItem> m)
        {
            foreach (PageItem item in m)
            {
                DateTime dateTime = item.GetTime();
                if (item.GetDay() == AppRuntime.ApiStrings.BtS())
                {
                    dateTime = dateTime.AddDays(1.0);
                }

                if (!(dateTime > Clock.Now()))
                {
                    long num = item.GetIssue();
                    if (!l.Any(x => x.Issue == num) && !base.GetEntries().Any(x => x.Issue == num))
                    {
                        List<int> list = item.GetNumbers();
                        QuoteEntry item2 = new QuoteEntry(base.GetSender())
                        {
                            Time = dateTime,
                            Issue = item.GetIssue(),
                            Number1 = list[0],
                            Number2 = list[1],
                            Number3 = list[2],
                            Number4 = list[3],
                            Number5 = list[4],
                            Number6 = list[5],
                            Number7 = list[6],
                            Number8 = list[7],
                            Lottery = KeyResolver.GetLottery(base.GetSender()),
                            Source = KeyResolver.GetSource(base.GetSender()),
                            Key = KeyResolver.GetKey(base.GetSender())
                        };
                        l.Add(item2);
                    }
                }
            }
        }

        void FetchLatest()
        {
            this.Fetch(Clock.Now(), m => this.GetLatestJson(m), m => this.ParseLatest(m));
        }

        string RequestLatestJson()
        {
            HttpWebRequest httpWebRequest = HttpRequestFactory.Create(AppRuntime.ApiStrings.Bts() + UnixTimeConverter.ToUnixMilliseconds(null).ToString(), null, 20000, null);
            httpWebRequest.Accept = AppRuntime.ApiStrings.Brx();
            httpWebRequest.Headers.Add(AppRuntime.ApiStrings.eE(), AppRuntime.ApiStrings.ee());
            httpWebRequest.Headers.Add(AppRuntime.ApiStrings.eF(), AppRuntime.ApiStrings.ef());
            httpWebRequest.Headers.Add(AppRuntime.ApiStrings.EV(), AppRuntime.ApiStrings.Ev());
            httpWebRequest.Host = AppRuntime.ApiStrings.BrY();
            httpWebRequest.Referer = AppRuntime.ApiStrings.Bry();
            httpWebRequest.Timeout = 5000;
            return this.ReadResponse(httpWebRequest);
        }

        string RequestPage(DateTime l, int m)
        {
            HttpWebRequest httpWebRequest = HttpRequestFactory.Create(AppRuntime.ApiStrings.BrZ() + m + AppRuntime.ApiStrings.Brz() + PageSize + AppRuntime.ApiStrings.BtT() + l.ToString(AppRuntime.ApiStrings.Fj()), null, 20000, null);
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
        string GetLatestJson(DateTime l)
        {
            string result = this.RequestLatestJson();
            return result;
        }

        QuoteEntry ParseLatest(string l)
        {
            PageResponse o = JsonConvert.DeserializeObject<PageResponse>(l);
            if (o != null && o.Ng == 0 && o != null)
            {
                int? num = o.Nh?.Ni?.Count;
                int num2 = 0;
                if (num.GetValueOrDefault() > num2 & num.HasValue)
                {
                    PageItem ct = o.Nh.Ni.First();
                    long num3 = ct.GetIssue();
                    long? num4 = base.Latest?.Issue;
                    if (num3 > num4.GetValueOrDefault() & num4.HasValue)
                    {
                        if (base.GetEntries().Any(x => x.Issue == num3))
                        {
                            return null;
                        }
                        DateTime dateTime = ct.GetTime();
                        if (ct.GetDay() == AppRuntime.ApiStrings.BtS())
                        {
                            dateTime = dateTime.AddDays(1.0);
                        }
                        if (dateTime > Clock.Now())
                        {
                            return null;
                        }

                        List<int> list = ct.GetNumbers();
                        QuoteEntry item = new QuoteEntry(base.GetSender())
                        {
                            Time = dateTime,
                            Issue = num3,
                            Number1 = list[0],
                            Number2 = list[1],
                            Number3 = list[2],
                            Number4 = list[3],
                            Number5 = list[4],
                            Number6 = list[5],
                            Number7 = list[6],
                            Number8 = list[7],
                            Lottery = KeyResolver.GetLottery(base.GetSender()),
                            Source = KeyResolver.GetSource(base.GetSender()),
                            Key = KeyResolver.GetKey(base.GetSender())
                        };
                        return item;
                    }
                }
            }

            return null;
        }
    }
}
