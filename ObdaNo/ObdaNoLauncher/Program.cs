using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace ObdaNoLauncher
{
    /// <summary>
    /// Starts ObdaNo.exe from this program's folder, with that folder as working directory, passing
    /// -launch followed by this program's own arguments.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            var start = new ProcessStartInfo(Path.Combine(folder, "ObdaNo.exe"))
            {
                WorkingDirectory = folder,
                Arguments = string.Join(" ", new[] { "-launch" }.Concat(args.Select(a => "\"" + a + "\"")))
            };
            Process.Start(start);
        }
    }
}
