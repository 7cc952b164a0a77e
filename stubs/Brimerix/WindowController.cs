// Stand-in for the host's shared library (Brimerix.Os): finds a top-level window by its class
// and title and minimizes it through user32.
using System;
using System.Runtime.InteropServices;
using Brimerix.UiCommon;

namespace Brimerix.Os
{
    public class WindowController
    {
        /// <summary>
        /// The window class of the host's main window.
        /// </summary>
        public const string MAIN_WINDOW_CLASSNAME = "BrimerixMainWindow";

        private const int SW_MINIMIZE = 6;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        public void MinimizeWindow(string className, string title)
        {
            IntPtr window = FindWindow(className, title);
            if (window == IntPtr.Zero)
            {
                Logger.Log(level_enum.warn, $"No window '{title}' of class '{className}' to minimize");
                return;
            }
            ShowWindow(window, SW_MINIMIZE);
        }
    }
}
