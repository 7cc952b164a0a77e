using MagicMove.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using PluginInterfaces;
using MagicMove.MVVM;
using MagicMove.ViewModels;
using MagicMove.Utils.DD;
using MagicMove.Utils.Enums;
using Microsoft.Win32;
using MagicMove.Models;
using MagicMove.Services;
using Brimerix.UiCommon;

namespace MagicMove.ViewModels
{
    /// <summary>
    /// Owns the grid screen state: photo list, error popups, menu, preview, upload status bar and
    /// snackbar. It subscribes to ImageService and GalleryProxy singletons in the constructor and
    /// never unsubscribes.
    /// </summary>
    internal class ImageGridViewModel : ViewModelBase
    {
        // Fields
        readonly private object _collectionLock = new object();
        /// <summary>
        /// One helper serves all outgoing drags, so IsDrag tells a drag that started here apart
        /// from one coming from outside.
        /// </summary>
        readonly private DDHelper _ddHelper = new DDHelper();
        /// <summary>
        /// Shared timer that hides the status bar a fixed time after a transfer finishes;
        /// HandleFileUpload stops it so a new upload is not hidden by the previous one.
        /// </summary>
        readonly private Timer _statusBarCloseTimer = new Timer();

        #region Attributes
        readonly private ImageService _imagesService;

        /// <summary>
        /// The visibility flags below are bound by the views; each setter raises change
        /// notification only when the value actually changes.
        /// </summary>
        private bool _isStatusBarVisible;
        private bool _isSnackbarVisible;
        private bool _isWifiErrVisible;
        private bool _isBTErrVisible;
        private bool _isBTErrorOpen;
        private bool _isWifiErrorOpen;
        private bool _isMenuOpen;
        private bool _isDragOver;
        private bool _isPreviewScreenVisible;
        private bool _isConnected;
        private bool _isFooterVisible;
        private bool _isDefaultVisible;
        private MenuViewModel _menuViewModel;
        private ImagePreviewViewModel _imagePreviewViewModel = new ImagePreviewViewModel();
        private StatusBarViewModel _statusBarViewModel;
        private SnackbarViewModel _snackbarViewModel;
        private ConfirmationViewModel _confirmationViewModel;
        private bool _isConfirmationViewVisible;
        private ObservableCollection<PhotoModel> _photos = new ObservableCollection<PhotoModel>();
        #endregion

        #region Properties
        public bool IsStatusBarVisible
        {
            get
            {
                return _isStatusBarVisible;
            }
            set
            {
                // The event fires before the field is stored, so handlers that read
                // IsStatusBarVisible still see the old value.
                if (_isStatusBarVisible != value)
                {
                    StatusBarVisibilityChanged?.Invoke(value);
                }
                Set(ref _isStatusBarVisible, value);
            }
        }

        public bool IsSnackbarVisible { get { return _isSnackbarVisible; } set { Set(ref _isSnackbarVisible, value); } }
        public bool IsWifiErrVisible { get { return _isWifiErrVisible; } set { Set(ref _isWifiErrVisible, value); } }
        public bool IsBTErrVisible { get { return _isBTErrVisible; } set { Set(ref _isBTErrVisible, value); } }
        public bool IsBTErrorOpen { get { return _isBTErrorOpen; } set { Set(ref _isBTErrorOpen, value); } }
        public bool IsWifiErrorOpen { get { return _isWifiErrorOpen; } set { Set(ref _isWifiErrorOpen, value); } }
        public bool IsMenuOpen { get { return _isMenuOpen; } set { Set(ref _isMenuOpen, value); } }
        public bool IsDragOver { get { return _isDragOver; } set { Set(ref _isDragOver, value); } }
        public bool IsPreviewScreenVisible { get { return _isPreviewScreenVisible; } set { Set(ref _isPreviewScreenVisible, value); } }
        public bool IsConnected { get { return _isConnected; } set { Set(ref _isConnected, value); } }
        public bool IsFooterVisible { get { return _isFooterVisible; } set { Set(ref _isFooterVisible, value); } }
        public bool IsDefaultVisible { get { return _isDefaultVisible; } set { Set(ref _isDefaultVisible, value); } }
        public MenuViewModel MenuViewModel { get { return _menuViewModel; } }
        public ImagePreviewViewModel ImagePreviewViewModel { get { return _imagePreviewViewModel; } }
        public StatusBarViewModel StatusBarViewModel { get { return _statusBarViewModel; } }
        public SnackbarViewModel SnackbarViewModel
        {
            get
            {
                // Created on first read, so _snackbarViewModel stays null until the view binds
                // this property; HandleFileUpload and the close timer use the field directly and
                // assume that binding has already happened.
                if (_snackbarViewModel == null)
                {
                    _snackbarViewModel = new SnackbarViewModel();
                    _snackbarViewModel.OnClose += OnSnackbarClose;
                }

                return _snackbarViewModel;
            }
        }
        public ConfirmationViewModel ConfirmationViewModel { get { return _confirmationViewModel; } }
        public ObservableCollection<PhotoModel> Photos { get { return _photos; } set { Set(ref _photos, value); } }

