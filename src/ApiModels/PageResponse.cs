using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace ApiModels;

/// <summary>A page of draws from the YG source; Code 0 is a good reply.</summary>
internal class PageResponse
{
    [JsonProperty("Ng")]
    public int Code;

    [JsonProperty("Nh")]
    public PageData Data;
}

internal class PageData
{
    /// <summary>The draws of this page.</summary>
    [JsonProperty("Ni")]
    public List<PageItem> Items;

    /// <summary>The total count of draws on all pages.</summary>
    [JsonProperty("NI")]
    public int Total;
}

internal class PageItem
{
    public string Issue;
    public string Time;
    public string Day;
    public string Numbers;

    public long GetIssue()
    {
        return Convert.ToInt64(Issue);
    }

    public DateTime GetTime()
    {
        return Convert.ToDateTime(Time);
    }

    public string GetDay()
    {
        return Day;
    }

    public List<int> GetNumbers()
    {
        return Numbers.Split(',').Select(int.Parse).ToList();
    }
}
