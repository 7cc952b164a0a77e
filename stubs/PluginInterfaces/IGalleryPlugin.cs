// Stand-in for the host's gallery plug-in contract (PluginInterfaces): only what MagicMove's
// GalleryProxy and ImageService use. The host hands an IGalleryPlugin to MainView.
using System;
using System.Collections.Generic;

namespace PluginInterfaces
{
    /// <summary>
    /// The tabs of the host app that the plug-in can open.
    /// </summary>
    public enum UnisonTabs
    {
        PHOTOS,
        utGallery,
        utSettings,
        Mobile_Media,
        Mobile_Media_Status
    }

    public enum PeerConnectionStatus
    {
        NotConnected,
        pcsConnected,
        Connected = pcsConnected,
        PendingPermissions
    }

    public class ConnectionStatus
    {
        public PeerConnectionStatus PeerStatus { get; set; }
        public bool IsBluetoothConnected { get; set; }
        public bool IsInternetConnected { get; set; }
        public bool IsIos { get; set; }
    }

    /// <summary>
    /// Progress of the files sent to the phone.
    /// </summary>
    public class TransferStatus
    {
        public int TotalFiles { get; set; }
        public int FinishedFiles { get; set; }
        public int FailedFiles { get; set; }
    }

    public interface IGalleryPlugin
    {
        event Action<ConnectionStatus> ConnectionStatusChanged;
        event Action<TransferStatus> TransferStatusChanged;
        event Action<bool> DarkModeChanged;

        ConnectionStatus GetConnectionStatus();
        void OpenTab(UnisonTabs tab);
        void UploadFiles(List<string> files);
        void CancelUpload();
        void RefreshWebRTC();
        void NotifyUIOpened();

        bool IsPaired { get; }

        /// <summary>
        /// The folder of photos received from the phone.
        /// </summary>
        string ReceivedPhotosFolder { get; }
    }
}
