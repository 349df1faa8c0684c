/*
 * Runs two bundled installers in order, and starts the second only if the first exits with code
 * zero.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace VirtualPrinterInstaller
{
    class Program
    {
        static void Main(string[] args)

        {
            ProcessStartInfo ghostscript = new ProcessStartInfo(@".\CutePdfWriter\GhostScript.exe");
            ProcessStartInfo printerDriver = new ProcessStartInfo(@".\CutePdfWriter\Setup.exe");
            // Accepts /s or -s in any letter case and with surrounding spaces; null args give
            // null, which == true treats as no switch.
            if((args?.Any(item => item.ToLower().Trim() == "/s" || item.ToLower().Trim() == "-s")) == true)
            {
                ghostscript.Arguments = "/S";
                printerDriver.Arguments = "/S";
            }
            Process process = Process.Start(ghostscript);
            process.WaitForExit();
            if (process.ExitCode == 0)
            {
                process = Process.Start(printerDriver);
                process.WaitForExit();
            }
        }
    }
}
