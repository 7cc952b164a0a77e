// Stand-in for the host's shared library (Brimerix.Threading): queues work on the WPF
// application's dispatcher, the UI thread.
using System;
using System.Windows;
using Brimerix.UiCommon;

namespace Brimerix.Threading
{
    public static class MainThreadDispatcher
    {
        /// <summary>
        /// Queues the action on the UI thread and returns at once. With logExceptions, what the
        /// action throws is logged there instead of reaching the dispatcher.
        /// </summary>
        public static void InvokeAsync(Action action, bool logExceptions)
        {
            Application.Current.Dispatcher.InvokeAsync(() =>
            {
                if (!logExceptions)
                {
                    action();
                    return;
                }
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Logger.Log(level_enum.err, e.ToString());
                }
            });
        }
    }
}