        public bool IsConfirmationViewVisible
        {
            get
            {
                return _isConfirmationViewVisible;
            }

            set
            {
                Set(ref _isConfirmationViewVisible, value);
            }
        }

        #endregion

        #region commands
        public ICommand OpenMenuCommand { get; set; }
        public ICommand OpenBluetoothErrorCommand { get; set; }
        public ICommand OpenWifiErrorCommand { get; set; }
        public ICommand HidePreviewCommand { get; set; }
        public ICommand ShowPreviewCommand { get; set; }
        public ICommand ImageListDragOverCommand { get; set; }
        public ICommand ImageListDragLeaveCommand { get; set; }
        public ICommand ShowPhotoDragIconCommand { get; set; }
        public ICommand HidePhotoDragIconCommand { get; set; }
        public ICommand OpenExternalGallery { get; set; }
        public ICommand OpenExternalGalleryStatus { get; set; }

        #endregion

        #region Events
        /// <summary>
        /// Event that notify if the visibility of the status bar changes
        /// </summary>
        /// <param name="isVisible"></param>
        public delegate void NotifyStatusBarVisibilityChanged(bool isVisible);
        public event NotifyStatusBarVisibilityChanged StatusBarVisibilityChanged;
        #endregion

        public ImageGridViewModel(MenuViewModel.ShowHotItWorksDelegate showHotItWorks)
        {
            // The file update handler is attached before Init so that a list raised during Init is
            // not lost.
            _imagesService = ImageService.Instance;
            _imagesService.OnFileUpdate += OnFileChange;
            _imagesService.Init();
            // HandleFileUpload is handed to the menu so that files picked there go through the
            // same limit and extension checks as dropped files.
            _menuViewModel = new MenuViewModel(OnCloseMenu, showHotItWorks, HandleFileUpload);
            _statusBarViewModel = new StatusBarViewModel(OnStatusBarAction);
            _confirmationViewModel = new ConfirmationViewModel(OnCancelConfirmationAction);

            // The handler is subscribed before the status is requested, so the current status
            // reaches OnConnectionStatusChange.
            GalleryProxy.Instance.OnConnection += OnConnectionStatusChange;
            GalleryProxy.Instance.GetConnectionStatus();
            GalleryProxy.Instance.OnDarkModeChange += OnDarkModeChange;

            // Lets WPF read _photos while another thread changes it under _collectionLock. This
            // applies only to the collection created here; when OnFileChange replaces Photos, the
            // new collection is not registered.
            BindingOperations.EnableCollectionSynchronization(_photos, _collectionLock);

            InitCommands();
        }

