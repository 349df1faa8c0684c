/*
 * Watches the printer's PDF folder and hands each new PDF path to subscribers of the static event.
 * Start captures the caller's SynchronizationContext, so the event is raised on that thread even
 * though FileSystemWatcher reports from its own threads. Both Created and Renamed lead to
 * OnNewFile, so the same file can be reported twice; DocumentsPage.AddFile drops repeats by name.
 * The shared state is static, so a later Start replaces both the watcher and the captured context.
 */
using System;
using System.IO;
using System.Threading;

namespace ObdaNo.Models
{
    /// <summary>
    /// Carries the full path of the new PDF, not just its name.
    /// </summary>
    public class WelralinDocumentsWatcherEventArgs : EventArgs
    {
        public string FileName { get; set; }

        public WelralinDocumentsWatcherEventArgs(string fileName)
        {
            FileName = fileName;
        }
    }

    /// <summary>
    /// Watches the folder the virtual printer saves its PDFs to and reports each new one, on the
    /// thread that called Start.
    /// </summary>
    public static class WelralinDocumentsWatcher
    {
        private static FileSystemWatcher _watcher;
        private static SynchronizationContext _context;

        public static event EventHandler<WelralinDocumentsWatcherEventArgs> NewWelralinDocument;

        /// <summary>
        /// Read by DocumentsPage both to list the existing PDFs and as the target folder for copied
        /// ones.
        /// </summary>
        public static string WelralinDocumentsDirectory { get; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WelralinPrint", "Documents");

        public static void Start()
        {
            // Disposes any earlier watcher first, so calling Start twice never leaves two watchers
            // raising the event.
            Stop();
            Directory.CreateDirectory(WelralinDocumentsDirectory);
            // Null when Start runs on a thread with no context; OnNewFile then raises the event on
            // the watcher's own thread.
            _context = SynchronizationContext.Current;
            _watcher = new FileSystemWatcher(WelralinDocumentsDirectory, "*.pdf");
            _watcher.Created += (sender, e) => OnNewFile(e.FullPath);
            _watcher.Renamed += (sender, e) => OnNewFile(e.FullPath);
            _watcher.EnableRaisingEvents = true;
        }

        public static void Stop()
        {
            if (_watcher != null)
            {
                _watcher.EnableRaisingEvents = false;
                _watcher.Dispose();
                _watcher = null;
            }
        }

        private static void OnNewFile(string fullPath)
        {
            // A Renamed event reports the new path, which can end in something other than .pdf,
            // for example when a file is renamed away from .pdf; such paths are dropped.
            if (!fullPath.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // The printer may still be writing the file; wait until it can be opened alone.
            for (int attempt = 0; attempt < 50; attempt++)
            {
                try
                {
                    using (File.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.None))
                    {
                        break;
                    }
                }
                catch (IOException)
                {
                    // 50 attempts 100 ms apart is about five seconds of waiting. After that the
                    // event is still raised, as it is for a file that vanished
                    // (FileNotFoundException is an IOException), so subscribers must check that
                    // the file exists.
                    Thread.Sleep(100);
                }
            }

            var args = new WelralinDocumentsWatcherEventArgs(fullPath);
            if (_context != null)
            {
                // The args object is built before posting, so the handler that runs later gets the
                // same path.
                _context.Post(state => NewWelralinDocument?.Invoke(null, args), null);
            }
            else
            {
                NewWelralinDocument?.Invoke(null, args);
            }
        }
    }
}
