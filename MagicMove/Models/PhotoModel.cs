/*
 * Represents one photo on disk for the view. Load decodes a reduced image from the file, Thumbnail
 * crops a centred square from that image on first use, and Close drops both bitmaps. Path, hover
 * state and creation time notify the view through Set, while the bitmaps raise no change events.
 */
using MagicMove.MVVM;
using MagicMove.Services;
using Brimerix.UiCommon;
using System;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Media.Imaging;

namespace MagicMove.Models
{
    class PhotoModel : ModelBase
    {
        BitmapImage _image;
        BitmapSource _thumbnail;

        string _fileLocation;
        bool _isMouseOver;

        DateTime _createdDateTime;

        public PhotoModel(string filePath, DateTime createdDateTime)
        {
            _fileLocation = filePath;
            _createdDateTime = createdDateTime;
        }

        public void Close()
        {
            _image = null;
            _thumbnail = null;
        }

        public bool Load()
        {
            // Up to three attempts; each IOException waits 10 ms and retries, and after the third
            // one the method returns false without logging.
            int retries = 3;

            try
            {
                while (retries-- > 0)
                {
                    try
                    {
                        _image = new BitmapImage();
                        _image.BeginInit();
                        // OnLoad reads the whole file during EndInit. Setting only
                        // DecodePixelHeight scales the width in proportion, so a 4000x3000 photo
                        // decodes to about 267x200.
                        _image.CacheOption = BitmapCacheOption.OnLoad;
                        _image.DecodePixelHeight = 200;
                        _image.UriSource = new Uri(_fileLocation);
                        _image.EndInit();
                        // Freezing makes the bitmap read-only so it can be used from other
                        // threads.
                        _image.Freeze();

                        return true; // loaded successfully
                    }
                    catch (IOException)
                    {
                        Thread.Sleep(10);
                    }
                }
            }
            catch (Exception e)
            {
                // Any other exception ends the retries and is logged as an error.
                GalleryProxy.Instance.Log(level_enum.elErr, e.ToString());
            }

            return false;
        }

        public string FileLocation
        {
            get { return _fileLocation; }
            set { Set(ref _fileLocation, value); }
        }

        public bool IsMouseOver
        {
            get { return _isMouseOver; }
            set { Set(ref _isMouseOver, value); }
        }

        public Uri ImageUri
        {
            get { return new Uri(FileLocation); }
        }

        public DateTime CreatedDateTime
        {
            get { return _createdDateTime; }
            set { Set(ref _createdDateTime, value); }
        }

        public BitmapImage Image
        {
            get { return _image; }
        }

        public BitmapSource Thumbnail
        {
            get
            {
                try
                {
                    if (_thumbnail == null)
                    {
                        // The square's side is the shorter edge, centred: 300x200 gives range 200,
                        // offsetX 50 and offsetY 0.
                        int range = Math.Min(_image.PixelWidth, _image.PixelHeight);
                        int offsetX = (_image.PixelWidth - range) / 2;
                        int offsetY = (_image.PixelHeight - range) / 2;
                        _thumbnail = new CroppedBitmap(_image, new Int32Rect(offsetX, offsetY, range, range));
                    }
                    return _thumbnail;
                }
                catch (Exception)
                {
                    // Reading before a successful Load lands here; nothing is cached, so the next
                    // read tries again.
                    return null;
                }
            }
        }
    }
}
