using System;
using System.ComponentModel;
using Services;
using ApiStrings = AppRuntime.ApiStrings;

namespace Sources;

/// <summary>
/// Created on first access. The schedule is set and no job is registered. Both overrides are empty,
/// so no draw is ever fetched.
/// </summary>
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
        // Each time is 25 to 30 s later than PageRecordFetcher's.
        Le = new TimeSpan(8, 0, 30);
        LF = new TimeSpan(8, 1, 45);
        Lf = new TimeSpan(4, 0, 30);
        Lh = ApiStrings.agY();
        A(ApiStrings.FE());
        Lg = 960;
    }

    protected override void A(DateTime l)
    {
    }

    protected override void A()
    {
    }
}
