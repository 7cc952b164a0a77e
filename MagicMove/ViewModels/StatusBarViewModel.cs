/*
 * Drives the transfer status bar from GalleryProxy events. Connection changes set IsConnecting,
 * and transfer status updates switch the bar between an in-progress view and a completed view with
 * counts and failures. The owner receives TransferDone, UserDone and UserCancel through the
 * delegate passed in. Reset returns the bar to its connecting state unless an upload is running.
 * The handlers are attached in the constructor and detached in the finalizer.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MagicMove.Utils;
using MagicMove.MVVM;
using MagicMove.Properties;
using MagicMove.Utils.Enums;

namespace MagicMove.ViewModels
{
    class StatusBarViewModel : ViewModelBase
    {
        public delegate void StatusBarActionDelegate(StatusBarEnum userChoice);
        StatusBarActionDelegate _statusBarAction;

        /// <summary>
        /// Written only by OnTransferStatus, without a change event; it lets Reset skip while a
        /// transfer is in progress.
        /// </summary>
        private bool _isUploading;
        /// <summary>
        /// Starts true so the bar first shows the connecting state.
        /// </summary>
        private bool _isConnecting = true;
        private bool _isCancelVisible;
        private bool _isDoneVisible;
        private string _transferMessage;
        private string _progressMessage;
        private string _errorMessage;
        private bool _isProgressBarVisible;

        public StatusBarViewModel(StatusBarActionDelegate statusBarDone)
        {
            _statusBarAction = statusBarDone;

            Services.GalleryProxy.Instance.OnTransferStatus += OnTransferStatus;
            Services.GalleryProxy.Instance.OnConnection += OnConnectionChanged;

            StatusBarDoneCommand = new RelayCommand(p => ExecuteStatusBarDoneCommand(p));
            StatusBarCancelCommand = new RelayCommand(p => ExecuteStatusBarCancelCommand(p));
            OpenExternalGallery = new RelayCommand(p => ExecuteOpenExternalGalleryCommand(p));
            // Reset runs after the commands exist and sets the initial connecting text.
            Reset();
        }

        ~StatusBarViewModel()
        {
            Services.GalleryProxy.Instance.OnTransferStatus -= OnTransferStatus;
            Services.GalleryProxy.Instance.OnConnection -= OnConnectionChanged;
        }

        void OnTransferStatus(PluginInterfaces.TransferStatus status)
        {
            // A transfer counts as finished once every file has either succeeded or failed. Total
            // 5 with 3 finished and 2 failed takes this branch, and so does 0 of 0.
            if (status.FinishedFiles + status.FailedFiles == status.TotalFiles)
            {
                _isUploading = false;
                IsCancelVisible = false;
                IsDoneVisible = true;
                IsProgressBarVisible = false;
                TransferMessage = Resource.trans_success;
                // The completion text uses only the finished count, and the owner is told after
                // the properties change.
                ProgressMessage = string.Format(Resource.trans_completed, status.FinishedFiles);

                _statusBarAction?.Invoke(StatusBarEnum.TransferDone);
            }
            else
            {
                // A partial count means a transfer is running: connecting is cleared, and the
                // progress text is formatted with the finished count, then the total.
                IsConnecting = false;
                _isUploading = true;
                IsCancelVisible = true;
                IsDoneVisible = false;
                IsProgressBarVisible = true;
                TransferMessage = string.Format(Resource.trans_progress, status.FinishedFiles, status.TotalFiles);
                ProgressMessage = "";
            }

            // Both branches set the failure text from the failed count, and it is cleared when
            // nothing failed.
            if (status.FailedFiles != 0)
            {
                ErrorMessage = string.Format(Resource.trans_failed, status.FailedFiles);
            }
            else
            {
                ErrorMessage = "";
            }
        }

        public void Reset()
        {
            // While a transfer runs the call does nothing; otherwise it restores the connecting
            // view but leaves IsProgressBarVisible as it was.
            if (_isUploading) return;
            IsConnecting = true;
            IsCancelVisible = true;
            IsDoneVisible = false;
            TransferMessage = "Connecting...";
            ProgressMessage = "";
            ErrorMessage = "";
        }

        void OnConnectionChanged(PluginInterfaces.ConnectionStatus status)
        {
            // Any peer state other than pcsConnected counts as still connecting.
            IsConnecting = (status.PeerStatus != PluginInterfaces.PeerConnectionStatus.pcsConnected);
        }

        public bool IsConnecting
        {
            get { return _isConnecting; }
            private set { Set(ref _isConnecting , value); }
        }

        public bool IsCancelVisible
        {
            get { return _isCancelVisible; }
            set { Set(ref _isCancelVisible, value); }
        }

        public bool IsDoneVisible
        {
            get { return _isDoneVisible; }
            set { Set(ref _isDoneVisible, value); }
        }

        public string TransferMessage
        {
            get { return _transferMessage; }
            set { Set(ref _transferMessage, value); }
        }

        public string ProgressMessage
        {
            get { return _progressMessage; }
            set { Set(ref _progressMessage, value); }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set { Set(ref _errorMessage, value); }
        }
        public bool IsProgressBarVisible
        {
            get { return _isProgressBarVisible; }
            set { Set(ref _isProgressBarVisible, value); }
        }

        #region Comamnd

        public ICommand StatusBarDoneCommand { get; set; }
        private void ExecuteStatusBarDoneCommand(object p)
        {
            // Only forwards UserDone; no state here changes.
            _statusBarAction?.Invoke(StatusBarEnum.UserDone);
        }

        public ICommand StatusBarCancelCommand { get; set; }
        private void ExecuteStatusBarCancelCommand(object p)
        {
            // Records the cancel in analytics before telling the owner.
            Services.Analytics.Instance.TransferCanceled(Services.AnalyticsOpEnum.progressBar);
            _statusBarAction?.Invoke(StatusBarEnum.UserCancel);
        }

        public ICommand OpenExternalGallery { get; set; }
        private void ExecuteOpenExternalGalleryCommand(object p)
        {
            // Records analytics, then asks GalleryProxy to open its gallery tab.
            Services.Analytics.Instance.OpenGallery(Services.AnalyticsOpEnum.progressBar);
            Services.GalleryProxy.Instance.OpenUnison(PluginInterfaces.UnisonTabs.utGallery);
        }

        #endregion
    }
}
