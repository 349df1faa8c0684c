using System;
using System.IO;

namespace WelralinPrint.Tests
{
    /// <summary>
    /// A fresh temporary folder made the working directory, restored and deleted on Dispose.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        private readonly string _previous = Environment.CurrentDirectory;

        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "welralin-" + Guid.NewGuid().ToString("N"));

        public TempFolder()
        {
            Directory.CreateDirectory(Path);
            Environment.CurrentDirectory = Path;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = _previous;
            Directory.Delete(Path, true);
        }
    }
}
