using System.ComponentModel;
using System.Reflection;

namespace App.KeyResolution;

/// <summary>
/// Reads the registration key of an object's class, the text of its [Description]
/// ("LOTTERY,SOURCE").
/// </summary>
internal static class KeyResolver
{
    /// <summary>The lottery: the part before the comma.</summary>
    public static string GetLottery(object part)
    {
        return GetKey(part).Split(',')[0];
    }

    /// <summary>The source: the part after the comma.</summary>
    public static string GetSource(object part)
    {
        var key = GetKey(part);
        return key.Substring(key.IndexOf(',') + 1);
    }

    /// <summary>The whole key.</summary>
    public static string GetKey(object part)
    {
        return part.GetType().GetCustomAttribute<DescriptionAttribute>().Description;
    }
}
