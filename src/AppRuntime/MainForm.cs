/*
 * Builds the main window from the program's own assembly. It creates one instance of each concrete
 * type that carries a [Description], starts the draw services on their background threads, and
 * lists every part's key in a sorted drop-down. A one-second UI timer then rebuilds the list for
 * whichever key is selected. Closing the form stops the timer and cancels each service.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.KeyResolution;
using Services;
using Gateways;
using GwinProviders;

namespace AppRuntime;

/// <summary>
/// Registers every part of the program by its [Description] key: starts each draw service, got
/// through its [Description("gc")] method, and creates each gateway. Once a second it shows the
/// part chosen in the drop-down.
/// </summary>
internal class MainForm : Form
{
    private readonly Dictionary<string, object> parts = new();
    private readonly ComboBox keys = new() { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, Sorted = true };
    private readonly GwinProviders.StatusBarPanel numbers = new() { Dock = DockStyle.Top };
    private readonly ImageIndicatorPanel indicators = new() { Dock = DockStyle.Top };
    private readonly ListBox list = new() { Dock = DockStyle.Fill, IntegralHeight = false };
    private readonly Timer timer = new() { Interval = 1000 };

    public MainForm()
    {
        foreach (var type in typeof(MainForm).Assembly.GetTypes()
                     .Where(t => !t.IsAbstract && t.GetCustomAttribute<DescriptionAttribute>() != null))
        {
            // A gateway is created through its parameterless constructor. Any other described type
            // must have exactly one public static method described "gc", which is invoked with no
            // arguments to produce the part. Single throws when there are none or several, and the
            // constructor fails with it.
            var part = typeof(GatewayHandler).IsAssignableFrom(type)
                ? Activator.CreateInstance(type)
                : type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                    .Single(m => m.GetCustomAttribute<DescriptionAttribute>()?.Description == "gc").Invoke(null, null);
            (part as BackgroundServiceBase)?.Start();
            // A repeated key replaces the earlier part in the dictionary but still adds a second
            // entry to the drop-down.
            parts[KeyResolver.GetKey(part)] = part;
            keys.Items.Add(KeyResolver.GetKey(part));
        }
        // With Sorted set, index 0 is the alphabetically first key. When no described type was
        // found, the list is empty and this throws ArgumentOutOfRangeException.
        keys.SelectedIndex = 0;

        // Docking is applied from the last-added control to the first: keys takes the top edge
        // first, then numbers, then indicators, and list fills what remains.
        Controls.Add(list);
        Controls.Add(indicators);
        Controls.Add(numbers);
        Controls.Add(keys);
        Size = new System.Drawing.Size(600, 600);
        // This timer raises Tick on the UI thread, so ShowChosen can touch the controls directly.
        // Service data reaches it through GetEntries, which copies the entries under the service's
        // lock.
        timer.Tick += (sender, e) => ShowChosen();
        timer.Start();
    }

    private void ShowChosen()
    {
        var lines = new List<string>();
        switch (parts[(string)keys.SelectedItem])
        {
            case BackgroundServiceBase service:
                // Latest is written by the service's thread and stays null until the first draw is
                // stored; until then the panels keep whatever they showed before.
                if (service.Latest != null)
                {
                    numbers.UpdateCaptions(service.Latest);
                    indicators.UpdateImages(service.Latest);
                }
                // Entries are stored in ascending issue order, so reversing shows the newest
                // first. Zero numbers are dropped, so an eight-number draw shows eight values.
                lines.AddRange(service.GetEntries().AsEnumerable().Reverse().Select(d =>
                    $"{d.Issue}  {d.Time:yyyy-MM-dd HH:mm:ss}  " + string.Join(",",
                        new[] { d.Number1, d.Number2, d.Number3, d.Number4, d.Number5, d.Number6, d.Number7, d.Number8, d.Number9, d.Number10 }.Where(n => n != 0))));
                break;
            case GatewayHandler gateway:
                // A gateway without a loaded Config, or without a settings list, shows an empty
                // list.
                lines.AddRange((gateway.Config?.Data?.ListSettings ?? new()).Select(p =>
                    $"{p.Code}  {p.ProjectName}  {p.ReturnA}/{p.ReturnB}/{p.ReturnC}/{p.ReturnD}  {p.ItemLimit}  {p.ProjectLimit}  {p.LotteryType}"));
                break;
        }
        list.BeginUpdate();
        list.Items.Clear();
        list.Items.AddRange(lines.ToArray());
        list.EndUpdate();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        timer.Stop();
        // This only cancels each service's token and does not wait for its thread; the loop wakes
        // from its wait and exits when it next checks the token.
        foreach (var service in parts.Values.OfType<BackgroundServiceBase>())
        {
            service.Stop();
        }
        base.OnFormClosed(e);
    }
}
