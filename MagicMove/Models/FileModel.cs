/*
 * Holds a file path and a creation time that cannot change after construction; when only a path is
 * given, the time is the local time of construction.
 */
using System;

namespace MagicMove.Models
{
    public class FileModel
    {
        string _fileName;
        DateTime _createdDateTime;

        public FileModel(string filePath, DateTime createdDateTime)
        {
            _fileName = filePath;
            _createdDateTime = createdDateTime;
        }

        public FileModel(string filePath)
        {
            _fileName = filePath;
            _createdDateTime = DateTime.Now;
        }

        /// <summary>
        /// Leaves FileName null and CreatedDateTime at DateTime.MinValue.
        /// </summary>
        public FileModel()
        {
        }

        public string FileName
        {
            get { return _fileName; }
        }

        public DateTime CreatedDateTime
        {
            get { return _createdDateTime; }
        }
    }
}
