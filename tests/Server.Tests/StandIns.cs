using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;
using static Server.GlobalVariables;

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
        public const string RX_PORT = "/dev/ttyUSB12";
        public const string RC_PORT = "/dev/ttyUSB13";
        /// <summary>The README's devices plus an RX robot, the one robot kind the STM programmer (RX/RT) burns, and an RC robot,
        /// the one kind with lawn options.</summary>
        private const string DEVICES = "RK:7 RS:8 ATE:9 DOCK:10 METER:11 RX:12 RC:13";

        public StandIns()
        {
            Run("");
        }

        public void Dispose()
        {
            Run("stop");
        }

        private static string connected_port;

        /// <summary>
        /// Connects Manager to the stand-in robot on the port, as a client does, unless it is connected there already.
        /// </summary>
        public static RobotConfigurationInfo Connect_robot(string port, RobotType robot_type)
        {
            if (connected_port != port || Manager.Get_robot_info()?.Robot_type != robot_type)
            {
                // The connection is up when Manager has started this robot's communication: it then publishes the calibration
                // state. Its search finds the robot once per serial device in Manager.Devices, so wait until those rounds are over.
                var started = new ManualResetEventSlim();
                DateTime last = DateTime.MaxValue;
                EventHandler<Events.BaseEventArgs> handler = (sender, e) =>
                {
                    if (e is Events.CalibrationStateEvent && Manager.Robot_info.Robot_type == robot_type)
                    {
                        last = DateTime.Now;
                        started.Set();
                    }
                };
                Publisher.Instance.Raise_custom_event += handler;
                try
                {
                    Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
                    Wait_for_settings_read(); // the robot it leaves
                    Manager.Release_device(DeviceType.Robot, ConnectionType.Serial_port); // a client closes the robot it leaves
                    Manager.Add_new_device(DeviceType.Robot, ConnectionType.Serial_port, robot_type, port);
                    Manager.Find_robot(true, port);
                    connected_port = port;
                    Assert.True(started.Wait(30000), "no " + robot_type + " on " + port);
                    Wait_until(() => (DateTime.Now - last).TotalMilliseconds > 1500, 30000);
                    Wait_for_settings_read();
                }
                finally
                {
                    Publisher.Instance.Raise_custom_event -= handler;
                }
            }
            Assert.True(Wait_until(() => Manager.Get_robot_info()?.Robot_type == robot_type
                && !string.IsNullOrEmpty(Manager.Get_robot_info().Robot_serial_number)), "no " + robot_type + " on " + port);
            return Manager.Get_robot_info();
        }

        /// <summary>
        /// Waits until the library's own reading of all the robot's settings is over: requests sent meanwhile, or a switch to
        /// another robot, would cross it.
        /// </summary>
        public static void Wait_for_settings_read() => Wait_until(() => !Manager.Robot_get_setting_enable, 30000);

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

        /// <summary>Runs a start script of stubs/ (the README's one unless told) with the argument.</summary>
        public static void Run(string argument, string script = "start.sh")
        {
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", ".."));
            var start = new ProcessStartInfo("bash", Path.Combine(root, "stubs", script) + " " + argument)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = root
            };
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("STANDIN_DEVICES")))
                start.EnvironmentVariables["STANDIN_DEVICES"] = DEVICES;
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException("stubs/" + script + " " + argument + " failed: " + output);
            }
        }
    }

    [CollectionDefinition("Stand-ins")]
    public class StandInsCollection : ICollectionFixture<StandIns>
    {
    }
}
