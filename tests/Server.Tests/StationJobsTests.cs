using System.Collections.Generic;
using System.Linq;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>Jobs 13 and 14: the test station, the docking station and the multimeter through Manager, against their stand-ins.</summary>
    [Collection("Stand-ins")]
    public class StationJobsTests
    {
        private static TestDeviceType Device(DeviceType type) => new TestDeviceType { Device_type = type, Connection_type = ConnectionType.Serial_port };

        /// <summary>Station replies are decoded with the robot's message names, so a robot is connected first (protocol.md 2.3).</summary>
        private static void Add(DeviceType type, string port)
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            Manager.Release_device(type, ConnectionType.Serial_port);
            Manager.Add_new_device(type, ConnectionType.Serial_port, RobotType.None, port);
        }

        private static long[] Response(List<ResponseInfoType> response_info, int message_id, int count)
            => response_info[message_id].api_parameters.Take(count).Select(p => p.parameter).ToArray();

        [Fact]
        public void Test_station_sets_garden_motors_leds_pistons_and_relays_and_reports_them()
        {
            Add(DeviceType.Ate, StandIns.ATE_PORT);
            using (var responses = new Published<DeviceResponseEvent>())
            {
                Assert.True(Manager.Set_garden_parameters(AteAPI.GardenType.A, AteAPI.GardenLength.Three_hundred_meter, AteAPI.WireThickness.Two_ohm));
                Assert.True(Manager.Motor_parameters(AteAPI.MotorDirection.Forward, AteAPI.MotorDirection.Backwards, 30, 40));
                Assert.True(Manager.Led_state((int)AteAPI.AteLeds.Led_3, true));
                Assert.True(Manager.Switch_pneumatic_pistons(AteAPI.PneumaticPistons.Pneumatic_pistons_3, true));
                Assert.True(Manager.Switch_high_amper_relay(AteAPI.HighAmperRelays.Relay_2, true));
                Assert.True(Manager.Switch_output_relay(AteAPI.OutputRealys.Relay_3_3v_1a, true));
                Assert.True(Manager.Garden_dirct(true));
                Assert.True(Manager.Get_ate_parameter());

                // garden A open, B closed, last garden A, mainboard 2, 6 V over 2 + 2 ohm x 4 = 600 mA
                Assert.Equal(new long[] { 1, 0, 1, 2 }, Response(responses.Last(e => e.Device_type == DeviceType.Ate).Response_info, 22, 4));
                Assert.InRange(Manager.Get_miscellaneous_result(Device(DeviceType.Ate), 4), 595, 605);
            }

            // what the station now drives, read back through its A2d: LEDs, pistons, high-current relays, output relays, motors, inverse flag
            Assert.True(Manager.Device_send_api_message(Device(DeviceType.Ate), 1, new List<byte> { 0xFF }, true));
            int[] a2d = Manager.Ate_api.A2d_parameters;
            // an earlier command's late answer can end the wait before the A2d reply is decoded
            Assert.True(StandIns.Wait_until(() => a2d.Skip(2).Take(6).SequenceEqual(new[] { 2, 4, 2, 4, 1 << 8 | 30, 2 << 8 | 40 }), 2000));
            Assert.Equal(1, a2d[13]);

            Assert.True(Manager.Set_garden_parameters(AteAPI.GardenType.A, AteAPI.GardenLength.Three_hundred_meter, AteAPI.WireThickness.Two_ohm, open: false));
            Assert.True(Manager.Get_ate_parameter());
            Assert.Equal(0, Manager.Get_miscellaneous_result(Device(DeviceType.Ate), 0));
        }

        [Fact]
        public void Test_station_commands_report_failure_when_the_station_does_not_answer()
        {
            Add(DeviceType.Ate, "/dev/ttyUSB99"); // a port no station is on
            try
            {
                Assert.False(Manager.Switch_output_relay(AteAPI.OutputRealys.Relay_5v_1a, true));
            }
            finally
            {
                Add(DeviceType.Ate, StandIns.ATE_PORT);
            }
        }

        [Fact]
        public void Docking_station_takes_a_signal_type_and_reports_it_and_the_multimeter_reports_its_current()
        {
            Add(DeviceType.Docking_station, StandIns.DOCKING_PORT);
            Add(DeviceType.Mulitimeter, StandIns.MULTIMETER_PORT);
            using (var responses = new Published<DeviceResponseEvent>())
            {
                Assert.True(Manager.Docking_station_Set_signal_type(DockingStationAPI.WireSignalType.Signal_type_3));
                Assert.True(Manager.Get_docking_station_parameters());

                long[] station = Response(responses.Last(e => e.Device_type == DeviceType.Docking_station).Response_info, 22, 4);
                Assert.Equal(new long[] { 3, 1 }, station.Take(2));     // signal type 3, wire loop closed
                Assert.InRange(station[2], 1100, 1300);                  // 400 mA per signal type step
                Assert.InRange(station[3], 27000, 29000);                // supply mV
            }

            Assert.True(Manager.Device_send_api_message(Device(DeviceType.Mulitimeter), 1, new List<byte> { 0xFF }, true));
            Assert.InRange(Manager.Get_A2d_result(Device(DeviceType.Mulitimeter), 0), 1300, 1700);
        }

        [Fact]
        public void Multimeter_message_it_does_not_answer_reports_failure()
        {
            Add(DeviceType.Mulitimeter, StandIns.MULTIMETER_PORT);

            Assert.False(Manager.Device_send_api_message(Device(DeviceType.Mulitimeter), 2, new List<byte>(), true)); // telemetry: a robot's message
        }
    }
}
