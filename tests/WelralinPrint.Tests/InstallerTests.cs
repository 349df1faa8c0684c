/*
 * Runs VirtualPrinterInstaller.exe under mono in a temporary folder that holds copies of
 * GhostScript.exe and Setup.exe. The test reads which installers ran, in what order and with what
 * switch from the lines they print.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace WelralinPrint.Tests
{
    public class InstallerTests
    {
        private static string RunInstaller(string argument, string ghostScriptExitCode = null)
        {
            string binaries = System.AppDomain.CurrentDomain.BaseDirectory;
            using (var folder = new TempFolder())
            {
                string driverFolder = Path.Combine(folder.Path, "CutePdfWriter");
                Directory.CreateDirectory(driverFolder);
                // The CutePdfWriter folder sits under the working directory set below, which is
                // where the test expects the installer to find both programs.
                File.Copy(Path.Combine(binaries, "GhostScript.exe"), Path.Combine(driverFolder, "GhostScript.exe"));
                File.Copy(Path.Combine(binaries, "Setup.exe"), Path.Combine(driverFolder, "Setup.exe"));

                var start = new ProcessStartInfo("mono", "\"" + Path.Combine(binaries, "VirtualPrinterInstaller.exe") + "\" " + argument)
                {
                    WorkingDirectory = folder.Path,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };
                if (ghostScriptExitCode != null)
                {
                    // A set value makes GhostScript.exe exit with that code, so the second test
                    // can make that install fail.
                    start.EnvironmentVariables["GHOSTSCRIPT_STUB_EXIT_CODE"] = ghostScriptExitCode;
                }
                using (Process process = Process.Start(start))
                {
                    // Reading all output before WaitForExit keeps a full output pipe from blocking
                    // the child process.
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    // Carriage returns are dropped so the expected strings match whichever line
                    // ending the output uses.
                    return output.Replace("\r", "");
                }
            }
        }

        [Fact]
        public void Silent_RunsBothInstallersInOrder()
        {
            Assert.Equal("GhostScript /S\nSetup /S\n", RunInstaller("/s"));
        }

        [Fact]
        public void FailedGhostScript_SkipsTheDriverInstaller()
        {
            // With GhostScript exiting with code 3, Setup must not run at all. "-s" is expected to
            // work like "/s", and both pass /S on.
            Assert.Equal("GhostScript /S\n", RunInstaller("-s", "3"));
        }
    }
}
