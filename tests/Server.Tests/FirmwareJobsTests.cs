using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>Job 15: firmware burns through Manager.Robot_burnning, as a client starts them, against the robot stand-ins.</summary>
    [Collection("Stand-ins")]
    public class FirmwareJobsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "fw-" + Guid.NewGuid().ToString("N"));

        public FirmwareJobsTests() => Directory.CreateDirectory(dir);

        public void Dispose()
        {
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        private string Image(string name, int length, int seed)
        {
            var bytes = new byte[length];
            new Random(seed).NextBytes(bytes);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, bytes);
            return path;
        }

        private static string Log(string kind) => File.ReadAllText("/tmp/standins/" + kind + ".log");

        private static int? Rom_crc()
        {
            using (var crc = new Published<GeneralEvent>())
            {
                Manager.Robot_get_rom_crc();
                return crc.Last(e => e.Send_rom_crc)?.Rom_crc;
            }
        }

        private static BurningResponseEvent Burn(RobotType robot_type, string path, bool verify = false)
        {
            using (var burn = new Published<BurningResponseEvent>())
            {
                Manager.Robot_enable_periodic_communication(false); // the client pauses the robot's traffic; the burn resumes it
                Manager.Robot_burnning(robot_type, "57600", path, null, verify);
                return burn.Last(timeout_ms: 60000);
            }
        }

        [Fact]
        public void Rs_robot_takes_a_bin_image_from_its_programmer_and_reports_the_new_rom_crc()
        {
            StandIns.Connect_robot(StandIns.RS_PORT, RobotType.RS_robot);
            int? before = Rom_crc();
            Assert.NotNull(before);

            var result = Burn(RobotType.RS_robot, Image("rs.bin", 1000, 1), verify: true);

            Assert.True(result.Success, result.Message);
            Assert.Contains("image stored: 1000 bytes", Log("rs"));
            Assert.Contains("page 3 read back", Log("rs")); // the programmer verified the 4 pages
            Assert.NotEqual(before, Rom_crc());
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
        }

        [Fact]
        public void Rx_robot_takes_a_bin_image_from_the_stm_programmer()
        {
            StandIns.Connect_robot(StandIns.RX_PORT, RobotType.RX_robot);
            int? before = Rom_crc();

            var result = Burn(RobotType.RX_robot, Image("rx.bin", 700, 2));

            Assert.True(result.Success, result.Message);
            Assert.Contains("image stored: 700 bytes", Log("rx"));
            Assert.NotEqual(before, Rom_crc());
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
        }

        [Theory]
        [InlineData(1200)]
        [InlineData(1202)] // not whole 32-bit words
        public void Rk_robot_is_burnt_from_a_controller_bin_packed_to_rks_and_reports_the_new_version(int length)
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);

            var result = Burn(RobotType.RK_robot, Image("controller.bin", length, 3));

            Assert.True(result.Success, result.Message);
            Assert.Contains("Controller : upgarde success", result.Message);
            Assert.True(StandIns.Wait_until(() => Manager.Get_robot_info().Software_test_id == 3 && Manager.Get_robot_info().Software_release_id == 0),
                "version after the burn: " + Manager.Get_robot_info().Software_release_id + "." + Manager.Get_robot_info().Software_test_id);
        }

        [Fact]
        public void Rk_robot_is_burnt_from_a_controller_hex_whose_data_becomes_the_stored_image()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            var data = new byte[1000];
            new Random(6).NextBytes(data);
            var hex = new StringBuilder();
            Action<int, int, byte[]> record = (address, kind, payload) =>
            {
                var r = new List<byte> { (byte)payload.Length, (byte)(address >> 8), (byte)address, (byte)kind };
                r.AddRange(payload);
                r.Add((byte)(256 - r.Sum(b => b) % 256));
                hex.Append(':').Append(BitConverter.ToString(r.ToArray()).Replace("-", "")).Append("\r\n");
            };
            record(0, 4, new byte[] { 0x08, 0x00 }); // the data runs from 0x08000100
            for (int i = 0; i < data.Length; i += 16)
                record(0x100 + i, 0, data.Skip(i).Take(16).ToArray());
            record(0, 1, new byte[0]);
            string path = Path.Combine(dir, "controller.hex");
            File.WriteAllText(path, hex.ToString());
            File.Delete(@"C:\RenbeLio\Robotools\Project\Files\Temp\controller.bin"); // hex2bin's output of an earlier run must not stand in for this one
            int offset = 0;
            var words = new List<int>();
            uint crc = new RkSoftwareProgrammerCrc(0x04c11db7, 0xffffffff).Crc_compute(data, ref offset, ref words, "stm32fast"); // the robot's CRC of the image it stored

            var result = Burn(RobotType.RK_robot, path);

            Assert.True(result.Success, result.Message);
            Assert.Contains("Controller : upgarde success", result.Message);
            Assert.Contains($"target 0 installed: {data.Length} bytes, CRC {crc:X8}", Log("rk"));
        }

        [Fact]
        public void Rk_robot_is_burnt_from_an_rks_bundle_and_the_same_bundle_again_is_current()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            string rks = Path.Combine(dir, "bundle.rks");
            Packer.Packer_rks_file(new List<PackerFile> { new PackerFile(PackerFile.PackerTargetType.Monitor, "STM32", Image("m.bin", 800, 4), 0x80000, 134217728, 2, 3, 4) },
                rks, "bundle", "");

            var first = Burn(RobotType.RK_robot, rks);
            var second = Burn(RobotType.RK_robot, rks);

            Assert.True(first.Success, first.Message);
            Assert.Contains("Monitor : upgarde success", first.Message);
            Assert.True(second.Success, second.Message);
            Assert.Contains("Monitor : version is current", second.Message);
        }

        [Fact]
        public void Rk_burn_refuses_a_bin_whose_name_names_no_target()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            using (var changes = new Published<ConnectedRobotChangeEvent>())
            {
                var result = Burn(RobotType.RK_robot, Image("firmware.bin", 400, 5));

                Assert.False(result.Success);
                Assert.Equal("Cannot generate burning file", result.Message);
                Assert.True(Manager.Robot_api.Communication_device.Is_open(), "the robot's port was left closed");
                Assert.DoesNotContain(changes.Events, e => e.Robot_type == RobotType.None);
            }
        }
    }
}
