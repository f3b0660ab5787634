using System;
using System.Collections.Generic;
using System.Linq;

namespace GwinProviders;

/// <summary>The SGWIN sources' latest draw.</summary>
internal class StatusResponse
{
    public StatusLatest Lu;
}

internal class StatusLatest
{
    public StatusEntry Lv;
}

/// <summary>The SGWIN sources' draws of a day.</summary>
internal class StatusList
{
    public StatusPage LQ;
}

internal class StatusPage
{
    public List<StatusEntry> LR;
}

internal class StatusEntry
{
    /// <summary>When the draw was published.</summary>
    public DateTime Ls;

    /// <summary>The issue.</summary>
    public long LS;

    public string Numbers;

    public int[] GetNumbers()
    {
        return Numbers.Split(',').Select(int.Parse).ToArray();
    }
}
