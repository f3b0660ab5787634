/*
 * Loads a JSON object of string values from ApiStrings.json in the application's base directory
 * into a dictionary, once, on the class's first use, and hands the values out by name. Get is the
 * single lookup. Each accessor passes its own identifier through nameof, so the key it reads is
 * exactly the method's name, case included, and renaming an accessor changes which entry it
 * returns. Other code, such as BackgroundServiceBase.GetBaseAddress, calls Get directly with a
 * name chosen at run time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace AppRuntime;

/// <summary>
/// The program's own strings and settings: each method returns the value stored under its own name
/// in ApiStrings.json beside the program, read once.
/// </summary>
internal static class ApiStrings
{
    /// <summary>
    /// A missing file or text that is not a JSON object of strings makes this initializer throw.
    /// The error surfaces as a TypeInitializationException on first use, and every later call into
    /// the class throws again, because the class is never initialized. The dictionary's default
    /// comparer is ordinal and case-sensitive, so names that differ only in case are separate
    /// entries.
    /// </summary>
    private static readonly Dictionary<string, string> Values =
        JsonConvert.DeserializeObject<Dictionary<string, string>>(
            File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ApiStrings.json")));

    /// <summary>The value stored under the name.</summary>
    internal static string Get(string name)
    {
        // A name that is absent throws KeyNotFoundException, and a null name throws
        // ArgumentNullException; there is no fallback value. A key stored with a JSON null gives
        // null here.
        return Values[name];
    }

    /// <summary>
    /// Every accessor below has the same form: nameof yields the method's own identifier at compile
    /// time. For example, BeU() reads the key "BeU" and Beu() reads "Beu", two distinct entries
    /// under the case-sensitive comparer. Adding a setting means adding an accessor whose name
    /// matches the key in the file.
    /// </summary>
    public static string AccessKey() => Get(nameof(AccessKey));
    public static string BQY() => Get(nameof(BQY));
    public static string BSM() => Get(nameof(BSM));
    public static string BdS() => Get(nameof(BdS));
    public static string BeU() => Get(nameof(BeU));
    public static string Beu() => Get(nameof(Beu));
    public static string Bft() => Get(nameof(Bft));
    public static string BqC() => Get(nameof(BqC));
    public static string BrS() => Get(nameof(BrS));
    public static string BrU() => Get(nameof(BrU));
    public static string BrY() => Get(nameof(BrY));
    public static string BrZ() => Get(nameof(BrZ));
    public static string Brt() => Get(nameof(Brt));
    public static string Bru() => Get(nameof(Bru));
    public static string Brx() => Get(nameof(Brx));
    public static string Bry() => Get(nameof(Bry));
    public static string Brz() => Get(nameof(Brz));
    public static string BsC() => Get(nameof(BsC));
    public static string BsD() => Get(nameof(BsD));
    public static string Bsb() => Get(nameof(Bsb));
    public static string Bsc() => Get(nameof(Bsc));
    public static string Bsd() => Get(nameof(Bsd));
    public static string BtR() => Get(nameof(BtR));
    public static string BtS() => Get(nameof(BtS));
    public static string BtT() => Get(nameof(BtT));
    public static string Btq() => Get(nameof(Btq));
    public static string Btr() => Get(nameof(Btr));
    public static string Bts() => Get(nameof(Bts));
    public static string Bx() => Get(nameof(Bx));
    public static string EV() => Get(nameof(EV));
    public static string Ev() => Get(nameof(Ev));
    public static string FE() => Get(nameof(FE));
    public static string FZ() => Get(nameof(FZ));
    public static string Fj() => Get(nameof(Fj));
    public static string Fn() => Get(nameof(Fn));
    public static string Fy() => Get(nameof(Fy));
    public static string GwinSettings() => Get(nameof(GwinSettings));
    public static string HP() => Get(nameof(HP));
    public static string SecretKey() => Get(nameof(SecretKey));
    public static string aHK() => Get(nameof(aHK));
    public static string aHb() => Get(nameof(aHb));
    public static string aHk() => Get(nameof(aHk));
    public static string agY() => Get(nameof(agY));
    public static string agx() => Get(nameof(agx));
    public static string bFv() => Get(nameof(bFv));
    public static string bMX() => Get(nameof(bMX));
    public static string bMZ() => Get(nameof(bMZ));
    public static string bMw() => Get(nameof(bMw));
    public static string bMx() => Get(nameof(bMx));
    public static string blT() => Get(nameof(blT));
    public static string blU() => Get(nameof(blU));
    public static string blV() => Get(nameof(blV));
    public static string blW() => Get(nameof(blW));
    public static string blX() => Get(nameof(blX));
    public static string blY() => Get(nameof(blY));
    public static string blt() => Get(nameof(blt));
    public static string blu() => Get(nameof(blu));
    public static string blw() => Get(nameof(blw));
    public static string bly() => Get(nameof(bly));
    public static string bmD() => Get(nameof(bmD));
    public static string bmK() => Get(nameof(bmK));
    public static string bmN() => Get(nameof(bmN));
    public static string bmd() => Get(nameof(bmd));
    public static string bml() => Get(nameof(bml));
    public static string bmn() => Get(nameof(bmn));
    public static string eE() => Get(nameof(eE));
    public static string eF() => Get(nameof(eF));
    public static string eG() => Get(nameof(eG));
    public static string ed() => Get(nameof(ed));
    public static string ee() => Get(nameof(ee));
    public static string ef() => Get(nameof(ef));
    public static string nJ() => Get(nameof(nJ));
    public static string nL() => Get(nameof(nL));
    public static string nl() => Get(nameof(nl));
    public static string nx() => Get(nameof(nx));
}
