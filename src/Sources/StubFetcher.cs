/*
 * Lazily created singleton that sets a schedule, 960 draws per day, Source and the lottery. It
 * registers no job, and its LoadDay and Poll are empty, so nothing is downloaded or stored.
 */
using System;
using System.ComponentModel;
using Services;
using ApiStrings = AppRuntime.ApiStrings;

namespace Sources;

[Description("JSSCPK10,WS")]
internal class StubFetcher : BackgroundServiceBase
{
    private static StubFetcher instance;

    [Description("gc")]
    public static object GetInstance()
    {
        return Instance;
    }

    public static StubFetcher Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StubFetcher();
            }

            return instance;
        }
    }

    private StubFetcher()
    {
        DayStart = new TimeSpan(8, 0, 30);
        FirstDraw = new TimeSpan(8, 1, 45);
        LastDraw = new TimeSpan(4, 0, 30);
        Source = ApiStrings.agY();
        SetLottery(ApiStrings.FE());
        DrawsPerDay = 960;
    }

    protected override void LoadDay(DateTime date)
    {
    }

    protected override void Poll()
    {
    }
}
