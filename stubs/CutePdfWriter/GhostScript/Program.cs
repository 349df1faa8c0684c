// Stand-in for the printer driver's GhostScript installer (GhostScript.exe), which can't be had here.
// It prints its name and arguments and exits 0, or with the code in GHOSTSCRIPT_STUB_EXIT_CODE when set.
using System;

namespace GhostScript
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("GhostScript " + string.Join(" ", args));
            string exitCode = Environment.GetEnvironmentVariable("GHOSTSCRIPT_STUB_EXIT_CODE");
            return string.IsNullOrEmpty(exitCode) ? 0 : int.Parse(exitCode);
        }
    }
}