        private void InitCommands()
        {
            ShowPreviewCommand = new RelayCommand(p => ExecuteShowPreviewCommand(p));
            HidePreviewCommand = new RelayCommand(p => ExecuteHidePreviewCommand(p));
            OpenWifiErrorCommand = new RelayCommand(p => ExecuteOpenWifiErrorCommand(p));
            OpenBluetoothErrorCommand = new RelayCommand(p => ExecuteOpenBluetoothErrorCommand(p));
            OpenMenuCommand = new RelayCommand(p => ExecuteOpenMenuCommand(p));
            ImageListDragOverCommand = new RelayCommand(p => ExecuteImageListDragOverCommand(p));
            ImageListDragLeaveCommand = new RelayCommand(p => ExecuteImageListDragLeaveCommand(p));
            ShowPhotoDragIconCommand = new RelayCommand(p => ExecuteShowPhotoDragIconCommand(p));
            HidePhotoDragIconCommand = new RelayCommand(p => ExecuteHidePhotoDragIconCommand(p));
            OpenExternalGallery = new RelayCommand(p => ExecuteOpenExternalGalleryCommand(p));
            OpenExternalGalleryStatus = new RelayCommand(p => ExecuteOpenExternalGalleryStatusCommand(p));
        }

        #region Events
        private void OnDarkModeChange(bool darkMode)
        {
            Globals.SwitchTheme(darkMode);
        }

        /// <summary>
        /// Event that indicate on connection status change has been made, including peer connection status
        /// </summary>
        /// <param name="status"> peer connection status </param>
        private void OnConnectionStatusChange(ConnectionStatus status)
        {
            // The Bluetooth warning is shown only for iOS peers; a missing Bluetooth link on other
            // peers shows nothing.
            IsBTErrVisible = !status.IsBluetoothConnected && status.IsIos;
            IsWifiErrVisible = !status.IsInternetConnected;
            IsConnected = status.PeerStatus == PeerConnectionStatus.Connected;
            // The empty placeholder follows the photo count here as well, because this handler may
            // run before the first file update.
            IsDefaultVisible = _photos.Count == 0;
        }

