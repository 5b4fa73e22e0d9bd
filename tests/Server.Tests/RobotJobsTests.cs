using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The robot jobs as a client runs them: calls on Manager, results from return values, Publisher events, files and
    /// what the device stand-ins received (their logs in /tmp/standins list every request as "rx id ...").
    /// </summary>
    [Collection("Stand-ins")]
    public class RobotJobsTests : IDisposable
    {
        readonly List<BaseEventArgs> published = new List<BaseEventArgs>();

        public RobotJobsTests() => Publisher.Instance.Raise_custom_event += Record;
        public void Dispose() => Publisher.Instance.Raise_custom_event -= Record;
        void Record(object sender, BaseEventArgs e) { lock (published) published.Add(e); }
        List<T> Published<T>() where T : BaseEventArgs { lock (published) return published.OfType<T>().ToList(); }

        T Wait_for<T>(Func<T, bool> match, int timeout_ms = 10000) where T : BaseEventArgs
        {
            T found = null;
            Assert.True(StandIns.Wait_until(() => (found = Published<T>().FirstOrDefault(match)) != null, timeout_ms), "no matching " + typeof(T).Name);
            return found;
        }

        /// <summary>Runs the action and returns what the stand-in of that kind received meanwhile and wait_ms after.</summary>
        static string Received(Action action, string kind = "rk", int wait_ms = 300)
        {
            int mark = File.ReadAllText("/tmp/standins/" + kind + ".log").Length;
            action();
            Thread.Sleep(wait_ms);
            return File.ReadAllText("/tmp/standins/" + kind + ".log").Substring(mark);
        }

        RobotConfigurationInfo Rk() => Connect(StandIns.RK_PORT, RobotType.RK_robot, "RK5000123");

        /// <summary>Connects the robot (releasing the other robot's port first, as a client does) and waits until the library
        /// has started its communication and read all the robot's settings, so that the test's requests do not cross its own.</summary>
        RobotConfigurationInfo Connect(string port, RobotType type, string serial)
        {
            bool change = Manager.Get_robot_info()?.Robot_type != type;
            if (change && Manager.Robot_api != null)
            {
                StandIns.Wait_for_settings_read();
                Manager.Release_device(DeviceType.Robot, ConnectionType.Serial_port);
            }
            StandIns.Connect_robot(port, type);
            if (change)
                Wait_for<CalibrationStateEvent>(e => true, 40000); // an SD-card transfer pauses the connection thread for 25 s
            StandIns.Wait_for_settings_read();
            Assert.True(StandIns.Wait_until(() => Manager.Get_robot_info()?.Robot_serial_number == serial), "serial number of " + type);
            Thread.Sleep(200);
            lock (published) published.Clear();
            return Manager.Get_robot_info();
        }

        // ---------------------------------------------------------------- 1. start and announce a client

        [Fact]
        public void A_first_start_writes_default_settings_and_the_next_start_keeps_what_the_client_saved()
        {
            var before = Manager.Get_server_settings();
            string saved = "57600|" + StandIns.RS_PORT + "," + StandIns.RK_PORT + "|True";
            try
            {
                Assert.Equal("19200|COM1|False", Start_client_again(saved, first_start: true));
                Assert.Equal(saved, Start_client_again("57600||True"));
                Assert.Equal("57600|COM1|True", Start_client_again(null)); // an empty port list saved: a port is put back
            }
            finally
            {
                Manager.Set_server_settings(before);
            }
        }

        /// <summary>A new start of the client program: a fresh Manager in an application domain of the same name (so the
        /// same user settings file) reads its server settings, then saves "baud|ports|feet" when given.</summary>
        static string Start_client_again(string save, bool first_start = false)
        {
            var domain = AppDomain.CreateDomain(AppDomain.CurrentDomain.FriendlyName, null, AppDomain.CurrentDomain.SetupInformation);
            domain.SetData("save", save);
            domain.SetData("first start", first_start);
            domain.DoCallBack(Read_and_save_server_settings);
            string read = (string)domain.GetData("read");
            AppDomain.Unload(domain);
            return read;
        }

        static void Read_and_save_server_settings()
        {
            var domain = AppDomain.CurrentDomain;
            if ((bool)domain.GetData("first start")) // no user settings yet (Mono keeps them in <company>/<domain>_<evidence>/user.config)
                foreach (string company in Directory.GetDirectories(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)))
                    foreach (string folder in Directory.GetDirectories(company, domain.FriendlyName + "_*"))
                        File.Delete(Path.Combine(folder, "user.config"));
            var settings = Manager.Get_server_settings();
            domain.SetData("read", string.Join("|", settings.update_version_baud_rate, string.Join(",", settings.Last_used_com_ports), settings.distance_format_feet));
            string[] save = ((string)domain.GetData("save"))?.Split('|');
            if (save != null)
                Manager.Set_server_settings(new ServerSettingsInfo { update_version_baud_rate = save[0], distance_format_feet = bool.Parse(save[2]),
                    Last_used_com_ports = save[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList() });
        }

        [Theory]
        [InlineData(ClientType.Robotools, (UserType)0, 0)] // release software versions
        [InlineData(ClientType.Robotools, UserType.Beta, 4)] // beta versions for beta users
        [InlineData(ClientType.Devtools, (UserType)0, 4)] // developer tools always see the beta versions
        public void The_client_and_user_type_choose_the_software_versions_offered(ClientType client, UserType user, int rk_test_id)
        {
            try
            {
                Manager.Set_user_type(user);
                Manager.Client_up(client, "tests", "1.0", 1);
                Manager.Check_network_connection();
                Assert.Equal(rk_test_id, Manager.Get_software_version_table().Single(v => v.Robot_type == (int)RobotType.RK_robot).software_version_test_id);
            }
            finally
            {
                Manager.Set_user_type(0);
                Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            }
        }

        // ---------------------------------------------------------------- 2. find and connect a robot

        [Theory]
        [InlineData(StandIns.RK_PORT, RobotType.RK_robot, "rk", "RK5000123")] // long replies
        [InlineData(StandIns.RS_PORT, RobotType.RS_robot, "rs", "RS1000123")] // short replies
        public void A_robot_is_found_on_its_port_and_found_again_after_it_stopped_answering(string port, RobotType type, string kind, string serial)
        {
            Connect(port, type, serial);
            string pid = File.ReadAllText("/tmp/standins/" + kind + ".standin.pid").Trim();
            Process.Start("kill", "-STOP " + pid).WaitForExit();
            try
            {
                Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == RobotType.None, 40000); // checked every 2 s, but an SD-card transfer pauses the checks for 25 s
                Assert.Null(Manager.Get_robot_info());
            }
            finally
            {
                Process.Start("kill", "-CONT " + pid).WaitForExit();
            }
            Wait_for<ConnectedRobotChangeEvent>(e => e.Robot_type == type);
            Wait_for<CalibrationStateEvent>(e => true); // communication started again
            // its search finds the robot once per serial device (see StandIns.Connect_robot): the next test's search must not cross those rounds
            StandIns.Wait_until(() => { int found = Published<CalibrationStateEvent>().Count; Thread.Sleep(1500); return Published<CalibrationStateEvent>().Count == found; }, 30000);
            Assert.Equal(serial, Manager.Get_robot_info().Robot_serial_number);
        }

        [Fact]
        public void The_port_list_names_the_robot_ports_and_closing_or_changing_the_port_moves_the_traffic()
        {
            Rk();
            Manager.Get_all_ports();
            var ports = Wait_for<ServerSettingEvent>(e => e.Server_com_ports != null).Server_com_ports;
            Assert.Contains(StandIns.RK_PORT, ports);
            Assert.Contains(StandIns.RS_PORT, ports);
            try
            {
                Manager.Close_com_port(true);
                Assert.DoesNotContain("rx id 5 ", Received(() => Assert.False(Manager.Robot_dummy())));
                Manager.Close_com_port(false);
                Assert.Contains("rx id 5 ", Received(() => Assert.True(Manager.Robot_dummy())));
                Manager.Change_com_port(DeviceType.Robot, StandIns.RS_PORT);
                Assert.Contains("rx id 5 ", Received(() => Manager.Robot_dummy(), "rs"));
            }
            finally
            {
                Manager.Change_com_port(DeviceType.Robot, StandIns.RK_PORT);
                Manager.Close_com_port(false);
            }
            Assert.True(StandIns.Wait_until(() => Manager.Get_robot_info()?.Robot_type == RobotType.RK_robot));
        }

        [Fact]
        public void A_search_on_an_empty_port_name_is_ignored()
        {
            Rk();
            Manager.Find_robot(true, "");
            Assert.Empty(Published<ConnectedRobotChangeEvent>());
            Assert.Equal(RobotType.RK_robot, Manager.Get_robot_info()?.Robot_type);
        }

        // ---------------------------------------------------------------- 3. robot live data

        [Fact]
        public void The_robot_info_telemetry_and_analog_readings_come_from_the_robot()
        {
            var info = Rk(); // the stand-in's configuration: software configuration 3, release 0x0102, mainboard 4, model 0x10, monitor 0x0203
            Assert.Equal(new[] { 3, 0x0102, 4, 0x10, 0x0203 }, new[] { info.Software_configuration_id, info.Software_release_id, info.Mainboard_version, info.Model_id, info.Monitor_release_id });
            Assert.Equal("MB5000456", info.Mainboard_serial_number);
            Assert.True(Manager.Get_robot_telemetry());
            Manager.Robot_enable_analog_data(false, 0); // one reading now
            var telemetry = Wait_for<TelemetryResponseEvent>(e => true);
            var analog = Wait_for<AnalogDataResponseEvent>(e => true);
            Assert.InRange(telemetry.Response_info[2].api_parameters[telemetry.Telemetry_data_dictionary["battery_voltage"]].parameter, 21000, 25200);
            Assert.InRange(analog.Response_info[1].api_parameters[analog.Analog_data_dictionary["battery_volt"]].parameter, 21000, 25200);
        }

        [Theory]
        [InlineData("button", 0, "258")] // a status message: button 2 pressed, message 0x100 + 2
        [InlineData("overcurrent", 1, "6")] // a system failure: drive overcurrent is failure 6
        [InlineData("stop", 2, "1")] // a stop reason: mowing (mode 2) stopped by the user, reason 1
        public void Robot_user_messages_become_notifications(string cause, int kind, string text)
        {
            Rk();
            Assert.True(StandIns.Wait_until(() => Robot_user_messages != null), "robot messages not loaded from SQL");
            Manager.Clear_notification();
            if (cause == "button")
                Manager.Robot_fake_button_press(2);
            else if (cause == "overcurrent")
                Manager.Robot_drive_motors_enable(1, 1, 120, 120);
            else
            {
                Manager.Robot_api_message("Automatic_operation", new List<uint> { 2, 0 });
                Manager.Robot_api_message("Automatic_operation", new List<uint> { 0, 0 });
            }
            Thread.Sleep(100);
            Manager.Robot_get_user_messages_enable(null, 0);
            Wait_for<UserNotificationEvent>(e => !e.Clear && new[] { e.Robot_message, e.System_failure, e.Stop_reason }[kind] == text);
        }

        // ---------------------------------------------------------------- 4. EEPROM parameters and strings

        [Fact]
        public void All_eeprom_parameters_with_their_defaults_and_the_strings_are_read_back_under_their_names()
        {
            Rk();
            Assert.True(Manager.Set_robot_eeprom_param(20, 77, wait_for_ack: true));
            Assert.True(Manager.Get_robot_eeprom_parameters());
            Assert.True(Manager.Get_robot_eeprom_parameters(get_default_params: true));
            var parameter = Eeprom_param_values.Single(p => p.Parameter_id == 20);
            Assert.Equal(77, parameter.Parameter_value);
            Assert.Equal((20 * 37 + 11) % 200, parameter.Parameter_default_value); // the stand-in's default rule
            Assert.Equal(parameter.Parameter_default_value, Manager.Get_robot_eeprom_parameter_value_by_index(20, get_default: true));
            Assert.True(Manager.Set_robot_eeprom_string(5, "tests@mail.example"));
            Assert.Equal("tests@mail.example", Manager.Get_robot_eeprom_string_value_by_id(5));
            Assert.Equal("API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP", Manager.Get_robot_eeprom_param_names()[55]);
            Assert.Equal("API_EEPROM_STRING_ID_GSM_EMAIL_USER_ADDRESS", Manager.Get_robot_eeprom_string_names()[5]);
        }

        [Fact]
        public void An_unknown_eeprom_parameter_reads_empty_and_is_published_without_a_name()
        {
            Rk();
            Assert.Equal(-1, Manager.Get_robot_eeprom_parameter_value_by_index(999));
            Assert.Equal("", Wait_for<EepromParameterResponseEvent>(e => e.Parameter_id == 999).Parameter_name);
        }

        [Fact]
        public void An_rs_robot_settings_read_completes_with_its_own_eeprom_parameters()
        {
            Connect(StandIns.RS_PORT, RobotType.RS_robot, "RS1000123");
            Manager.Robot_enable_get_settings();
            Assert.True(StandIns.Wait_until(() => Received_all_robot_settings, 30000), "settings not read");
            Assert.Equal(Enum.GetValues(typeof(RsAPI.EepromParameterId)).Cast<int>(), Eeprom_param_values.Select(p => p.Parameter_id)); // the robot's own list
        }

        [Fact]
        public void An_rc_robot_lawn_options_show_its_zones_from_its_eeprom()
        {
            Connect(StandIns.RC_PORT, RobotType.RC_robot, "RC2000123"); // the library reads every parameter the robot counts
            Manager.Get_lawn_options_data();
            var lawn = Wait_for<LawnOptionsResponseEvent>(e => true);
            Func<int, int> eeprom = id => (id * 37 + 11) % 200; // the stand-in's default rule
            DataRow main_zone = lawn.Lawn_options_table.Rows[0];
            Assert.Equal(new object[] { "Main Zone", "Active", Manager.Robot_api.Convert_area_robot_to_pc(eeprom(199)), (eeprom(226) + 100).ToString() },
                main_zone.ItemArray.Take(4));
            Assert.Equal((eeprom(484) + 1).ToString(), main_zone["Number 2"]);
            Assert.Equal(7, lawn.Lawn_options_table.Rows.Count);
            Assert.Equal(new TimeSpan(0, eeprom(79), 0), lawn.Lawn_options_info.inactive_hour_from_1);
            Assert.Equal((eeprom(233) & 0x02) == 2, lawn.Lawn_options_info.inactive_days[(int)Days.Monday]);
            Assert.True(lawn.Lawn_options_info.show_program_enable); // the stand-in counts 550 parameters
        }

        [Fact]
        public void An_rc_robot_takes_the_lawn_options_a_client_sends()
        {
            Connect(StandIns.RC_PORT, RobotType.RC_robot, "RC2000123");
            LawnOptionsInfo before = Manager.Robot_api.Get_lawn_options_info();
            var sent = new LawnOptionsInfo { program_enable = true, incative_time2_enable = true,
                inactive_hour_from_1 = new TimeSpan(7, 30, 0), inactive_hour_to_2 = new TimeSpan(22, 0, 0) };
            sent.inactive_days[(int)Days.Monday] = sent.inactive_days[(int)Days.Saturday] = true;
            sent.program_zones_enabled[(int)Zones.Zone_B] = true;
            try
            {
                Assert.True(Manager.Send_lawn_options_data(sent));
                Manager.Get_lawn_options_data();
                var info = Wait_for<LawnOptionsResponseEvent>(e => true).Lawn_options_info;
                Assert.Equal(sent.inactive_days, info.inactive_days);
                Assert.Equal(new[] { sent.inactive_hour_from_1, sent.inactive_hour_to_2 }, new[] { info.inactive_hour_from_1, info.inactive_hour_to_2 });
                Assert.Equal(sent.program_zones_enabled, info.program_zones_enabled);
                Assert.Equal(0x42, Manager.Get_robot_eeprom_parameter_value_by_index(233)); // Monday and Saturday, in the robot
            }
            finally
            {
                Manager.Send_lawn_options_data(before);
            }
        }

        // ---------------------------------------------------------------- 5. robot commands

        [Theory]
        [InlineData("reset", @"rx id 14 ")]
        [InlineData("dummy", @"rx id 5 ")]
        [InlineData("factory default", @"rx id 8 ids .. .. data \[01\]")]
        [InlineData("fake button", @"rx id 11 ids .. .. data \[03-FE\]")]
        [InlineData("mow motors", @"rx id 19 ids .. .. data \[00-0A-3C-01-46-02\]")]
        [InlineData("drive motors", @"rx id 24 ids .. .. data \[01-1E-01-28\]")]
        [InlineData("mow pwm", @"rx id 19 ids .. .. data \[00-00-00-00-FF-05-01-32\]")]
        [InlineData("drive pwm", @"rx id 24 ids .. .. data \[01-14-01-19\]")]
        [InlineData("remote control", @"rx id 26 ids .. .. data \[..-00-64-00-00\]")]
        [InlineData("date and time", @"rx id 29 ids .. .. data \[00-01-05-03-07-E8-02-0E-1E-0.\]")]
        [InlineData("gsm flag", @"rx id 7 ids .. .. data \[01-31-FE-00-00-00-01\]")]
        [InlineData("rom crc", @"rx id 34 ")]
        [InlineData("miscellaneous", @"rx id 22 ids 00 00 data \[00-03\]")]
        [InlineData("miscellaneous by number", @"rx id 22 ids 00 00 data \[00-03\]")] // a number where a name belongs
        [InlineData("raw api message", @"rx id 5 ")]
        [InlineData("raw api message without parameters", @"rx id 5 ")]
        [InlineData("ble name", @"data \[00-0F\][\s\S]*data \[00-10\]")]
        [InlineData("calibration state", @"rx id 3 ids 50 50 data \[00-02-02\][\s\S]*\[00-02-04\][\s\S]*\[00-02-05\]")]
        public void A_robot_command_reaches_the_robot_and_reports_its_result(string command, string request)
        {
            Rk();
            bool result = false;
            Assert.Matches(request, Received(() => result = Command(command)));
            Assert.True(result, command);
        }

        [Fact]
        public void An_rc_robot_takes_the_drive_motors_as_drive_motor_and_both_mow_motors()
        {
            Connect(StandIns.RC_PORT, RobotType.RC_robot, "RC2000123");
            Assert.Matches(@"rx id 24 ids .. .. data \[01-1E-01-28\]", Received(() => Manager.Robot_drive_motors_enable(1, 1, 30, 40), "rc"));
            Assert.Matches(@"rx id 19 ids .. .. data \[00-0A-3C-01-46-02\]", Received(() => Manager.Robot_mow_motors_enable(10, 60, 70, 1, 2), "rc"));
        }

        bool Command(string command)
        {
            switch (command)
            {
                case "reset": return Manager.Robot_reset(false, wait_for_ack: true);
                case "dummy": return Manager.Robot_dummy();
                case "factory default":
                    Manager.Robot_factory_default(RobotAPI.FactoryDefaultType.Factory_default_software, true, show_message_to_user: true);
                    return Wait_for<FactoryDefaultEvent>(e => true).Result;
                case "fake button": Manager.Robot_fake_button_press(3); return true;
                case "mow motors": Manager.Robot_mow_motors_enable(10, 60, 70, 1, 2); return true;
                case "drive motors": Manager.Robot_drive_motors_enable(1, 1, 30, 40); return true;
                case "mow pwm": Manager.Robot_set_mow_pwm(50, 1); return true;
                case "drive pwm": Manager.Robot_set_drive_pwm(20, 25, 1, 1); return true;
                case "remote control": Manager.Robot_remote_control(true, false, true, false, false); return true;
                case "date and time":
                    Manager.Set_robot_date_time(new DateTime(2024, 3, 5, 14, 30, 0));
                    Thread.Sleep(100);
                    long days = Manager.Get_robot_telemetry_by_index(Telemetry_data_dictionary["get_robot_current_date"], true);
                    Manager.Set_robot_date_time(); // back to the PC's clock
                    return days == (new DateTime(2024, 3, 5) - new DateTime(1970, 1, 1)).TotalDays;
                case "gsm flag":
                    bool set = Manager.Robot_set_gsm_enable_flag(true) && Manager.Get_robot_eeprom_parameter_value_by_index(305) == 1;
                    return Manager.Robot_set_gsm_enable_flag(false) && set;
                case "rom crc":
                    Manager.Robot_get_rom_crc();
                    int? crc = Wait_for<GeneralEvent>(e => e.Send_rom_crc).Rom_crc;
                    Manager.Robot_check_rom_crc();
                    var check = Wait_for<RomCrcTestEvent>(e => e.Is_connected);
                    return crc > 0 && check.Rom_crc == crc;
                case "miscellaneous": return Manager.Robot_miscellaneous("eeprom_param_id_number", new List<byte>(), wait_for_ack: true);
                case "miscellaneous by number": return Manager.Robot_miscellaneous("3", new List<byte>(), wait_for_ack: true);
                case "raw api message": return Manager.Robot_api_message("Dummy", new List<uint>(), wait_for_ack: true).Length == 7;
                case "raw api message without parameters": return Manager.Robot_api_message("Dummy", wait_for_ack: true).Length == 7;
                case "ble name": Manager.Robot_set_ble_name(); return true;
                case "calibration state":
                    Manager.Robot_check_calibration_state();
                    return Wait_for<CalibrationStateEvent>(e => true).Calibrations_state.Count(c => c.Value) == 3;
            }
            throw new ArgumentException(command);
        }

        // ---------------------------------------------------------------- 6. SD card

        [Fact]
        public void Sd_card_files_are_listed_read_and_deleted()
        {
            Rk();
            string name = "T" + DateTime.Now.ToString("HHmmssff") + ".TXT", path = Path.Combine("/tmp/standins/rk-sd", name), text = "zone=0 battery=25100\r\nstate=mowing\r\n";
            File.WriteAllText(path, text); // a file on the robot's card
            try
            {
                Manager.Get_sd_card_files_name();
                Assert.Equal(text.Length, Wait_for<SdCardEvent>(e => e.Command == SdCardCommand.Get_files_name && e.Files.Any(f => f.Name == name)).Files.Single(f => f.Name == name).Size);
                Thread.Sleep(500); // the list's closing END entry comes after the files: a content request before it would take it as content
                Manager.Get_sd_card_files_content(name);
                Assert.Equal(text, Wait_for<SdCardEvent>(e => e.Command == SdCardCommand.Get_file_content && e.Process_end).Content);
                Manager.Delete_sd_card_files(new List<string> { name });
                Assert.DoesNotContain(Wait_for<SdCardEvent>(e => e.Command == SdCardCommand.Delete_file).Files, f => f.Name == name);
                Assert.False(File.Exists(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        // ---------------------------------------------------------------- 7. logs

        [Fact]
        public void Operation_and_battery_logs_show_the_robot_rows_and_are_erased()
        {
            Rk();
            Manager.Robot_api_message("Automatic_operation", new List<uint> { 1, 0 }); // mowing, then stopped: an operation row
            Manager.Robot_api_message("Automatic_operation", new List<uint> { 0, 0 });
            Manager.Robot_api_message("Charge_prepare", new List<uint>()); // charging: a battery row
            Thread.Sleep(100);
            Assert.True(Manager.Get_robot_eeprom_parameters());
            Manager.Get_operation_log_data();
            var logs = Wait_for<OperationLogResponseEvent>(e => true);
            string today = DateTime.Now.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
            Assert.Contains(today, Dates(logs.Operation_events_log));
            Assert.Contains(today, Dates(logs.Battery_run_time_log));

            Manager.Erase_operation_log_data();
            Manager.Erase_battery_run_time_log_data();
            var erased = Published<OperationLogResponseEvent>().Last();
            Assert.All(Dates(erased.Operation_events_log).Concat(Dates(erased.Battery_run_time_log)), date => Assert.Equal("Not Set", date));
        }

        [Fact]
        public void An_rs_battery_log_shows_the_robot_values_and_its_erase_leaves_other_parameters()
        {
            Connect(StandIns.RS_PORT, RobotType.RS_robot, "RS1000123");
            long parameter_0 = Manager.Get_robot_eeprom_parameter_value_by_index(0);
            Assert.True(Manager.Set_robot_eeprom_param(43, 615, true));
            Assert.True(Manager.Get_robot_eeprom_parameters()); // a new read
            Manager.Get_operation_log_data();
            var logs = Wait_for<OperationLogResponseEvent>(e => true);
            Assert.Null(logs.Operation_events_log); // RsAPI has no operation events table
            Assert.Equal("10:15", logs.Battery_run_time_log.Rows[1]["Time"]);
            Assert.Equal(10, logs.Battery_run_time_log.Rows.Count);

            Manager.Erase_battery_run_time_log_data();
            var erased = Published<OperationLogResponseEvent>().Last().Battery_run_time_log;
            Assert.All(erased.Rows.Cast<DataRow>().SelectMany(row => row.ItemArray.Skip(1)), cell => Assert.Equal("Not Set", cell));
            Assert.Equal(parameter_0, Manager.Get_robot_eeprom_parameter_value_by_index(0));
        }

        static IEnumerable<string> Dates(DataTable log) => log.Rows.Cast<DataRow>().Select(row => row[1].ToString());

        // ---------------------------------------------------------------- 8. live debug

        [Fact]
        public void Live_debug_rows_are_filtered_and_saved_to_text_and_excel_files()
        {
            Rk();
            Assert.True(StandIns.Wait_until(() => Debug_info_Table != null), "debug rows not loaded from SQL");
            Manager.Set_robot_debug_misc_bitmap(0x15);
            Assert.Equal(0x15u, Manager.Get_debug_bitmap());
            string top = Path.Combine(Path.GetTempPath(), "debug-" + Guid.NewGuid().ToString("N")), folder = Path.Combine(top, "saved", "debug");
            Directory.CreateDirectory(Path.GetDirectoryName(folder));
            try
            {
                Manager.Init_debug_excel_param(); // a new debug session
                Manager.Save_debug_file(folder, "empty", true); // nothing logged yet
                Assert.Equal("There is no text file to save.", Wait_for<UpdateProgressBarEvent>(e => e.State == ProcesState.finish).Text);
                lock (published) published.Clear();
                Manager.Set_debug_parameters(start_debug: true);
                Manager.Add_debug_raw_data_filter(start_with: Environment.NewLine + "t="); // text rows only
                Wait_for<DebugEvent>(e => e.Is_text && e.Raw_data.StartsWith(Environment.NewLine + "t="));
                Wait_for<DebugEvent>(e => !e.Is_text && e.Raw_data == "");
                Manager.Add_debug_raw_data_filter(clear_all: true);
                int mark = Published<DebugEvent>().Count(e => !e.Is_text) + 1;
                Assert.True(StandIns.Wait_until(() => Published<DebugEvent>().Count(e => !e.Is_text) > mark));
                Manager.Add_debug_raw_data_filter(index: 3, is_enable: false); // binary rows without their fourth value
                Wait_for<DebugEvent>(e => !e.Is_text && e.Raw_data.Trim().Split(' ').Length == 7);
                Assert.True(StandIns.Wait_until(() => !Manager.Excel_file_empty), "no debug row matched the debug table"); // rows named by SQL go to the spreadsheet

                Manager.Save_debug_file(folder, "run", true);
                Assert.Equal("Text File Saved" + Environment.NewLine + "Excel File Saved", Wait_for<UpdateProgressBarEvent>(e => e.State == ProcesState.finish).Text);
                string text = File.ReadAllText(folder + "\\run.txt"), joined = folder + "\\run"; // the library joins with Windows separators
                Assert.StartsWith("Robot S/N RK5000123", text);
                Assert.Contains("100 1 1 ", text);
                Assert.True(File.Exists(Path.GetDirectoryName(joined) + "\\" + Path.GetFileName(joined) + ".xlsx"));
            }
            finally
            {
                Manager.Set_debug_parameters(start_debug: false);
                Manager.Add_debug_raw_data_filter(clear_all: true);
                Directory.Delete(top, true);
            }
        }

        [Fact]
        public void Shown_debug_values_of_one_time_stamp_share_one_selection_row()
        {
            bool excel = Manager.Enable_excel_file;
            Manager.Enable_excel_file = true;
            try
            {
                Manager.Init_debug_excel_param();
                foreach (string name in new[] { "Left", "Right" }) // two rows of one time, each with its own copy of the stamp
                    Manager.Add_debug_row_to_excel(new DebugInfoType { Debug_name = "Motors", Debug_row_number = 1, Time_stamp = new string("14:30:01".ToCharArray()),
                        Debug_data = { new DebugInfoType.DebugParametersType { Name = name, Value = "1", Show_param = true } } });
                var table = (DataTable)typeof(Manager).GetField("Debug_user_selection_table", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
                Assert.Equal(1, table.Rows.Count);
            }
            finally
            {
                Manager.Enable_excel_file = excel;
            }
        }
    }
}
