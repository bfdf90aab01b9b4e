using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.ServiceModel.Configuration;
using System.Threading;
using Xunit;

namespace Evtelio.Tests
{
    /// <summary>
    /// Runs the online service stand-in (stubs/EvtelioOnlineSvc) at the address that this test
    /// program's App.config gives the client, and keeps what it records.
    /// </summary>
    public class OnlineService : IDisposable
    {
        Process process;
        readonly List<string> lines = new List<string>();

        public static string Address
        {
            get { return ((ClientSection)ConfigurationManager.GetSection("system.serviceModel/client")).Endpoints[0].Address.ToString(); }
        }

        public OnlineService() { Start(); }

        public void Start()
        {
            string testDir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
            string configuration = Path.GetFileName(Path.GetDirectoryName(testDir));
            string root = testDir;
            while (!File.Exists(Path.Combine(root, "Evtelio.slnx")))
                root = Path.GetDirectoryName(root);
            string exe = Path.Combine(root, "stubs", "EvtelioOnlineSvc", "bin", configuration, "net48", "EvtelioOnlineSvc.exe");
            var listening = new ManualResetEventSlim();
            process = new Process { StartInfo = new ProcessStartInfo("mono", "\"" + exe + "\" " + Address) { UseShellExecute = false, RedirectStandardOutput = true } };
            process.OutputDataReceived += (s, e) => {
                if (e.Data == null) return;
                lock (lines) lines.Add(e.Data);
                if (e.Data.StartsWith("listening")) listening.Set();
            };
            process.Start();
            process.BeginOutputReadLine();
            Assert.True(listening.Wait(TimeSpan.FromSeconds(30)), "the service stand-in did not start");
        }

        public void Stop()
        {
            process.Kill();
            process.WaitForExit();
        }

        /// <summary>
        /// Whether the stand-in recorded this line (it may come a moment after the call); a line
        /// found is taken out, so that each call is seen once.
        /// </summary>
        public bool Recorded(string line)
        {
            for (int i = 0; i < 50; i++, Thread.Sleep(100))
                lock (lines) if (lines.Remove(line)) return true;
            return false;
        }

        public void Dispose() { Stop(); }
    }

    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<OnlineService> { }
}