        /// <summary>
        /// Event that indicate on status bar action from the user was made
        /// </summary>
        public void OnStatusBarAction(StatusBarEnum transferStatus)
        {
            switch (transferStatus)
            {
                case StatusBarEnum.UserCancel:
                    IsConfirmationViewVisible = true;
                    break;
                case StatusBarEnum.UserDone:
                    IsStatusBarVisible = false;
                    IsSnackbarVisible = false;
                    break;
                case StatusBarEnum.TransferDone:
                    _statusBarCloseTimer.Interval = 5000;
                    // Elapsed runs on a thread-pool thread, so the bound properties are changed
                    // through the UI dispatcher. Each handler removes itself, so none pile up.
                    ElapsedEventHandler onElapsed = null;
                    onElapsed = delegate
                    {
                        _statusBarCloseTimer.Elapsed -= onElapsed;
                        _statusBarCloseTimer.Stop();
                        _statusBarCloseTimer.Enabled = false;
                        Application.Current.Dispatcher.Invoke(delegate
                        {
                            IsStatusBarVisible = false;
                            _snackbarViewModel.Reset();
                            IsSnackbarVisible = false;
                        });
                    };
                    _statusBarCloseTimer.Elapsed += onElapsed;
                    _statusBarCloseTimer.Start();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Event that indicate on image list has change
        /// </summary>
        /// <param name="imageList">The updated image list</param>
        public void OnFileChange(List<PhotoModel> imageList)
        {
            // Replaces the whole collection rather than editing it, so bindings and the preview
            // must read Photos again.
            Photos = new ObservableCollection<PhotoModel>(imageList);
            IsDefaultVisible = _photos.Count == 0;
        }

        #endregion
        #region Command Handlers

        /// <summary>
        /// Handles what happens when a message is clicked
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteOpenExternalGalleryCommand(object p)
        {
            // The parameter is an analytics source name given as a string. An unparsable or null
            // value skips analytics, but the gallery still opens.
            if (Enum.TryParse<AnalyticsOpEnum>(p as string, out AnalyticsOpEnum op))
            {
                Analytics.Instance.OpenGallery(op);
            }

            IsBTErrorOpen = false;
            IsWifiErrorOpen = false;
            GalleryProxy.Instance.OpenUnison(UnisonTabs.Mobile_Media);
        }

        private void ExecuteOpenExternalGalleryStatusCommand(object p)
        {
            if (Enum.TryParse<AnalyticsOpEnum>(p as string, out AnalyticsOpEnum op))
            {
                Analytics.Instance.OpenGalleryMMStatus(op);
            }

            IsBTErrorOpen = false;
            IsWifiErrorOpen = false;
            GalleryProxy.Instance.OpenUnison(UnisonTabs.Mobile_Media_Status);
        }

        /// <summary>
        /// Handles what happens to visibility of menu when the menu button is clicked
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteOpenMenuCommand(object p)
        {
            IsMenuOpen = !IsMenuOpen;
        }

        /// <summary>
        /// Handles what happens to visibility of BT notification box when the BT notification button is clicked
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteOpenBluetoothErrorCommand(object p)
        {
            IsBTErrorOpen = !IsBTErrorOpen;
        }

        /// <summary>
        /// Handles what happens to visibility of wifi notification box when the wifi notification button is clicked
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteOpenWifiErrorCommand(object p)
        {
            IsWifiErrorOpen = !IsWifiErrorOpen;
        }

        /// <summary>
        /// Handles what happens to visibility of preview when the preview button is clicked
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteHidePreviewCommand(object p)
        {
            // Hide preview
            IsPreviewScreenVisible = false;
        }

        /// <summary>
        /// Handles what happens to visibility of preview when the preview button is clicked
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteShowPreviewCommand(object p)
        {
            // Set selected photo and index
            try
            {
                // The preview shares the grid's collection, so next and previous walk the same
                // order the grid shows.
                ImagePreviewViewModel.Photos = this.Photos;
                ImagePreviewViewModel.SetSelectedPhoto(p as PhotoModel, fromThumbnail: true);

                // Show preview
                IsPreviewScreenVisible = true;

                GalleryProxy.Instance.Log(level_enum.Info, "Image thumbnail clicked to preview");
            }
            catch (Exception ex)
            {
                // Exception related to view (not specific view) were handled in that view to enable specific handle
                MGException.Handle(ex, MethodBase.GetCurrentMethod().DeclaringType.FullName, new StackTrace().GetFrame(0).GetMethod().Name);
            }
        }

        /// <summary>
        /// Handles what happens to visibility of message display when dragged over the image list
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteImageListDragOverCommand(object p)
        {
            // This prevents showing the drag indicator, when the image is dragged from magic move to the phone
            if (_ddHelper.IsDrag)
            {
                IsDragOver = false;
                return;
            }
            IsDragOver = true;
        }

        /// <summary>
        /// Handles what happens to visibility of message display when dragged out of the image list window
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteImageListDragLeaveCommand(object p)
        {
            IsDragOver = false;
        }

        /// <summary>
        /// Handles what happens to visibility of Icon display when mouse is hovered a thumbnail area
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteShowPhotoDragIconCommand(object p)
        {
            (p as PhotoModel).IsMouseOver = true;
        }

        /// <summary>
        /// Handles what happens to visibility of Icon display when mouse in hidden from thumbnail area
        /// </summary>
        /// <param name="p">The parameter from the button</param>
        private void ExecuteHidePhotoDragIconCommand(object p)
        {
            (p as PhotoModel).IsMouseOver = false;
        }
        #endregion

        /// <summary>
        /// Resets the following popups: Menu, BT button and wifi button
        /// </summary>
        /// <returns>True - if on of them was opened, otherwise false</returns>
        public bool ResetPopups()
        {
            // The return value tells the caller whether a popup was consumed, for example so a
            // click that only closes a popup does nothing else.
            if (IsMenuOpen || IsBTErrorOpen || IsWifiErrorOpen)
            {
                IsBTErrorOpen = IsWifiErrorOpen = IsMenuOpen = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Event that handle confirmation action to cancel
        /// </summary>
        /// <param name="userChoice">The user choice (yes/no)</param>
        public void OnCancelConfirmationAction(UserConfirmEnum userChoice)
        {
            IsConfirmationViewVisible = false;
            // Any choice other than Cancel confirms the cancel: the upload stops and all status UI
            // is cleared.
            if (userChoice != UserConfirmEnum.Cancel)
            {
                GalleryProxy.Instance.CancelUpload();
                _statusBarViewModel.Reset();
                IsStatusBarVisible = false;
                IsSnackbarVisible = false;
            }
        }

        /// <summary>
        /// Close menu event
        /// </summary>
        public void OnCloseMenu()
        {
            IsMenuOpen = false;
        }

        public void OnSnackbarClose()
        {
            IsSnackbarVisible = false;
        }

        /// <summary>
        /// Handle in image file drops
        /// </summary>
        /// <param name="e">The drag event args</param>
        /// <returns>if drop was successfully handled </returns>
        public bool OnInImageFileDrop(DragEventArgs e)
        {
            if (!e.Data.GetDataPresent(DataFormats.FileDrop)) { return false; }
            // FileDrop data is a string array of full paths.
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            return HandleFileUpload(files);
        }

        /// <summary>
        /// Handle in image file upload
        /// </summary>
        /// <param name="files">Array of file path of files</param>
        /// <returns>if upload was successfully handled </returns>
        public bool HandleFileUpload(string[] files)
        {
            int unSupportedFileCount = 0;
            List<string> supportedFiles = new List<string>();
            IsSnackbarVisible = false;

            // Check if the number of files exceeds the upload limit
            if (files.Length > 45)
            {
                _snackbarViewModel.SetNoUpload();
                IsSnackbarVisible = true;
                return false;
            }

            // Handover the full path of the selected file
            foreach (string file in files)
            {
                var ext = Path.GetExtension(file);

                // Check to see if it has  valid extension, we are going to play it safe
                if (!string.IsNullOrEmpty(ext))
                {
                    // Matching ignores case, so "PHOTO.JPG" is accepted.
                    ext = ext.ToLower();
                    if (ext == ".jpeg" ||
                        ext == ".jpg" ||
                        ext == ".png")
                    {
                        supportedFiles.Add(file);
                    }
                    else
                    {
                        unSupportedFileCount++;
                    }
                }
                else
                {
                    unSupportedFileCount++;
                }
            }

            // Notify that some files are not supported
            if (unSupportedFileCount > 0)
            {
                _snackbarViewModel.SetUnsupported(unSupportedFileCount);
                IsSnackbarVisible = true;
            }

            // If all the files are not supported , done
            if (supportedFiles.Count == 0)
            {
                return false;
            }

            // The upload message is asked for only when every file is supported. If SetUploadMsg
            // returns false, the snackbar is shown and nothing is uploaded.
            if ((unSupportedFileCount == 0) &&
                !_snackbarViewModel.SetUploadMsg(supportedFiles.Count))
            {
                IsSnackbarVisible = true;
                return false;
            }

            // The status bar is reset and the close timer stopped before showing it, so an earlier
            // pending auto-hide cannot hide this transfer.
            _statusBarViewModel.Reset();
            _statusBarCloseTimer.Stop();
            IsStatusBarVisible = true;
            GalleryProxy.Instance.UploadFiles(supportedFiles);

            return true;
        }

        /// <summary>
        /// Handle in image file drag over
        /// </summary>
        /// <param name="e">The drag event args</param>
        /// <returns>Allow to drag over</returns>
        public bool OnInImageFileDragOver(DragEventArgs e)
        {
            // file drops we always allow
            return true;
        }

        /// <summary>
        /// Event indicating that the out drag visual should move with the cursor location
        /// </summary>
        /// <param name="e">This Ddevent args</param>
        public void OnOutDragUpdateLocation(GiveFeedbackEventArgs e)
        {
            _ddHelper.UpdateLocation();
        }
        public void OnMouseMove(Image image, MouseEventArgs e)
        {
            // Returns true only when the mouse move actually starts a drag-out, so analytics
            // counts drags rather than moves.
            if (_ddHelper.OnPreviewMouseMove(image, e))
            {
                Analytics.Instance.ImageDragOut();
            }
        }

        public void OnHoldTapTouch(Image image)
        {
            _ddHelper.StartDrag(image);
        }
        public void SetDDPoint(Point point)
        {
            _ddHelper.SetPotentialStartPoint(point);
        }
    }
}
