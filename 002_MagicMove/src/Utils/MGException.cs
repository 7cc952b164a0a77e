using Microsoft.Win32;
using Brimerix.UiCommon;
using MagicMove.Services;
using System;


namespace MagicMove.Utils
{
    public static class MGException
    {
        /// <summary>
        /// Empty body, so exceptions passed here are discarded without logging.
        /// </summary>
        public static void Handle(Exception ex, string vm, string method)
        {
        }
    }
}
