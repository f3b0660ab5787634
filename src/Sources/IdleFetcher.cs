using System;
using System.ComponentModel;
using Services;
using ApiStrings = AppRuntime.ApiStrings;

namespace Sources;

/// <summary>
/// Schedule, Lg and name are set, but no job is registered and both overrides are empty. Nothing is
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
        Le = new TimeSpan(6, 59, 15);
        LF = new TimeSpan(7, 0, 30);
        Lf = new TimeSpan(5, 59, 15);
        Lg = 1104;
        Lh = ApiStrings.aHK();
        A(ApiStrings.FE());
    }

    protected override void A(DateTime l)
    {
    }

    protected override void A()
    {
    }
}
