using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace Dradavex.Framework.Api.Tests
{
    /// <summary>
    /// Runs the stand-in services from stubs/ on the port of the StatNoteProApiUrl setting in
    /// testhost.dll.config, and keeps the lines it writes.
    /// </summary>
    public class StubFixture : IDisposable
    {
        public const string ApiKey = "test-key";

        public readonly int Port = new Uri(StatNotePro.GetStatNoteProApiUrl()).Port;

        private readonly List<string> lines = new List<string>();

        private readonly Process process;

        public StubFixture()
        {
            process = Process.Start(new ProcessStartInfo("dotnet", $"Stubs.dll --port {Port} --apikey {ApiKey} --token test-token")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardOutput = true
            });
            process.OutputDataReceived += (sender, e) => { lock (lines) lines.Add(e.Data ?? ""); };
            process.BeginOutputReadLine();
            WaitForLine(line => line.Contains("Now listening on"));
        }

        /// <summary>
        /// The first line the stub wrote that matches, waiting up to ten seconds; null if none.
        /// </summary>
        public string WaitForLine(Func<string, bool> match)
        {
            for (int i = 0; i < 100; i++)
            {
                lock (lines)
                {
                    string found = lines.FirstOrDefault(match);
                    if (found != null) return found;
                }
                Thread.Sleep(100);
            }
            return null;
        }

        public void Dispose()
        {
            process.Kill();
        }
    }
}
