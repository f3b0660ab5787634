using System;
using System.Collections.Generic;
using System.Linq;

namespace ApiModels;

/// <summary>A page of draws from the YG source; Ng 0 is a good reply.</summary>
internal class PageResponse
{
    public int Ng;
    public PageData Nh;
}

internal class PageData
{
    /// <summary>The draws of this page.</summary>
    public List<PageItem> Ni;

    /// <summary>The total count of draws on all pages.</summary>
    public int NI;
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
