using System;

namespace Utilities;

/// <summary>
/// The program's one source of the time of day: every schedule, "not yet due" check and request
/// stamp reads it.
/// </summary>
internal static class Clock
{
    /// <summary>The local time; the tests set it to run the draw schedules at a fixed hour.</summary>
    internal static Func<DateTime> TimeSource = () => DateTime.Now;

    public static DateTime Now()
    {
        return TimeSource();
    }
}
