// Part of the stand-in for the draw sites (see Server.cs): the draw schedules it publishes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DrawServer;

/// <summary>One draw: its issue, its time and its numbers.</summary>
public class Draw
{
    public long Issue;
    public DateTime Time;
    public int[] Numbers;
}

/// <summary>
/// A lottery's schedule: the draws of a draw day start at First and come every Interval seconds,
/// Count of them, numbered yyyyMMdd and a running number of Digits digits; the numbers are Picks
/// distinct numbers of 1 to Pool, from a Random seeded by the issue.
/// </summary>
public class Lottery
{
    public static readonly Lottery JSSCPK10 = new(new TimeSpan(0, 0, 30), 75, 1152, 4, 10, 10);
    public static readonly Lottery YGKLC = new(new TimeSpan(0, 3, 15), 180, 480, 3, 20, 8);
    public static readonly Lottery YGFT = new(new TimeSpan(0, 8, 15), 300, 288, 3, 10, 10);

    private readonly TimeSpan first;
    private readonly int interval, count, digits, pool, picks;

    private Lottery(TimeSpan first, int interval, int count, int digits, int pool, int picks)
    {
        this.first = first;
        this.interval = interval;
        this.count = count;
        this.digits = digits;
        this.pool = pool;
        this.picks = picks;
    }

    /// <summary>The draws of the draw day whose time has come by now, newest first.</summary>
    public List<Draw> Published(DateTime day, DateTime now)
    {
        var draws = new List<Draw>();
        for (var i = count; i >= 1; i--)
        {
            var time = day.Date + first + TimeSpan.FromSeconds((i - 1) * (double)interval);
            if (time <= now)
            {
                var issue = long.Parse(day.ToString("yyyyMMdd") + i.ToString().PadLeft(digits, '0'));
                draws.Add(new Draw { Issue = issue, Time = time, Numbers = Numbers(issue) });
            }
        }
        return draws;
    }

    /// <summary>The newest draw whose time has come, of today's draw day or yesterday's; null when none.</summary>
    public Draw Latest(DateTime now)
    {
        return Published(now.Date, now).FirstOrDefault() ?? Published(now.Date.AddDays(-1), now).FirstOrDefault();
    }

    private int[] Numbers(long issue)
    {
        var random = new Random((int)(issue % int.MaxValue));
        var numbers = Enumerable.Range(1, pool).ToArray();
        for (var i = numbers.Length - 1; i > 0; i--)
        {
            var j = random.Next(i + 1);
            (numbers[i], numbers[j]) = (numbers[j], numbers[i]);
        }
        return numbers.Take(picks).ToArray();
    }
}
