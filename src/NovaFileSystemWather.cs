/*
 * Watches one directory, creating it if missing, and forwards create, change, delete and rename
 * notifications as its own events with the full path and file name. It does this only for the file
 * whose name equals the constructor's filter. Start and Stop turn notifications on and off, and
 * nothing is raised before Start.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ImagequalityEngine
{
    public class NovaFileSystemWather : IDisposable
    {
        private FileSystemWatcher fsWather;

        public event RenamedHandle OnRenamed;
        public event CreatedHandle OnCreated;
        public event DeletedHandle OnDeleted;
        public event ChangedHandle OnChanged;

        private string filterName = string.Empty;

        public NovaFileSystemWather(string path, string filter)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            filterName = filter;
            fsWather = new FileSystemWatcher(path);
            fsWather.IncludeSubdirectories = false;
            // The pattern is fixed to *.txt, so the filter name must match *.txt for any event to
            // reach the name check in the handlers.
            fsWather.Filter = "*.txt";
            fsWather.Renamed += new RenamedEventHandler(fsWather_Renamed);
            fsWather.Changed += new FileSystemEventHandler(fsWather_Changed);
            fsWather.Created += new FileSystemEventHandler(fsWather_Created);
            fsWather.Deleted += new FileSystemEventHandler(fsWather_Deleted);
        }

        public void Start()
        {
            fsWather.EnableRaisingEvents = true;
        }

        public void Stop()
        {
            fsWather.EnableRaisingEvents = false;
        }

        public void Dispose()
        {
            fsWather.Dispose();
        }

        void fsWather_Renamed(object sender, RenamedEventArgs e)
        {
            // For a rename, e.Name is the new name, and the comparison is exact and
            // case-sensitive. These handlers run on thread-pool threads, so subscribers that touch
            // Windows Forms controls must marshal to the UI thread.
            if (OnRenamed != null && e.Name == filterName)
            {
                OnRenamed(e.FullPath, e.Name);
            }
        }

        private void fsWather_Created(object sender, FileSystemEventArgs e)
        {
            if (OnCreated != null && e.Name == filterName)
            {
                OnCreated(e.FullPath, e.Name);
            }
        }

        private void fsWather_Deleted(object sender, FileSystemEventArgs e)
        {
            if (OnDeleted != null && e.Name == filterName)
            {
                OnDeleted(e.FullPath, e.Name);
            }
        }

        private void fsWather_Changed(object sender, FileSystemEventArgs e)
        {
            if (OnChanged != null && e.Name == filterName)
            {
                OnChanged(e.FullPath, e.Name);
            }
        }
    }
}
