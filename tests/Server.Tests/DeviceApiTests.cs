using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading;
using Server;
using Xunit;

namespace Server.Tests
{
    /// <summary>
    /// Frame layer of the device APIs (protocol.md 2), run through the API's own outgoing and incoming threads
    /// against an in-memory link: no port is opened.
    /// </summary>
    public class DeviceApiTests
    {
        /// <summary>
        /// Link stand-in: records what the outgoing thread writes and hands bytes to the incoming thread.
        /// </summary>
        private class MemoryLink : CommunicationType
        {
            public readonly List<byte[]> Written = new List<byte[]>();
            public readonly AutoResetEvent Written_event = new AutoResetEvent(false);
            private readonly AutoResetEvent incoming_event;

            public MemoryLink(AutoResetEvent incoming_auto_reset_event)
            {
                incoming_event = incoming_auto_reset_event;
                Incomming_buffer = new byte[COM_INCOMING_BUFFER_BYTES_NUMBER_MAX];
                Incoming_byte_auto_reset_event = new AutoResetEvent(false);
            }

            public void Receive(byte[] frame)
            {
                foreach (byte b in frame)
                {
                    Incomming_buffer[Receive_buffer_cyclic_index] = b;
                    Receive_buffer_cyclic_index = (Receive_buffer_cyclic_index + 1) % COM_INCOMING_BUFFER_BYTES_NUMBER_MAX;
                }
                incoming_event.Set();
            }

            public override bool Write(byte[] packet, int offset, int count)
            {
                lock (Written)
                    Written.Add(packet.Skip(offset).Take(count).ToArray());
                Written_event.Set();
                return true;
            }

            public override bool Is_open() { return true; }
            public override string Get_port_name() { return "memory"; }
            public override List<string> Get_ports_name() { return new List<string>(); }
            public override List<string> Get_available_port_names() { return new List<string>(); }
            public override void Add_new_locked_comport(string port_name) { }
            public override bool Try_open() { return true; }
            public override bool Open(int max_connection_retry = 5, bool send_wakeup_byte = false) { return true; }
            public override bool Close([CallerMemberName] string caller_name = null) { return true; }
            public override void Update_port_name(string port_name) { }
            public override void Update_port_baudrate(int baud_rate) { }
            public override bool Update_port_parameters(string port_name, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type) { return true; }
            public override bool Update_port_parameters(string port_name, int baud_rate) { return true; }
            public override bool Is_buffer_empty() { return true; }
            public override byte[] Read_all() { return new byte[0]; }
            public override byte Read_byte() { return 0; }
            public override void Discard_in_buffer() { }
            public override int Bytes_to_read() { return 0; }
            public override void Dtr_enable(bool enable) { }
        }

        // protocol.md 2.4: one's complement of the 8-bit sum of every byte before the checksum
        private static byte Protocol_check_sum(byte[] frame, int length)
        {
            int sum = 0;
            for (int i = 0; i < length - 1; i++)
                sum += frame[i];
            return (byte)((sum & 0xFF) ^ 0xFF);
        }

        private static byte[] Frame(params byte[] bytes_without_check_sum)
        {
            byte[] frame = bytes_without_check_sum.Concat(new byte[] { 0 }).ToArray();
            frame[frame.Length - 1] = Protocol_check_sum(frame, frame.Length);
            return frame;
        }

        private static RsAPI Connected_robot(out MemoryLink link)
        {
            RsAPI robot = new RsAPI(GlobalVariables.ConnectionType.No_connection);
            Manager.Devices[(int)GlobalVariables.DeviceType.Robot] = robot;     // message names are resolved through Devices[0]
            link = new MemoryLink(robot.Incoming_auto_reset_event);
            robot.Communication_device = link;
            return robot;
        }

