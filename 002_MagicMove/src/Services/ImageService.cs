using MagicMove.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MagicMove.Services
{
    /// <summary>
    /// Lists the photos received from the phone, newest first, and raises the list again when
    /// files come or go in their folder.
    /// </summary>
    class ImageService
    {
        private static readonly string[] _extensions = { ".jpg", ".jpeg", ".png" };
        private FileSystemWatcher _watcher;

        public static ImageService Instance { get; } = new ImageService();

        public event Action<List<PhotoModel>> OnFileUpdate;
        public event Action<bool> OnPaired;

        public void Init()
        {
            OnPaired?.Invoke(GalleryProxy.Instance.IsPaired);

            string folder = GalleryProxy.Instance.ReceivedPhotosFolder;
            if (!Directory.Exists(folder))
            {
                OnFileUpdate?.Invoke(new List<PhotoModel>());
                return;
            }
            if (_watcher == null)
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
            // The watcher raises on pool threads; one list is made at a time.
            lock (this)
            {
                List<PhotoModel> photos = Directory.EnumerateFiles(folder)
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
