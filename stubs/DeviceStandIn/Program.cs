/*
 * Stand-in for the robot, ATE test station, docking station and multimeter devices the library talks to over
 * serial lines (robots RK, RS, RC, RX, RT). One process plays one device on the device end of a socat
 * pseudo-terminal pair (stubs/start.sh makes the pairs and starts one process per device). The bytes follow
 * /work/shared/gaps/protocol.md; every answer is computed from what the device was sent and from its own state.
 *
 *   mono DeviceStandIn.exe <RK|RS|RC|RX|RT|ATE|DOCK|METER> <pty path> [--sd DIR] [--image FILE] [--long]
 *
 * --sd: folder that plays the robot's SD card (default /tmp/standin-<kind>-sd, seeded with two log files).
 * --image: file that plays the robot's stored firmware image (default: 64 KiB generated from the robot kind).
 * --long: answer in long frames like an RK robot (RK always does; RS, RC, RX, RT answer in short frames).
 */
using System;
using System.IO;
using System.Linq;

namespace DeviceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2)
                return Usage();
            string kind = args[0].ToUpperInvariant();
            string Option(string name, string fallback)
            {
                int i = Array.IndexOf(args, name);
                return i > 1 && i + 1 < args.Length ? args[i + 1] : fallback;
            }
            var link = new Link(args[1]);
            Device device;
            switch (kind)
            {
                case "ATE": device = new AteStation(link); break;
                case "DOCK": device = new DockingStation(link); break;
                case "METER": device = new Multimeter(link); break;
                case "RK":
                case "RS":
                case "RC":
                case "RX":
                case "RT":
                    string sd = Option("--sd", Path.Combine(Path.GetTempPath(), "standin-" + kind.ToLowerInvariant() + "-sd"));
                    device = new Robot(link, kind, sd, Option("--image", null), kind == "RK" || args.Contains("--long"));
                    break;
                default:
                    return Usage();
            }
            Console.WriteLine("ready " + kind + " on " + args[1]);
            link.Run(device);
            Console.WriteLine("link closed");
            return 0;
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: DeviceStandIn.exe <RK|RS|RC|RX|RT|ATE|DOCK|METER> <pty path> [--sd DIR] [--image FILE] [--long]");
            return 2;
        }
    }

    /// <summary>The device end of the serial line: a pseudo-terminal opened once for reading and once for writing.</summary>
    public sealed class Link
    {
        readonly FileStream input;
        readonly FileStream output;
        readonly object writeLock = new object();

        public Link(string path)
        {
            input = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            output = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
        }

        /// <summary>Feeds every received byte to the device until the line closes.</summary>
        public void Run(Device device)
        {
            var buffer = new byte[512];
            while (true)
            {
                int count;
                try
                {
                    count = input.Read(buffer, 0, buffer.Length);
                }
                catch (IOException)
                {
                    return;
                }
                if (count <= 0)
                    return;
                for (int i = 0; i < count; i++)
                    device.Feed(buffer[i]);
            }
        }

        public void Write(byte[] bytes)
        {
            lock (writeLock)
            {
                output.Write(bytes, 0, bytes.Length);
                output.Flush();
            }
        }
    }
}