        [Fact]
        public void Eeprom_param_get_request_has_header_length_and_checksum()
        {
            RsAPI robot = Connected_robot(out MemoryLink link);

            robot.Robot_get_eeprom_param(0x0123);

            Assert.True(link.Written_event.WaitOne(2000), "nothing written");
            byte[] frame = link.Written.Single();
            Assert.Equal(0xAA, frame[0]);
            Assert.Equal(10, frame[1]);                 // LEN counts start byte and checksum
            Assert.Equal(frame.Length, frame[1]);
            Assert.Equal(0x1E, frame[2]);               // request packet type
            Assert.Equal(6, frame[3]);                  // Eeprom_param_get
            Assert.Equal(new byte[] { 0x01, 0x23, 0xFE }, frame.Skip(6).Take(3).ToArray());
            Assert.Equal(Protocol_check_sum(frame, frame.Length), frame[frame.Length - 1]);

            // protocol.md 11: the same request with packet ids 12 34
            Assert.Equal(0xBF, GlobalFunctions.Check_sum(new byte[] { 0xAA, 0x0A, 0x1E, 0x06, 0x12, 0x34, 0x01, 0x23, 0xFE }, 10));
        }

        [Fact]
        public void Reply_frames_fill_response_info_and_robot_info()
        {
            RsAPI robot = Connected_robot(out MemoryLink link);
            RobotAPI.Requested_eeprom_param_index = 0x0123;

            robot.Api_params_returned.Reset();
            link.Receive(Frame(0xAA, 0x0B, 0x1F, 0x06, 0x12, 0x34, 0x00, 0x00, 0x01, 0xF4));   // Eeprom_param_get answer, 500
            Assert.True(robot.Api_params_returned.WaitOne(2000), "reply not decoded");
            Assert.Equal(500, robot.Response_info[6].api_parameters[0x0123].parameter);
            Assert.Equal(500, RobotAPI.Requested_eeprom_param_value);
            Assert.Equal(new byte[] { 0, 0 }, robot.Response_info[6].packet_id);     // short frames carry no indication bytes

            robot.Api_params_returned.Reset();
            link.Receive(new byte[] { 0xAA, 0x0A, 0x1F, 0x0F, 0x01, 0x03, 0x01, 0x02, 0x04, 0x12 });     // protocol.md 11: RS configuration answer
            Assert.True(robot.Api_params_returned.WaitOne(2000), "configuration not decoded");
            Assert.Equal(3, Manager.Robot_info.Software_configuration_id);
            Assert.Equal(0x0102, Manager.Robot_info.Software_release_id);
            Assert.Equal(4, Manager.Robot_info.Mainboard_version);
            Assert.Equal(0x0102, robot.Response_info[15].api_parameters[2].parameter);
        }

        [Fact]
        public void Frame_with_wrong_checksum_is_dropped()
        {
            RsAPI robot = Connected_robot(out MemoryLink link);
            RobotAPI.Requested_eeprom_param_index = 7;
            robot.Response_info[6].api_parameters[7].parameter = 1;

            byte[] bad = Frame(0xAA, 0x0B, 0x1F, 0x06, 0x12, 0x34, 0x00, 0x00, 0x02, 0xBC);
            bad[bad.Length - 1]++;
            robot.Api_params_returned.Reset();
            link.Receive(bad);
            Assert.False(robot.Api_params_returned.WaitOne(500), "frame with a wrong checksum was decoded");
            Assert.Equal(1, robot.Response_info[6].api_parameters[7].parameter);

            // the parser is back in step: the next good frame is decoded
            link.Receive(Frame(0xAA, 0x0B, 0x1F, 0x06, 0x12, 0x34, 0x00, 0x00, 0x02, 0xBC));
            Assert.True(robot.Api_params_returned.WaitOne(2000), "good frame after a bad one not decoded");
            Assert.Equal(700, robot.Response_info[6].api_parameters[7].parameter);
        }

