using System.ComponentModel;
using ApiStrings = AppRuntime.ApiStrings;

namespace Extras;

/// <summary>
/// Eagerly created singleton. Behaviour comes from MultiSourceFetcher; this class only passes the name
/// from aHk().
/// </summary>
[Description("JSSCPK10,SGWIN2")]
internal class SecondaryFetcher : Sources.MultiSourceFetcher
{
    private static readonly SecondaryFetcher instance = new(ApiStrings.aHk());

    [Description("gc")]
    public static object GetInstance()
    {
        return Instance;
    }

    public static SecondaryFetcher Instance
    {
        get { return instance; }
    }

    private SecondaryFetcher(string source) : base(source)
    {
    }
}
