using MagicMove.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MagicMove.Services
{
    /// <summary>
    /// Lists the photos received from the phone, newest first, and raises the list again when
    /// files come or go in their folder, or when the phone is paired or unpaired.
    /// </summary>
    class ImageService
    {
        private static readonly string[] _extensions = { ".jpg", ".jpeg", ".png" };
        private FileSystemWatcher _watcher;
        private bool? _isPaired;

        public static ImageService Instance { get; } = new ImageService();

        public event Action<List<PhotoModel>> OnFileUpdate;
        public event Action<bool> OnPaired;

        public void Init()
        {
            if (_isPaired == null)
            {
                // Each connection status reads the pairing again; only a change raises it.
                GalleryProxy.Instance.OnConnection += status =>
                {
                    if (GalleryProxy.Instance.IsPaired != _isPaired)
                    {
                        ListPhotos();
                    }
                };
            }
            ListPhotos();
        }

        private void ListPhotos()
        {
            _isPaired = GalleryProxy.Instance.IsPaired;
            OnPaired?.Invoke(_isPaired.Value);

            string folder = GalleryProxy.Instance.ReceivedPhotosFolder;
            if (!Directory.Exists(folder))
            {
                // A watcher on a removed folder sees nothing of a new one under its name.
                _watcher?.Dispose();
                _watcher = null;
            }
            else if (_watcher == null)
            {
                _watcher = new FileSystemWatcher(folder);
                _watcher.Created += (sender, e) => UpdateFiles(folder);
                _watcher.Changed += (sender, e) => UpdateFiles(folder);
                _watcher.Deleted += (sender, e) => UpdateFiles(folder);
                _watcher.Renamed += (sender, e) => UpdateFiles(folder);
                _watcher.EnableRaisingEvents = true;
            }
            UpdateFiles(folder);
        }

        private void UpdateFiles(string folder)
        {
            // The watcher raises on pool threads; one list is made at a time. A folder just
            // removed lists nothing.
            lock (this)
            {
                List<PhotoModel> photos = (Directory.Exists(folder) ? Directory.EnumerateFiles(folder) : Enumerable.Empty<string>())
                    .Where(path => _extensions.Contains(Path.GetExtension(path).ToLower()))
                    .Select(path => new FileModel(path, File.GetCreationTime(path)))
                    .OrderByDescending(file => file.CreatedDateTime)
                    .Select(file => new PhotoModel(file.FileName, file.CreatedDateTime))
                    .Where(photo => photo.Load())
                    .ToList();
                OnFileUpdate?.Invoke(photos);
            }
        }
    }
}