        [Fact]
        public void Docking_station_parameters_reply_fills_miscellaneous_slot()
        {
            Connected_robot(out MemoryLink robot_link);
            DockingStationAPI station = new DockingStationAPI(GlobalVariables.ConnectionType.No_connection);
            MemoryLink link = new MemoryLink(station.Incoming_auto_reset_event);
            station.Communication_device = link;

            bool result = false;
            Thread request = new Thread(() => result = station.Get_docking_station_parameters());
            request.Start();
            Assert.True(link.Written_event.WaitOne(2000), "nothing written");
            Assert.Equal(new byte[] { 0xAA, 0x09, 0x1E, 0x16, 0x00, 0x00, 0x00, 0x46, 0xD2 }, link.Written.Single());     // protocol.md 11

            Thread.Sleep(20);
            link.Receive(new byte[] { 0xAA, 0x0F, 0x1F, 0x16, 0x00, 0x00, 0x00, 0x46, 0x02, 0x01, 0x04, 0xB0, 0x6D, 0x60, 0x47 });
            Assert.True(request.Join(3000));
            Assert.True(result, "no acknowledge");
            Assert.Equal(new long[] { 2, 1, 1200, 28000 }, station.Response_info[22].api_parameters.Take(4).Select(p => p.parameter).ToArray());
        }

        /// <summary>An RK robot's decoders, without its constructor, which would replace the connected RK robot's shared tables.</summary>
        private static RkAPI Rk_decoders()
        {
            Connected_robot(out MemoryLink link);
            var rk = (RkAPI)FormatterServices.GetUninitializedObject(typeof(RkAPI));
            rk.Response_info = Enumerable.Range(0, 37).Select(id => new GlobalVariables.ResponseInfoType { api_message_id = id }).ToList();
            return rk;
        }

        [Fact]
        public void Rk_special_information_reads_its_values_after_the_type_byte()
        {
            RkAPI rk = Rk_decoders();
            byte[] frame = Frame(0xAA, 0x01, 0x00, 0x0E, 0x1F, 0x1C, 0x12, 0x34, 0x02, 0x00, 0x05, 0xFF, 0xFF);   // type 2: 5, -1
            rk.Analyze_incoming_special_information_message(frame, frame.Length, 0x1F, 0x1C, 0x12, 0x34);
            Assert.Equal(new long[] { 2, 2, 5, -1 }, rk.Response_info[28].api_parameters.Take(4).Select(p => p.parameter));
        }

        [Fact]
        public void Rk_telemetry_shorter_than_the_full_size_leaves_the_fields_it_lacks_at_their_defaults()
        {
            RkAPI rk = Rk_decoders();
            var info = Manager.Robot_info;
            var identity = (info.Software_release_id, info.Software_test_id, info.Model_id);
            byte[] packet = new byte[512];      // the parser's buffer: 184 bytes received, fields up to offset 182
            packet[182] = 1;                    // lift_press_state
            rk.Analyze_incoming_telemetry_message(packet, 184, 0x1F, 2, 0, 0);
            (info.Software_release_id, info.Software_test_id, info.Model_id) = identity;
            Assert.Equal(1, rk.Response_info[2].api_parameters[98].parameter);
            Assert.Equal(-1, rk.Response_info[2].api_parameters[100].parameter);    // battery_percent, offset 185
        }

        [Theory]
        [InlineData(typeof(RkAPI))]
        [InlineData(typeof(AteAPI))]
        public void Drive_motor_test_command_carries_one_byte_per_direction_and_pwm(Type device)
        {
            var api = (RobotAPI)FormatterServices.GetUninitializedObject(device);
            var bits = GlobalVariables.BIT_table;
            GlobalVariables.BIT_table = bits ?? new List<GlobalVariables.BIT>();     // the RK catalogue lists the BIT table's RK tests
            var drive_motor = api.Build_api_messages().Single(m => m.Name == "drive_motor");
            GlobalVariables.BIT_table = bits;
            int[] values = { 1, 30, 2, 40 };
            for (int i = 0; i < 4; i++)
                drive_motor.Parameters[i].Calculated_value = values[i];
            string parameters = Manager.Get_testing_param_to_change(24, drive_motor);
            Assert.Equal(values, GlobalFunctions.Convert_db_complex_string_to_list(parameters).SelectMany(range => range.range2));
        }
    }
}
