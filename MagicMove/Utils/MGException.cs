using Microsoft.Win32;
using Brimerix.UiCommon;
using MagicMove.Services;
using System;


namespace MagicMove.Utils
{
    public static class MGException
    {
        /// <summary>
        /// Logs the exception with the view model and method it came from.
        /// </summary>
        public static void Handle(Exception ex, string vm, string method)
        {
            Logger.Log(level_enum.err, $"{vm}.{method}: {ex}");
        }
    }
}
