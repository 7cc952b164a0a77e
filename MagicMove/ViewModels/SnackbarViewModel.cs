/*
 * Holds the text and optional link of a snackbar that reports photo uploads, refusals and
 * unsupported files. SetUploadMsg adds to a running count across calls until Reset zeroes it. Both
 * commands raise OnClose; the gallery command first opens the Unison photos tab.
 */
using MagicMove.MVVM;
using MagicMove.Properties;
using MagicMove.Services;
using MagicMove.Utils;
using MagicMove.Utils.Enums;
using System.Windows.Input;

namespace MagicMove.ViewModels
{
    class SnackbarViewModel : ViewModelBase
    {
        public event Events.Notify OnClose;
        string _message = string.Empty;
        string _link = string.Empty;
        /// <summary>
        /// Running total of photos reported since the last Reset.
        /// </summary>
        private int _currentUploadNum = 0;

        public SnackbarViewModel()
        {
            OnCloseCommand = new RelayCommand(p => ExecuteOnCloseCommand(p));
            OpenExternalGallery = new RelayCommand(p => ExecuteOpenExternalGalleryCommand(p));
        }
        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                Set(ref _message, value, nameof(Message));
            }
        }

        public string Link
        {
            get
            {
                return _link;
            }

            set
            {
                Set(ref _link, value, nameof(Link));
            }
        }
        
        public ICommand OnCloseCommand { get; private set; }
        public ICommand OpenExternalGallery { get; set; }
        
        void ExecuteOnCloseCommand(object p)
        {
            OnClose?.Invoke();
        }

        void ExecuteOpenExternalGalleryCommand(object p)
        {
            GalleryProxy.Instance.OpenUnison(PluginInterfaces.UnisonTabs.PHOTOS);
            OnClose?.Invoke();
        }

        public bool SetUploadMsg(int uploadedPhotos)
        {
            // The cap is 45 in total across calls: with 40 already counted, adding 6 gives 46, so
            // the refusal message is shown, false is returned and the total stays 40.
            if (uploadedPhotos + _currentUploadNum > 45)
            {
                SetNoUpload();
                return false;
            }
            else
            {
                _currentUploadNum += uploadedPhotos;
                // Singular text only when the running total is exactly 1; a later call of 1 after
                // a total of 2 shows the formatted plural with 3.
                if (_currentUploadNum == 1)
                {
                    Message = Resource.snack_upload_single;
                }
                else
                {
                    Message = string.Format(Resource.snack_upload, _currentUploadNum);
                }
                return true;
            }
        }
        
        public void SetNoUpload()
        {
            Message = Resource.snack_can_not_upload;
        }

        public void SetUnsupported(int numOfFiles)
        {
            Message = string.Format(Resource.snack_unsupported, numOfFiles);
            Link = Resource.snack_link;
        }


        public void Reset()
        {
            Message = string.Empty;
            Link = string.Empty;
            _currentUploadNum = 0;
        }
    }
}
