/*
 * Decides which full-window screen sits over the image grid: first run, permissions, pairing or
 * how it works. Child view models are created lazily by their getters. Pairing events from the
 * image service and connection events from the gallery proxy feed the pending flags and visibility
 * properties. The pending flags hold a screen back while first run or permissions is on top.
 * Showing how it works, reached from "let's start" or from the grid's menu callback, then releases
 * whichever screen is still owed.
 */
using MagicMove.Enums;
using MagicMove.Models;
using MagicMove.MVVM;
using MagicMove.Services;
using MagicMove.Utils;
using PluginInterfaces;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MagicMove.ViewModels
{
    internal class MainViewModel : ViewModelBase
    {
        #region Attribute

        /// <summary>
        /// Pairing screen owed while the phone is unpaired; held back while first run or
        /// permissions is on top.
        /// </summary>
        private bool _pendingPairScreen = false;
        /// <summary>
        /// Permissions screen owed while first run is on top; only the connection handler sets it
        /// during first run, and it is cleared once shown by the how-it-works handler.
        /// </summary>
        private bool _pendingPerScreen = false;

        private bool _isHowItWorksVisible;
        private bool _isFTUVisible;
        private bool _isPermissionVisible;
        private bool _isPairVisible;

        private FTUViewModel _ftuViewModel;
        private PermissionViewModel _permissionViewModel;
        private PairViewModel _PairViewModel;
        private HowItWorksViewModel _howItWorksViewModel;
        private ImageGridViewModel _imageGridViewModel;

        public bool IsHowItWorksVisible
        {
            get
            {
                return _isHowItWorksVisible;
            }

            set
            {
                Set(ref _isHowItWorksVisible, value);
            }
        }

        /// <summary>
        /// Determines whether the view is in fte
        /// </summary>
        public bool IsFTUVisible
        {
            get
            {
                return _isFTUVisible;
            }

            set
            {
                Set(ref _isFTUVisible, value);
            }
        }

        public bool IsPermissionVisible
        {
            get
            {
                return _isPermissionVisible;
            }

            set
            {
                Set(ref _isPermissionVisible, value);
            }
        }

        public bool IsPairVisible
        {
            get
            {
                return _isPairVisible;
            }

            set
            {
                Set(ref _isPairVisible, value);
            }
        }
        public FTUViewModel FTUViewModel
        {
            get
            {
                if (_ftuViewModel == null)
                {
                    _ftuViewModel = new FTUViewModel();
                    _ftuViewModel.OnLetsStart += OnLetsStartClick;
                }
                return _ftuViewModel;
            }
        }

        public PermissionViewModel PermissionViewModel
        {
            get
            {
                if (_permissionViewModel == null)
                {
                    _permissionViewModel = new PermissionViewModel();
                }
                return _permissionViewModel;
            }
        }

        public PairViewModel PairViewModel
        {
            get
            {
                if (_PairViewModel == null)
                {
                    _PairViewModel = new PairViewModel();
                }
                return _PairViewModel;
            }
        }

        public HowItWorksViewModel HowItWorksViewModel
        {
            get
            {
                if (_howItWorksViewModel == null)
                {
                    _howItWorksViewModel = new HowItWorksViewModel(HowItWorkTabEnum.None);
                    HowItWorksViewModel.OnHide += OnHowItWorksClose;
                }
                // Every read of this property resets the tab to the first one, including the read
                // on the subscription line above.
                _howItWorksViewModel.CurrentTab = HowItWorkTabEnum.First;
                return _howItWorksViewModel;
            }
        }

        public ImageGridViewModel ImageGridViewModel
        {
            get
            {
                if (_imageGridViewModel == null)
                {
                    // The grid view model gets this class's how-it-works handler, so the grid's
                    // menu can bring up the how-it-works screen and release any pending screen.
                    _imageGridViewModel = new ImageGridViewModel(OnShowHotItWorks);
                }
                return _imageGridViewModel;
            }
        }

        #endregion

        #region Constructor

        public MainViewModel()
        {
            // Reading the first-run setting and then saving it as false makes first run show on
            // the very first launch only.
            IsFTUVisible = Properties.Settings.Default.IsFirstRun;
            Properties.Settings.Default.IsFirstRun = false;
            Properties.Settings.Default.Save();

            GalleryProxy.Instance.OnConnection += OnConnectionStatusChange;
            ImageService.Instance.OnPaired += OnNotifyPaired;
        }

        private void OnNotifyPaired(bool isPaired)
        {
            // The owed state is recorded even when the screen cannot be shown yet. For example, an
            // unpaired notice during first run leaves pairing hidden with the pending flag true,
            // until "let's start" shows it.
            _pendingPairScreen = !isPaired;

            if (IsFTUVisible)
            {
                return;
            }
            
            if (IsPermissionVisible)
            {
                return;
            }

            IsPairVisible = !isPaired;
        }
        #endregion

        #region Ontification Handlers

        private void OnConnectionStatusChange(ConnectionStatus status)
        {
            if (IsFTUVisible)
            {
                // During first run only the latest permissions state is kept; each event
                // overwrites it, so a later non-pending status cancels an earlier pending one.
                _pendingPerScreen = status.PeerStatus == PeerConnectionStatus.PendingPermissions;
                return;
            }

            IsPermissionVisible= status.PeerStatus == PeerConnectionStatus.PendingPermissions;

            if (!IsPermissionVisible)
            {
                // When permissions are no longer pending, pairing comes back if it is still owed.
                IsPairVisible = _pendingPairScreen;
            }
            else
            {
                // A pairing screen that was showing is folded into the pending flag before hiding,
                // so pairing and permissions are never shown together and pairing returns
                // afterwards.
                _pendingPairScreen |= IsPairVisible;
                IsPairVisible = false;
            }
        }


        /// <summary>
        /// Handles what happens when the hotw it works view is shown
        /// </summary>
        private void OnShowHotItWorks()
        {
            _howItWorksViewModel.CurrentTab = HowItWorkTabEnum.First;
            IsHowItWorksVisible = true;
            // Permissions takes priority over pairing. Only the permissions flag is cleared here;
            // the pairing flag stays until a paired notice clears it.
            if (_pendingPerScreen)
            {
                IsPermissionVisible= true;
                _pendingPerScreen = false;
            }
            else if (_pendingPairScreen)
            {
                IsPairVisible = true;
            }
        }

        /// <summary>
        /// Handles what happens when the hotw it works view is closed
        /// </summary>
        private void OnHowItWorksClose()
        {
            IsHowItWorksVisible = false;
        }

        /// <summary>
        /// Handles what happens when click on let's start
        /// </summary>
        private void OnLetsStartClick()
        {
            IsFTUVisible = false;
            OnShowHotItWorks();
        }
        #endregion
        

        public bool ResetPopups()
        {
            // When the grid was never created there are no popups to close, and this returns false
            // without creating it.
            if (_imageGridViewModel == null) return false;
            return _imageGridViewModel.ResetPopups();
        }
    }
}
