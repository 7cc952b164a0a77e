/*
 * Tests three view models against a hand-written IGalleryPlugin whose Raise overloads fire its
 * events on demand. The plug-in is installed through GalleryProxy.Create before each view model is
 * built. Expected texts are read from Resource rather than written out, so the assertions hold in
 * any UI culture.
 */
using System;
using System.Collections.Generic;
using MagicMove.Properties;
using MagicMove.Services;
using MagicMove.Utils.Enums;
using MagicMove.ViewModels;
using PluginInterfaces;
using Xunit;

namespace Tests
{
    public class ViewModelTests
    {
        /// <summary>The host's gallery plug-in as far as these view models reach it.</summary>
        private class GalleryPlugin : IGalleryPlugin
        {
            public event Action<ConnectionStatus> ConnectionStatusChanged;
            public void Raise(ConnectionStatus status) => ConnectionStatusChanged?.Invoke(status);
            public event Action<TransferStatus> TransferStatusChanged;
            public event Action<bool> DarkModeChanged;

            public void Raise(TransferStatus status) => TransferStatusChanged?.Invoke(status);
            public ConnectionStatus GetConnectionStatus() => new ConnectionStatus();
            public void OpenTab(UnisonTabs tab) { }
            public void UploadFiles(List<string> files) { }
            public void CancelUpload() { }
            public void RefreshWebRTC() { }
            public void NotifyUIOpened() { }
            /// <summary>
            /// Defaults to paired; only the pairing test turns it off.
            /// </summary>
            public bool IsPaired { get; set; } = true;
            public string ReceivedPhotosFolder => "";
        }

        [Fact]
        public void SnackbarCountsUploadsUpTo45AndNamesUnsupportedFiles()
        {
            var snackbar = new SnackbarViewModel();

            // The first upload gets the single-file text. Adding 44 brings the count to 45, shown
            // with the plural text. One more beyond 45 is refused: it returns false and shows the
            // cannot-upload text.
            Assert.True(snackbar.SetUploadMsg(1));
            Assert.Equal(Resource.snack_upload_single, snackbar.Message);
            Assert.True(snackbar.SetUploadMsg(44));
            Assert.Equal(string.Format(Resource.snack_upload, 45), snackbar.Message);
            Assert.False(snackbar.SetUploadMsg(1));
            Assert.Equal(Resource.snack_can_not_upload, snackbar.Message);

            // An unsupported count shows its own text and also sets the link.
            snackbar.SetUnsupported(2);
            Assert.Equal(string.Format(Resource.snack_unsupported, 2), snackbar.Message);
            Assert.Equal(Resource.snack_link, snackbar.Link);
        }

        [Fact]
        public void PairingScreenComesBackAfterFirstRunAndPermissionsWhileUnpaired()
        {
            var plugin = new GalleryPlugin { IsPaired = false };
            // Create runs before MainViewModel is built, because the view models reach the plug-in
            // through GalleryProxy.Instance.
            GalleryProxy.Create(plugin);
            // Forcing the first run makes the first-run screen appear, and its LetsStartCommand
            // leads on to pairing while unpaired.
            Settings.Default.IsFirstRun = true;
            var main = new MainViewModel();
            Assert.NotNull(main.HowItWorksViewModel);
            // Raises the pairing, then fails to list: photos need WPF, which Mono lacks.
            Record.Exception(() => ImageService.Instance.Init());

            main.FTUViewModel.LetsStartCommand.Execute(null);
            Assert.True(main.IsPairVisible);
            plugin.Raise(new ConnectionStatus());
            // A plain status while unpaired leaves the pairing screen up.
            Assert.True(main.IsPairVisible);

            // Permissions cover pairing, for as many statuses as they stay pending.
            plugin.Raise(new ConnectionStatus { PeerStatus = PeerConnectionStatus.PendingPermissions });
            // The second pending status checks that pairing stays hidden across repeats, not just
            // on the first one.
            plugin.Raise(new ConnectionStatus { PeerStatus = PeerConnectionStatus.PendingPermissions });
            Assert.False(main.IsPairVisible);
            plugin.Raise(new ConnectionStatus());
            Assert.True(main.IsPairVisible);
        }

        [Fact]
        public void StatusBarShowsProgressThenDoneWithTheFailedFiles()
        {
            var plugin = new GalleryPlugin();
            GalleryProxy.Create(plugin);
            var actions = new List<StatusBarEnum>();
            // actions.Add collects every action the status bar reports, so the test can count
            // them.
            var statusBar = new StatusBarViewModel(actions.Add);

            // Example: 1 of 3 finished shows the progress bar with cancel and a message formatted
            // with 1 and 3. No action is reported yet.
            plugin.Raise(new TransferStatus { TotalFiles = 3, FinishedFiles = 1 });
            Assert.True(statusBar.IsProgressBarVisible);
            Assert.True(statusBar.IsCancelVisible);
            Assert.Equal(string.Format(Resource.trans_progress, 1, 3), statusBar.TransferMessage);
            Assert.Empty(actions);

            // Here finished 2 plus failed 1 reaches the total of 3. The bar switches to done,
            // hides cancel, and reports exactly one TransferDone action.
            plugin.Raise(new TransferStatus { TotalFiles = 3, FinishedFiles = 2, FailedFiles = 1 });
            Assert.True(statusBar.IsDoneVisible);
            Assert.False(statusBar.IsCancelVisible);
            Assert.Equal(Resource.trans_success, statusBar.TransferMessage);
            Assert.Equal(string.Format(Resource.trans_completed, 2), statusBar.ProgressMessage);
            Assert.Equal(string.Format(Resource.trans_failed, 1), statusBar.ErrorMessage);
            Assert.Equal(StatusBarEnum.TransferDone, Assert.Single(actions));
        }
    }
}
