// Stand-in for the virtual printer driver's installer (Setup.exe), which can't be had here.
// It prints its name and arguments and exits 0.
using System;

namespace Setup
{
    class Program
    {
        static int Main(string[] args)
        {
            Console.WriteLine("Setup " + string.Join(" ", args));
            return 0;
        }
    }
}
