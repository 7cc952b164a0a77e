/*
 * Puts the host's gallery plug-in behind one static instance. Create stores the plug-in and
 * subscribes once to its three events, re-raising each through the proxy's own event. Queries and
 * commands pass straight through to the plug-in. Instance is null until Create runs. A later
 * Create replaces it without unsubscribing the earlier proxy, and handlers on the old instance
 * don't carry over to the new one.
 */
using Brimerix.UiCommon;
using PluginInterfaces;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace MagicMove.Services
{
    /// <summary>
    /// The plug-in's one door to the host's gallery plug-in: passes calls on to it and re-raises
    /// its events. Create must run before Instance is used.
    /// </summary>
    class GalleryProxy
    {
        private readonly IGalleryPlugin _plugin;

        public static GalleryProxy Instance { get; private set; }

        public event Action<ConnectionStatus> OnConnection;
        public event Action<TransferStatus> OnTransferStatus;
        public event Action<bool> OnDarkModeChange;

        private GalleryProxy(IGalleryPlugin plugin)
        {
            _plugin = plugin;
            // The lambda reads the proxy's event when the plug-in raises, not at construction.
            // Handlers added later therefore still receive statuses, and a status raised with no
            // handler is dropped.
            _plugin.ConnectionStatusChanged += status => OnConnection?.Invoke(status);
            _plugin.TransferStatusChanged += status => OnTransferStatus?.Invoke(status);
            _plugin.DarkModeChanged += darkMode => OnDarkModeChange?.Invoke(darkMode);
        }

        public static void Create(IGalleryPlugin plugin)
        {
            Instance = new GalleryProxy(plugin);
        }

        public bool IsPaired => _plugin.IsPaired;

        public string ReceivedPhotosFolder => _plugin.ReceivedPhotosFolder;

        /// <summary>
        /// Raises OnConnection with the plug-in's current status.
        /// </summary>
        public void GetConnectionStatus()
        {
            // The status is delivered through OnConnection rather than returned, so a caller with
            // no handler subscribed gets nothing.
            OnConnection?.Invoke(_plugin.GetConnectionStatus());
        }

        public void OpenUnison(UnisonTabs tab)
        {
            _plugin.OpenTab(tab);
        }

        public void UploadFiles(List<string> files)
        {
            _plugin.UploadFiles(files);
        }

        public void CancelUpload()
        {
            _plugin.CancelUpload();
        }

        public void RefreshWebRTC()
        {
            _plugin.RefreshWebRTC();
        }

        public void NotifyUIOpened()
        {
            _plugin.NotifyUIOpened();
        }

        /// <summary>
        /// The caller attributes are filled in at the call to this method. The log line names the
        /// proxy's caller and its file, not GalleryProxy.
        /// </summary>
        public void Log(level_enum level, string text, [CallerMemberName] string mtd = "", [CallerFilePath] string file = "")
        {
            Logger.Log(level, text, mtd, file);
        }
    }
}
