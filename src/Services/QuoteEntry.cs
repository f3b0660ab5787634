using System;
using App.KeyResolution;

namespace Services;

/// <summary>One stored draw.</summary>
internal class QuoteEntry : StatusMessage
{
    /// <summary>The draw time.</summary>
    public DateTime Time;

    /// <summary>The issue.</summary>
    public long Issue;

    /// <summary>The numbers in the order drawn; a lottery of eight numbers leaves Number9 and Number10 0.</summary>
    public int Number1, Number2, Number3, Number4, Number5, Number6, Number7, Number8, Number9, Number10;

    /// <summary>The lottery, the source and the whole key of the service that stored it.</summary>
    public string Lottery, Source, Key;

    public QuoteEntry(object sender) : base(sender)
    {
    }
}
