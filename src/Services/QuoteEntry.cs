using System;
using App.KeyResolution;

namespace Services;

/// <summary>One stored draw.</summary>
internal class QuoteEntry : StatusMessage
{
    /// <summary>The draw time.</summary>
    public DateTime cRc;

    /// <summary>The issue.</summary>
    public long cRD;

    /// <summary>The numbers in the order drawn; a lottery of eight numbers leaves cRh and cRI 0.</summary>
    public int cRd, cRE, cRe, cRF, cRf, cRG, cRg, cRH, cRh, cRI;

    /// <summary>The lottery, the source and the whole key of the service that stored it.</summary>
    public string cRO, cRo, cRR;

    public QuoteEntry(object sender) : base(sender)
    {
    }
}
