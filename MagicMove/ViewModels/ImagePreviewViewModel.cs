using MagicMove.MVVM;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MagicMove.Utils;
using MagicMove.Models;
using Brimerix.UiCommon;
using System.Windows.Input;
using MagicMove.Services;

namespace MagicMove.ViewModels
{
    /// <summary>
    /// Drives the full-size preview and tracks the selected photo within Photos. The grid's view
    /// model assigns Photos before each selection.
    /// </summary>
    internal class ImagePreviewViewModel : ViewModelBase
    {
        // Fields
        private bool _canSlideImageLeft;
        private bool _canSlideImageRight;
        private PhotoModel _selectedPhoto;
        private ObservableCollection<PhotoModel> _photos;

        #region Attributes
        public bool CanSlideImageLeft
        {
            get
            {
                return _canSlideImageLeft;
            }

            set
            {
                Set(ref _canSlideImageLeft, value);
            }
        }

        public bool CanSlideImageRight
        {
            get
            {
                return _canSlideImageRight;
            }

            set
            {
                Set(ref _canSlideImageRight, value);
            }
        }

        public PhotoModel SelectedPhoto
        {
            get
            {
                return _selectedPhoto;
            }

            // Logs on every assignment, including moves with next and previous.
            set
            {
                GalleryProxy.Instance.Log(level_enum.Info, "Image opened to preview from MM");
                Set(ref _selectedPhoto, value);
            }
        }

        public ObservableCollection<PhotoModel> Photos { get { return _photos; } set { Set(ref _photos, value); } }
        #endregion
        #region Commands
        /// <summary>
        /// Move to the previous image command
        /// </summary>
        public ICommand PreviousImageCommand { get; private set; }
        /// <summary>
        /// Move to the next image command
        /// </summary>
        public ICommand NextImageCommand { get; private set; }
        #endregion

        #region Ctor
        public ImagePreviewViewModel()
        {
            // Create commands
            PreviousImageCommand = new RelayCommand(p => ExecutePreviousImageCommand(p));
            NextImageCommand = new RelayCommand(p => ExecuteNextImageCommand(p));
        }
        #endregion

        #region Command Handlers
        /// <summary>
        /// The method implements what happens when the Previous Photo command is called
        /// </summary>
        /// <param name="p"></param>
        private void ExecutePreviousImageCommand(object p)
        {
            try
            {
                // get the current index
                int currentPhotoIndex = Photos.IndexOf(SelectedPhoto);
                // If index invalid - no command
                if (currentPhotoIndex < 0)
                {
                    return;
                }

                // Set the selected photo to be the previous one
                SetSelectedPhoto(Photos[currentPhotoIndex - 1], fromThumbnail: false);

                GalleryProxy.Instance.Log(level_enum.Info, "Previous button clicked in preview");
            }
            catch (Exception ex)
            {
                GalleryProxy.Instance.Log(level_enum.Error, ex.ToString());
            }
        }

        /// <summary>
        /// The method implements what happens when the Next Photo command is called
        /// </summary>
        /// <param name="p"></param>
        private void ExecuteNextImageCommand(object p)
        {
            try
            {
                // get the current index
                int currentPhotoIndex = Photos.IndexOf(SelectedPhoto);

                // If index invalid - no command
                if (currentPhotoIndex < 0)
                {
                    return;
                }

                // Set the selected photo to be the next one
                SetSelectedPhoto(Photos[currentPhotoIndex + 1], fromThumbnail: false);

                // Write a log
                GalleryProxy.Instance.Log(level_enum.Info, "Next button clicked in preview");
            }
            catch (Exception ex)
            {
                GalleryProxy.Instance.Log(level_enum.Error, ex.ToString());
            }
        }

        #endregion


        /// <summary>
        /// The method that set the selected image
        /// It also set whether the next and previous commands are valid
        /// </summary>
        /// <param name="photoModel">The photomodel to be selected</param>
        public void SetSelectedPhoto(PhotoModel photoModel, bool fromThumbnail)
        {
            SelectedPhoto = photoModel;
            if (fromThumbnail)
            {
                Analytics.Instance.PreviewImageShown(AnalyticsOpEnum.thumbnail);
            }
            else
            {
                Analytics.Instance.PreviewImageShown(AnalyticsOpEnum.nextPrevPreviewButtons);
            }

            // Set previous button command availablity
            if (Photos.First() == SelectedPhoto)
            {
                CanSlideImageLeft = false;
            }
            else
            {
                CanSlideImageLeft = true;
            }

            // Set next button command availablity
            if (Photos.Last() == SelectedPhoto)
            {
                CanSlideImageRight = false;
            }
            else
            {
                CanSlideImageRight = true;
            }
        }
    }
}
