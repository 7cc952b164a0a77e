/*
 * Static helpers. They swap the light or dark color dictionary into registered merged-dictionary
 * collections, measure the current monitor's work area in WPF units and locate the executable's
 * folder.
 */
using MagicMove.Utils.Enums;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace MagicMove.Utils
{
    public class Globals
    {
        public static void SwitchTheme(bool darkMode)
        {
            string res = darkMode ? "ColorDarkResource" : "ColorResource";
            var pathColorResource = new Uri("/MagicMove;component/Resources/" + res +  ".xaml", UriKind.Relative);
            var dict = new ResourceDictionary();
            dict.Source = pathColorResource;
            // SwitchTheme does nothing until collections are added to MergedDictionaries. Each
            // call appends a new dictionary and removes none, and in WPF the last merged
            // dictionary wins key lookups.
            foreach (Collection<ResourceDictionary> coll in Globals.MergedDictionaries)
            {
                coll.Add(dict);
            }
        }

        public static List<Collection<ResourceDictionary>> MergedDictionaries { get; set; } = new List<Collection<ResourceDictionary>>();
        public static System.Windows.Rect GetCurrentScreenWorkArea(Window win)
        {
            System.Windows.Rect mmRect =  new System.Windows.Rect();
            WindowInteropHelper winInterop = new WindowInteropHelper(win);
            var screen = System.Windows.Forms.Screen.FromHandle(winInterop.Handle);
            DpiScale dpi = VisualTreeHelper.GetDpi(win);
            // Pixels are divided by the DPI scale, so a 2160-pixel height at scale 1.5 gives 1440;
            // X and Y stay 0.
            mmRect.Width = screen.WorkingArea.Width / dpi.DpiScaleX;
            mmRect.Height = screen.WorkingArea.Height / dpi.DpiScaleY;
            return mmRect;
        }
        public static string RootPath { get { return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location); } }
    }
}
