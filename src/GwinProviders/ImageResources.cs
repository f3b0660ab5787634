using System.Collections.Generic;
using System.Drawing;

namespace GwinProviders;

/// <summary>
/// The program's pictures. They are hidden resources that this checkout does not hold: each name
/// gives a blank 36x36 placeholder, the same object on every call.
/// </summary>
internal static class ImageResources
{
    private static readonly Dictionary<string, Image> Images = new();

    private static Image Get(string name)
    {
        lock (Images)
        {
            if (!Images.TryGetValue(name, out var image))
            {
                Images[name] = image = new Bitmap(36, 36);
            }
            return image;
        }
    }

    public static Image n() => Get(nameof(n));
    public static Image x() => Get(nameof(x));
    public static Image Y() => Get(nameof(Y));
    public static Image y() => Get(nameof(y));
    public static Image Z() => Get(nameof(Z));
    public static Image z() => Get(nameof(z));
    public static Image aA() => Get(nameof(aA));
    public static Image Bm() => Get(nameof(Bm));
}
