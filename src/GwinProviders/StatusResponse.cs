using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace GwinProviders;

/// <summary>The SGWIN sources' latest draw.</summary>
internal class StatusResponse
{
    [JsonProperty("Lu")]
    public StatusLatest Latest;
}

internal class StatusLatest
{
    [JsonProperty("Lv")]
    public StatusEntry Entry;
}

/// <summary>The SGWIN sources' draws of a day.</summary>
internal class StatusList
{
    [JsonProperty("LQ")]
    public StatusPage Page;
}

internal class StatusPage
{
    [JsonProperty("LR")]
    public List<StatusEntry> Entries;
}

internal class StatusEntry
{
    /// <summary>When the draw was published.</summary>
    [JsonProperty("Ls")]
    public DateTime Published;

    /// <summary>The issue.</summary>
    [JsonProperty("LS")]
    public long Issue;

    public string Numbers;

    public int[] GetNumbers()
    {
        return Numbers.Split(',').Select(int.Parse).ToArray();
    }
}
