// Stand-in for the host's shared library (Brimerix.UiCommon): the host's logger, which can't be
// had here. Each call writes one line through System.Diagnostics.Trace.
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace Brimerix.UiCommon
{
    /// <summary>
    /// The levels of UnisonPluginSDK's IPluginLogger.Level; the capitalised names and elErr are
    /// aliases, the way PluginResult.OK aliases Success.
    /// </summary>
    public enum level_enum
    {
        trace = 0,
        debug = 1,
        info = 2,
        warn = 3,
        err = 4,
        Info = info,
        Warning = warn,
        Error = err,
        elErr = err
    }

    public static class Logger
    {
        public static void Log(level_enum level, string text, [CallerMemberName] string mtd = "", [CallerFilePath] string file = "")
        {
            Trace.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {Path.GetFileNameWithoutExtension(file)}.{mtd}: {text}");
        }

        public static void Log(string text, [CallerMemberName] string mtd = "", [CallerFilePath] string file = "")
        {
            Log(level_enum.info, text, mtd, file);
        }

        public static void LogFunction([CallerMemberName] string mtd = "", [CallerFilePath] string file = "")
        {
            Log(level_enum.trace, "", mtd, file);
        }
    }
}
