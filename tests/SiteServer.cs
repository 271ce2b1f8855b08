/*
 * Starts python3 running sharepoint_server.py on stubs/site.xml, takes the base URL it prints, and
 * kills the process on Dispose.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace GetSPInfo.Tests
{
    /// <summary>The SharePoint server stand-in serving stubs/site.xml on a free port of 127.0.0.1.</summary>
    sealed class SiteServer : IDisposable
    {
        readonly Process process;

        public SiteServer(string options = "")
        {
            string stubs = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up from the test output folder to the nearest ancestor holding stubs/site.xml.
            while (!File.Exists(Path.Combine(stubs, "stubs", "site.xml")))
                stubs = Path.GetDirectoryName(stubs.TrimEnd(Path.DirectorySeparatorChar));
            stubs = Path.Combine(stubs, "stubs");

            ProcessStartInfo start = new ProcessStartInfo("python3",
                $"\"{stubs}/sharepoint_server.py\" \"{stubs}/site.xml\" --port 0 {options}");
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            process = Process.Start(start);
            // ReadLine blocks until the server prints its base URL, so the constructor returns
            // only once the server can be reached.
            Url = process.StandardOutput.ReadLine() + "/sites/portal";
        }

        public string Url { get; }

        public void Dispose()
        {
            process.Kill();
            process.Dispose();
        }
    }
}
