using System;
using System.ComponentModel;
using Services;
using ApiStrings = AppRuntime.ApiStrings;

namespace Sources;

/// <summary>
/// Schedule, DrawsPerDay and name are set, but no job is registered and both overrides are empty. Nothing is
/// downloaded or stored.
/// </summary>
[Description("JSSCPK10,SGWIN3")]
internal class IdleFetcher : BackgroundServiceBase
{
    private static readonly IdleFetcher instance = new();

    [Description("gc")]
    public static object GetInstance()
    {
        return Instance;
    }

    public static IdleFetcher Instance
    {
        get { return instance; }
    }

    private IdleFetcher()
    {
        DayStart = new TimeSpan(6, 59, 15);
        FirstDraw = new TimeSpan(7, 0, 30);
        LastDraw = new TimeSpan(5, 59, 15);
        DrawsPerDay = 1104;
        Source = ApiStrings.aHK();
        SetLottery(ApiStrings.FE());
    }

    protected override void LoadDay(DateTime date)
    {
    }

    protected override void Poll()
    {
    }
}
