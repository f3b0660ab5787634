using System;

namespace Utilities;

internal static class UnixTimeConverter
{
    private static readonly DateTime Epoch = new(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>Milliseconds since 1970-01-01 UTC of the time, or of the clock's time when null.</summary>
    public static long ToUnixMilliseconds(DateTime? time)
    {
        return (long)((time ?? Clock.Now()).ToUniversalTime() - Epoch).TotalMilliseconds;
    }
}
