/*
 * Reads the current user's menu drop alignment from the registry and returns true for right
 * alignment.
 */
using System;
using Microsoft.Win32;

namespace MagicMove.Utils
{
    class PopupAlignment
    {
        public static bool Get()
        {
            try
            {
                const string regPath = @"Software\Microsoft\Windows NT\CurrentVersion\Windows";
                const bool LeftAlign = false;
                const bool RightAlign = true;
                using (var key = Registry.CurrentUser.OpenSubKey(regPath))
                {
                    var value = key?.GetValue("MenuDropAlignment") as string;

                    // A value of 0 gives false and any other non-blank string gives true. A
                    // missing key, a missing or non-string value, or any exception also gives
                    // false.
                    return (!string.IsNullOrWhiteSpace(value))
                        && (value.Equals("0") ? LeftAlign : RightAlign);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
