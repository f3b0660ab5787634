/*
 * Tests the draw-day schedule of BackgroundServiceBase through a subclass that records each date
 * it is asked to load and counts its polls. The theory runs the schedule for 300 ms from a chosen
 * time and checks whether a poll happens, given the draw window and the draws-per-day setting. The
 * fact swaps the program's clock source for one that jumps forward while the schedule runs, then
 * checks which dates were loaded and which entries remain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Utilities;
using Services;
using Xunit;

public class BackgroundServiceBaseTests
{
    /// <summary>A service whose history stores two draws, and which counts its polls.</summary>
    private class CountingService : BackgroundServiceBase
    {
        /// <summary>
        /// Each date passed to LoadDay, in call order, including a call that then throws.
        /// </summary>
        public readonly List<DateTime> Histories = new();
        public int Polls;
        /// <summary>
        /// Makes exactly one LoadDay throw, then clears itself so the next attempt succeeds.
        /// </summary>
        public bool FailNextHistory;

        public CountingService(TimeSpan opens, TimeSpan first, TimeSpan last, int drawsInDay)
        {
            DayStart = opens;
            FirstDraw = first;
            LastDraw = last;
            DrawsPerDay = drawsInDay;
        }

        protected override void LoadDay(DateTime date)
        {
            Histories.Add(date);
            if (FailNextHistory)
            {
                FailNextHistory = false;
                throw new InvalidOperationException();
            }
            // The parser ignores its input and returns issue 2 before issue 1; the second test
            // expects GetEntries to give them as 1, 2 and Latest to be issue 2.
            Fetch(date, d => "", s => new List<QuoteEntry> { new(this) { Issue = 2 }, new(this) { Issue = 1 } });
        }

        protected override void Poll()
        {
            Polls++;
        }

        /// <summary>
        /// The token source cancels after the given milliseconds, which ends RunSchedule; now is
        /// the time the schedule starts from.
        /// </summary>
        public void Run(DateTime now, int milliseconds)
        {
            using var cancellation = new CancellationTokenSource(milliseconds);
            RunSchedule(cancellation.Token, now);
        }
    }

    private static readonly DateTime Day = new(2026, 3, 10);

    /// <summary>
    /// The window runs from 08:01 to 04:00 next day: 10:00 and 1.02:00 (02:00 next day) poll, while
    /// 08:00:30 and 1.05:00 do not; with two stored draws, DrawsPerDay 3 still polls, 2 does not,
    /// and 0 polls.
    /// </summary>
    [Theory]
    [InlineData("10:00", 0, true)]
    [InlineData("08:00:30", 0, false)]
    [InlineData("1.02:00", 0, true)]
    [InlineData("1.05:00", 0, false)]
    [InlineData("10:00", 3, true)]
    [InlineData("10:00", 2, false)]
    public void Polls_only_inside_the_draw_window_while_fewer_than_Lg_draws_are_stored(string time, int drawsInDay, bool polls)
    {
        // The draw day opens at 08:00; its draws run from 08:01 to 04:00 on the next day.
        var service = new CountingService(new TimeSpan(8, 0, 0), new TimeSpan(8, 1, 0), new TimeSpan(4, 0, 0), drawsInDay);

        service.Run(Day + TimeSpan.Parse(time), 300);

        Assert.Equal(polls ? 1 : 0, service.Polls);
    }

    [Fact]
    public void A_failed_history_is_loaded_again_and_a_new_draw_day_clears_the_draws()
    {
        // DrawsPerDay 0 and a window of nearly the whole day, with the first load set to fail.
        var service = new CountingService(TimeSpan.Zero, new TimeSpan(0, 0, 30), new TimeSpan(23, 59, 0), 0) { FailNextHistory = true };
        // Rounds come every 5 s: the second at 23:00, the third at 01:00 on the next day.
        var elapsed = Stopwatch.StartNew();
        var saved = Clock.TimeSource;
        // The clock reads 23:00 for the first 7.5 s and 01:00 next day after that, so the rounds
        // at 5 s and 10 s see different days.
        Clock.TimeSource = () => elapsed.ElapsedMilliseconds < 7500 ? Day.AddHours(23) : Day.AddDays(1).AddHours(1);
        try
        {
            service.Run(Day.AddHours(22), 10500);
        }
        finally
        {
            // Restored in finally so later tests get the program's clock back even if Run throws.
            Clock.TimeSource = saved;
        }

        // The failed load at 22:00 is retried at 23:00, then the new day is loaded at 01:00.
        Assert.Equal(new[] { Day.AddHours(22), Day.AddHours(23), Day.AddDays(1).AddHours(1) }, service.Histories);
        // Only two entries remain after two successful loads of the same issues 2 and 1.
        Assert.Equal(new long[] { 1, 2 }, service.GetEntries().Select(e => e.Issue));
        Assert.Equal(2, service.Latest.Issue);
    }
}
