using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The mainboard replacement through the ERP ("Priority") stand-in, with the RK or RX robot stand-in connected (the stolen-robot
    /// alert is in NotificationJobsTests). The ERP keeps its robots in its data file; the test puts the file back as it found it.
    /// </summary>
    [Collection("Stand-ins")]
    public class ErpJobsTests
    {
        static readonly string Run_dir = Environment.GetEnvironmentVariable("STANDIN_RUN_DIR") ?? "/tmp/standins";
        static readonly string Erp_file = Path.Combine(Run_dir, "priority_robots.json");
        static int Robot_serial => Eeprom_string_dictionary["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"];
        static int Mainboard_serial => Eeprom_string_dictionary["API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER"];

        static void Rk()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            StandIns.Wait_until(() => !Manager.Robot_get_setting_enable, 20000); // the library's own reading of all settings
        }

        /// <summary>Runs the job; returns its message and what the robot stand-in received meanwhile.</summary>
        static (string message, string received) Replace_mainboard(string serial)
        {
            string log = Path.Combine(Run_dir, "rk.log");
            int mark = File.ReadAllText(log).Length;
            using (var done = new Published<MainboardReplecementEvent>())
            {
                Manager.Robot_mainboard_replacement(serial);
                return (done.Last(timeout_ms: 0)?.Message, File.ReadAllText(log).Substring(mark));
            }
        }

        [Fact]
        public void Mainboard_replacement_tells_the_erp_the_new_board_and_writes_the_robot_serial_number_to_it()
        {
            Rk();
            string erp = File.ReadAllText(Erp_file);
            try
            {
                // a new mainboard: its own serial number, no robot serial number yet
                Assert.True(Manager.Set_robot_eeprom_string(Mainboard_serial, "MB5000777"));
                Assert.True(Manager.Set_robot_eeprom_string(Robot_serial, "NEWBOARD"));

                var unknown = Replace_mainboard("RK5999999"); // a serial number the ERP does not know
                Assert.Equal("Replacement procedure was: Unsuccessful" + Environment.NewLine + "No Data Found", unknown.message);
                Assert.DoesNotContain("rx id 23 ", unknown.received); // nothing written to the robot
                Assert.Equal(erp, File.ReadAllText(Erp_file));

                var (message, received) = Replace_mainboard("RK5000123");
                Assert.StartsWith("Mainboard Replacement procedure Finished Successfully.", message);
                Assert.Contains("1. Wire Calibration.", message);
                JObject robot = (JObject)JObject.Parse(File.ReadAllText(Erp_file))["Robots"]["RK5000123"];
                Assert.Equal("MB5000777", (string)robot["MainboardSerialNumber"]);
                Assert.Equal("204", (string)robot["SoftwareVersionId"]); // the ERP's software for an RK mainboard version 4
                Assert.Matches(@"rx id 7 ids .. .. data \[..-..-FE-00-00-00-CC\]", received); // the software version id 204 set
                // the job reads all strings back at its end
                Assert.Equal("RK5000123", Manager.Get_robot_eeprom_string_value_by_id(Robot_serial));
                Assert.Equal("MB5000777", Manager.Get_robot_eeprom_string_value_by_id(Mainboard_serial));
                Assert.Equal("RK5000123", Manager.Get_robot_info().Robot_serial_number);
            }
            finally
            {
                Manager.Set_robot_eeprom_string(Mainboard_serial, "MB5000456");
                Manager.Set_robot_eeprom_string(Robot_serial, "RK5000123");
                File.WriteAllText(Erp_file, erp);
            }
        }

        [Fact]
        public void An_rx_robot_mainboard_replacement_tells_the_erp_its_board_serial_number()
        {
            StandIns.Connect_robot(StandIns.RX_PORT, RobotType.RX_robot);
            string erp = File.ReadAllText(Erp_file);
            try
            {
                Assert.True(Manager.Set_robot_eeprom_string(Mainboard_serial, "MB3000777")); // a new mainboard
                using (var done = new Published<MainboardReplecementEvent>())
                {
                    Manager.Robot_mainboard_replacement("RX3000123");
                    Assert.StartsWith("Mainboard Replacement procedure Finished Successfully.", done.Last(timeout_ms: 0)?.Message);
                }
                Assert.Equal("MB3000777", (string)JObject.Parse(File.ReadAllText(Erp_file))["Robots"]["RX3000123"]["MainboardSerialNumber"]);
                Assert.Equal(RobotType.RX_robot, Manager.Check_robot_type_vs_priority()); // the connected robot's serial number
            }
            finally
            {
                Manager.Set_robot_eeprom_string(Mainboard_serial, "MB3000456");
                File.WriteAllText(Erp_file, erp);
            }
        }
    }
}
