using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// Starts the stand-ins with the README's start script once for the tests that talk to them, and stops them after.
    /// The test process must run with the serial-line shim preloaded (see README).
    /// </summary>
    public sealed class StandIns : IDisposable
    {
        public const string RK_PORT = "/dev/ttyUSB7";
        public const string RS_PORT = "/dev/ttyUSB8";
        public const string ATE_PORT = "/dev/ttyUSB9";
        public const string DOCKING_PORT = "/dev/ttyUSB10";
        public const string MULTIMETER_PORT = "/dev/ttyUSB11";

        public StandIns()
        {
            Run("");
        }

        public void Dispose()
        {
            Run("stop");
        }

        public static bool Wait_until(Func<bool> condition, int timeout_ms = 10000)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                if (sw.ElapsedMilliseconds > timeout_ms) return false;
                System.Threading.Thread.Sleep(50);
            }
            return true;
        }

        private static void Run(string argument)
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
            var start = new ProcessStartInfo("bash", Path.Combine(root, "stubs", "start.sh") + " " + argument)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = root
            };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("stubs/start.sh " + argument + " failed: " + output);
            }
        }
    }

    [CollectionDefinition("Stand-ins")]
    public class StandInsCollection : ICollectionFixture<StandIns>
    {
    }
}
