/*
 * End-to-end tests against the local draw site that DrawSite starts on a shifted program clock.
 * The first opens MainForm, checks the keys in its combo box, then waits up to two minutes until
 * every listed service has stored today's published draws plus a draw due after the start. The
 * others build fetchers through non-public constructors with reflection, load one day through
 * LoadDay, and compare the stored lines with what the site has published, while SiteOverride
 * answers some site paths with fixed bodies.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppRuntime;
using Services;
using DrawServer;
using Extras;
using Fetchers;
using Sources;
using Xunit;

public class DrawServiceTests
{
    /// <summary>
    /// Fixed once from the machine's date, so every test in the run shares the same noon.
    /// </summary>
    private static readonly DateTime Noon = DateTime.Today.AddHours(12);
    private static readonly DateTime Today = Noon.Date;

    [Fact]
    public void The_window_lists_every_key_and_starts_the_services_which_store_the_days_draws_and_then_new_ones()
    {
        // Draws come due at 12:03:00 (JSSCPK10) and at 12:03:15 (YGKLC, YGFT).
        var start = Noon + new TimeSpan(0, 2, 50);
        // The clock starts at 12:02:50, ten seconds before the first draw comes due.
        DrawSite.StartAt(start);
        var jobs = new (BackgroundServiceBase Service, Lottery Lottery)[]
        {
            (PageRecordFetcher.Instance, Lottery.JSSCPK10), (MultiSourceFetcher.Instance, Lottery.JSSCPK10),
            (SecondaryFetcher.Instance, Lottery.JSSCPK10), (QuoteSyncService.Instance(), Lottery.YGKLC),
            (MarketSyncService.Instance(), Lottery.YGFT)
        };
        // A job is done once its latest draw is later than the start and its stored lines equal
        // the published ones; a null Latest makes the comparison false.
        bool Done((BackgroundServiceBase Service, Lottery Lottery) job) =>
            job.Service.Latest?.Time > start && DrawSite.Stored(job.Service).SequenceEqual(DrawSite.Published(job.Lottery, Today));

        using (var form = new MainForm())
        {
            form.Show();
            // Keys are sorted ordinally so the check does not depend on the combo box's order.
            Assert.Equal(
                new[] { "GWIN,GWIN系统", "JSSCPK10,OA", "JSSCPK10,SGWIN", "JSSCPK10,SGWIN2", "JSSCPK10,SGWIN3", "JSSCPK10,WS", "YGFT,", "YGKLC," },
                form.Controls.OfType<ComboBox>().Single().Items.Cast<string>().OrderBy(k => k, StringComparer.Ordinal));
            // Checks once a second for at most 120 s and stops early once all jobs are done.
            for (var second = 0; second < 120 && !jobs.All(Done); second++)
            {
                Thread.Sleep(1000);
            }
            form.Close();
        }

        // Checked again after the loop, so a job that never finished fails here with its service's
        // name.
        Assert.All(jobs, job =>
        {
            Assert.Equal(DrawSite.Published(job.Lottery, Today), DrawSite.Stored(job.Service));
            Assert.True(job.Service.Latest.Time > start, job.Service.GetType().Name + " added no new draw");
        });
        // These two fetchers are not in jobs and must store nothing.
        Assert.Empty(IdleFetcher.Instance.GetEntries());
        Assert.Empty(StubFetcher.Instance.GetEntries());
    }

    [Fact]
    public void MultiSourceFetcher_falls_back_to_the_secondary_page_and_skips_its_header_and_a_row_with_a_bad_issue()
    {
        DrawSite.StartAt(Noon);
        // The constructor is non-public and takes one argument, so reflection with NonPublic
        // binding is needed.
        var fetcher = (MultiSourceFetcher)Activator.CreateInstance(typeof(MultiSourceFetcher),
            BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { ApiStrings.aHb() }, null);
        var day = $"{Today:yyyy-MM-dd}";
        // The page holds a header row whose issue is the text "issue", a row with the non-numeric
        // issue "x1", and issues 2 then 1; only 1 and 2 are expected back.
        var page = "<html><body><draws><list><item><i>issue</i><t>time</t><n/></item>" +
                   $"<item><i>2</i><t>{day} 11:00:00</t><n><b>10</b><b>9</b><b>8</b><b>7</b><b>6</b><b>5</b><b>4</b><b>3</b><b>2</b><b>1</b></n></item>" +
                   $"<item><i>x1</i><t>{day} 10:30:00</t><n><b>1</b><b>2</b><b>3</b><b>4</b><b>5</b><b>6</b><b>7</b><b>8</b><b>9</b><b>10</b></n></item>" +
                   $"<item><i>1</i><t>{day} 10:00:00</t><n><b>1</b><b>2</b><b>3</b><b>4</b><b>5</b><b>6</b><b>7</b><b>8</b><b>9</b><b>10</b></n></item>" +
                   "</list></draws><!--end--></body></html>";

        // The history path answers with an empty inner array, so the draws must come from the kj/
        // page.
        using (new SiteOverride("sgwin/history/", "{\"LQ\":{\"LR\":[]}}"))
        using (new SiteOverride("kj/", page))
        {
            DrawSite.LoadHistory(fetcher, Today);
        }

        // Issue 1 comes first although the page lists issue 2 first.
        Assert.Equal(new[] { $"1 {day} 10:00:00 1,2,3,4,5,6,7,8,9,10", $"2 {day} 11:00:00 10,9,8,7,6,5,4,3,2,1" }, DrawSite.Stored(fetcher));
    }

    [Fact]
    public void SecondaryFetcher_reads_the_days_draws_from_the_SGWIN2_address()
    {
        DrawSite.StartAt(Noon);
        var fetcher = (SecondaryFetcher)Activator.CreateInstance(typeof(SecondaryFetcher),
            BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { ApiStrings.aHk() }, null);

        // Both overridden paths return nothing usable, so the expected draws must come from a path
        // that is not overridden.
        using (new SiteOverride("sgwin/history/", "{}"))
        using (new SiteOverride("kj/", ""))
        {
            DrawSite.LoadHistory(fetcher, Today);
        }

        Assert.Equal(DrawSite.Published(Lottery.JSSCPK10, Today), DrawSite.Stored(fetcher));
    }

    [Theory]
    [InlineData(typeof(QuoteSyncService), nameof(Lottery.YGKLC))]
    [InlineData(typeof(MarketSyncService), nameof(Lottery.YGFT))]
    public void A_YG_service_reads_every_page_of_a_day_and_moves_a_draw_flagged_for_the_next_day(Type type, string lottery)
    {
        DrawSite.StartAt(Noon);
        // true lets Activator use a non-public parameterless constructor.
        var service = (BackgroundServiceBase)Activator.CreateInstance(type, true);
        var yesterday = Today.AddDays(-1);
        var draws = (Lottery)typeof(Lottery).GetField(lottery).GetValue(null);

        // Loading yesterday while the clock reads today at noon makes the whole day published,
        // including its last draw after midnight.
        DrawSite.LoadHistory(service, yesterday);

        // More than 100 draws, the last of them after midnight.
        Assert.Equal(DrawSite.Published(draws, yesterday), DrawSite.Stored(service));

        // The same last draw, polled as the latest one just after it is due.
        var last = draws.Published(yesterday, Today.AddHours(1)).First().Time;
        // A fresh service loads yesterday 10 s before the last draw is due, so its history lacks
        // that draw.
        service = (BackgroundServiceBase)Activator.CreateInstance(type, true);
        DrawSite.StartAt(last.AddSeconds(-10));
        DrawSite.LoadHistory(service, yesterday);
        DrawSite.StartAt(last.AddSeconds(5));
        // Poll is protected, so it is invoked through reflection 5 s after the draw is due; it
        // must add the draw to yesterday's list.
        typeof(BackgroundServiceBase).GetMethod("Poll", BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(service, null);

        Assert.Equal(DrawSite.Published(draws, yesterday), DrawSite.Stored(service));
    }
}
