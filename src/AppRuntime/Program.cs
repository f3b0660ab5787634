using System;
using System.Windows.Forms;
using Common.Logging;
using Common.Logging.Simple;

namespace AppRuntime;

internal static class Program
{
    /// <summary>Sends the log to the console at debug level and runs the main window.</summary>
    [STAThread]
    private static void Main()
    {
        LogManager.Adapter = new ConsoleOutLoggerFactoryAdapter(LogLevel.Debug, true, true, true, "yyyy-MM-dd HH:mm:ss");
        Application.Run(new MainForm());
    }
}
