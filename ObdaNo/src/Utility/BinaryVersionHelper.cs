/*
 * Stages and applies updates of the program's binaries. It reads the local version record, fetches
 * a package description over HTTP, downloads each listed file into FullBinaries under the working
 * directory, and writes batch scripts that RunCmdScript starts through the shell.
 * DownloadNewVersion must succeed before the CreateUpdateScript script runs, because that script
 * copies FullBinaries over the working directory and then deletes it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using System.Xml.Serialization;
using ObdaNo.Models;
using WelnoNix;
using BinaryPackageData = WelnoNix.BinaryPackageData;


namespace ObdaNo.Utility
{
    public static class BinaryVersionHelper
    {
        private const string FileDownloadFolder = "FullBinaries";

        public static BinaryVersionData LoadVersionData()
        {
            BinaryVersionData versionData;
            var versionDataSerializer = new XmlSerializer(typeof(BinaryVersionData));
            // Reads BinaryVersionData.xml from the working directory; a missing file or bad XML
            // throws to the caller.
            using (var versionDataFile = File.OpenRead("BinaryVersionData.xml"))
            {
                versionData = (BinaryVersionData)versionDataSerializer.Deserialize(versionDataFile);
            }
            return versionData;
        }

        public static BinaryPackageData DownloadPackage(string url)
        {
            BinaryPackageData package;
            using (var webClient = new WebClientExt(1000000))
            {
                // Network and XML errors are not caught here and reach the caller.
                var packageString = webClient.DownloadString(new Uri(url));
                var packageSerializer = new XmlSerializer(typeof(BinaryPackageData));
                using (var stringReader = new StringReader(packageString))
                {
                    package = packageSerializer.Deserialize(stringReader) as BinaryPackageData;
                }
            }
            return package;
        }

        public static bool DownloadNewVersion(BinaryPackageData binaryPackageData)
        {
            try
            {
                using (var webClient = new WebClient())
                {
                    // If one file fails, the files already written stay in FullBinaries and the
                    // method returns false.
                    foreach (var file in binaryPackageData.Files)
                    {
                        var savePath = ResolveDownloadPath(Path.Combine(Directory.GetCurrentDirectory(), FileDownloadFolder), file);
                        var directory = Path.GetDirectoryName(savePath);
                        if (directory != null)
                        {
                            Directory.CreateDirectory(directory);
                        }
                        webClient.DownloadFile(binaryPackageData.BaseUrl + "/" + file, savePath);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including a path rejected by ResolveDownloadPath, is logged, shown
                // in the error dialog and turned into false.
                Logging.Logger.Error(e, "Failed to download new version of binaries");
                ErrorModel.ShowSendErrorDialog(e, "Failed to download new version of binaries");
                return false;
            }
            return true;
        }

        private static string ResolveDownloadPath(string baseDirectory, string file)
        {
            // The base ends in exactly one separator, so the prefix test below cannot match a
            // sibling folder such as FullBinaries2.
            var fullBase = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(fullBase, file));
            // An entry that resolves outside the folder throws; for example, "..\x.dll" resolves
            // into the working directory itself.
            if (!fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException("Package file path is outside the download folder: " + file);
            }
            return fullPath;
        }

        public static string CreateUpdateScript()
        {
            var path = Path.Combine(Directory.GetCurrentDirectory(), "UpdateScript.bat");
            // The script kills the running processes, copies the staged files over the install
            // folder and removes the staging folder. It then puts a shortcut into the user's
            // Startup folder and restarts the launcher.
            var data =
                @"cd """ + Directory.GetCurrentDirectory() + @"""
taskkill /f /im obdano.exe
taskkill /f /im welnonix.exe
taskkill /f /im obdanolauncher.exe
xcopy /y /s .\FullBinaries .
rmdir /q /s .\FullBinaries
copy /Y "".\Welralin Print.lnk"" ""%UserProfile%\AppData\Roaming\Microsoft\Windows\Start Menu\Programs\Startup\""
ObdaNoLauncher.exe";
            File.WriteAllText(path, data);
            return path;
        }

        public static void DisableAutoStart()
        {
            RunCmdScript(CreateAutostartDisableScript());
        }

        private static string CreateAutostartDisableScript()
        {
            var path = Path.Combine(Directory.GetCurrentDirectory(), "DisableAutostart.bat");
            // Copies the Startup shortcut into the working directory before deleting it from
            // Startup.
            var data =
                @"cd """ + Directory.GetCurrentDirectory() + @"""
copy /Y ""%UserProfile%\AppData\Roaming\Microsoft\Windows\Start Menu\Programs\Startup\ObdaNo Service.lnk"" .
del /F /Q ""%UserProfile%\AppData\Roaming\Microsoft\Windows\Start Menu\Programs\Startup\ObdaNo Service.lnk""
";
            File.WriteAllText(path, data);
            return path;
        }

        public static void RunCmdScript(string cmdScript)
        {
            ProcessStartInfo start = new ProcessStartInfo(cmdScript);
            start.UseShellExecute = true;
            // Shell execution lets a .bat path start directly; the call waits for the script to
            // end and skips a null process.
            var process = Process.Start(start);
            process?.WaitForExit();
        }
    }
}
