// Stands in for the host's gallery plug-in: the phone is played by two folders on this PC, the
// photos received from it and the files sent to it. A phone counts as paired while the first
// folder exists, and the connection status is raised again when it appears or goes.
using Brimerix.UiCommon;
using Microsoft.Win32;
using PluginInterfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Host
{
    class GalleryPlugin : IGalleryPlugin
    {
        private const string ThemeKey = @"Software\Microsoft\Windows\CurrentVersion\Themes\Personalize";

        private readonly string _phonePhotos;
        private readonly string _sentToPhone;
        private CancellationTokenSource _upload = new CancellationTokenSource();
        private bool? _darkMode;

        public event Action<ConnectionStatus> ConnectionStatusChanged;
        public event Action<TransferStatus> TransferStatusChanged;
        public event Action<bool> DarkModeChanged;

        public GalleryPlugin(string phonePhotos, string sentToPhone)
        {
            _phonePhotos = phonePhotos;
            _sentToPhone = sentToPhone;
            SystemEvents.UserPreferenceChanged += (sender, e) => Application.Current.Dispatcher.InvokeAsync(RaiseDarkMode);
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
                Application.Current.Dispatcher.InvokeAsync(() => ConnectionStatusChanged?.Invoke(GetConnectionStatus()));
            // The phone is paired or unpaired when its photos folder appears or goes: checked once
            // a second.
            bool paired = IsPaired;
            new DispatcherTimer(TimeSpan.FromSeconds(1), DispatcherPriority.Background, (sender, e) =>
            {
                if (IsPaired != paired)
                {
                    paired = !paired;
                    ConnectionStatusChanged?.Invoke(GetConnectionStatus());
                }
            }, Application.Current.Dispatcher);
        }

        public bool IsPaired => Directory.Exists(_phonePhotos);

        public string ReceivedPhotosFolder => _phonePhotos;

        public ConnectionStatus GetConnectionStatus()
        {
            return new ConnectionStatus
            {
                PeerStatus = IsPaired ? PeerConnectionStatus.Connected : PeerConnectionStatus.NotConnected,
                IsInternetConnected = NetworkInterface.GetIsNetworkAvailable(),
                IsBluetoothConnected = true,
                IsIos = false
            };
        }

        /// <summary>
        /// Copies the files to the phone's folder one by one, raising the transfer status after
        /// each; a file that is missing or can't be read counts as failed.
        /// </summary>
        public void UploadFiles(List<string> files)
        {
            CancellationToken upload = _upload.Token;
            Task.Run(() =>
            {
                var status = new TransferStatus { TotalFiles = files.Count };
                Directory.CreateDirectory(_sentToPhone);
                foreach (string file in files)
                {
                    if (upload.IsCancellationRequested)
                    {
                        return;
                    }
                    try
                    {
                        File.Copy(file, Path.Combine(_sentToPhone, Path.GetFileName(file)), true);
                        status.FinishedFiles++;
                    }
                    catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                    {
                        Logger.Log(level_enum.warn, $"Failed to send '{file}': {e.Message}");
                        status.FailedFiles++;
                    }
                    Application.Current.Dispatcher.Invoke(() => TransferStatusChanged?.Invoke(status));
                }
            });
        }

        /// <summary>
        /// Stops the copies not yet made.
        /// </summary>
        public void CancelUpload()
        {
            Interlocked.Exchange(ref _upload, new CancellationTokenSource()).Cancel();
        }

        public void OpenTab(UnisonTabs tab)
        {
            Logger.Log($"The host would open its {tab} tab");
        }

        public void RefreshWebRTC()
        {
            Logger.Log(level_enum.trace, "The host would refresh its link to the phone");
        }

        /// <summary>
        /// The window binds its view models after this, so the theme is raised once it is idle.
        /// </summary>
        public void NotifyUIOpened()
        {
            _darkMode = null;
            Dispatcher.CurrentDispatcher.InvokeAsync(RaiseDarkMode, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Raises the Windows apps theme when it is new: AppsUseLightTheme 0 is dark mode.
        /// </summary>
        private void RaiseDarkMode()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ThemeKey))
            {
                bool darkMode = key?.GetValue("AppsUseLightTheme") is int light && light == 0;
                if (darkMode != _darkMode)
                {
                    _darkMode = darkMode;
                    DarkModeChanged?.Invoke(darkMode);
                }
            }
        }
    }
}
