using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Server.API;
using Server.Events;
using Xunit;
using static Server.GlobalVariables;

namespace Server.Tests
{
    /// <summary>
    /// The jobs that rest on the SQL Server stand-in (stubs/SqlServerStandIn, seed.sql), called through Manager as a client
    /// calls them, with the device stand-ins running. The stand-in's databases keep what earlier runs wrote, so the tests
    /// look for their own rows.
    /// </summary>
    [Collection("Stand-ins")]
    public class DatabaseJobsTests : IDisposable
    {
        private const int RK_TEST_ID = 3, OPERATOR_CHECK_TEST_ID = 4, RK_BLADE_BIT_ID = 3;
        private readonly List<BaseEventArgs> events = new List<BaseEventArgs>();
        private readonly int renew_communication_retry = Manager.Renew_communication_retry;

        public DatabaseJobsTests()
        {
            Publisher.Instance.Raise_custom_event += Collect;
            // Should a files server or ERP check fail, Network_connection stays false and the background thread would run
            // Check_network_connection again next to the test's own call and fill Test_list twice over.
            Manager.Renew_communication_retry = 3;
        }

        public void Dispose()
        {
            Publisher.Instance.Raise_custom_event -= Collect;
            Manager.Renew_communication_retry = renew_communication_retry;
        }

        private void Collect(object sender, BaseEventArgs e)
        {
            lock (events) events.Add(e);
        }

        private T Last<T>() where T : BaseEventArgs
        {
            lock (events) return events.OfType<T>().LastOrDefault();
        }

        private static void Connect_sql()
        {
            Manager.Client_up(ClientType.Robotools, "tests", "1.0", 1);
            Manager.Check_network_connection();
            Assert.True(Manager.Remote_sql_server_connection, "no SQL server stand-in at sqlmain.example");
        }

        private static RobotConfigurationInfo Connect_robot_and_station()
        {
            var robot = StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            if (Manager.Ate_api == null) Manager.Add_new_device(DeviceType.Ate, ConnectionType.Serial_port, RobotType.None, StandIns.ATE_PORT);
            Connect_sql();
            return robot;
        }

        /// <summary>Runs a production test as the client does, answering Ok to each message it shows.</summary>
        private static TestState Run_test(int test_id)
        {
            var run = Manager.Start_test(test_id, station_name: "Bench 9");
            for (int i = 0; !run.Wait(100); i++)
            {
                Assert.True(i < 600, "test " + test_id + " did not end");
                if (Manager.Wait_for_user_response) Manager.User_response_ready(DialogsUserButton.Ok);
            }
            return Testing.Get_test_result().Test_state;
        }

        /// <summary>The results of a test read back through dbo.usp_GetTestResults, as Manager.Run_get_test_results_stored_procedure asks.</summary>
        private static Dictionary<string, object> Test_results(int test_id)
        {
            Manager.Database_api.Database_initial_catalog = "SW_TESTING";
            return ((SqlAPI)Manager.Database_api).Run_mars_stored_procedure("dbo.usp_GetTestResults",
                new Dictionary<string, object> { { "@TestID", test_id }, { "@RobotType", (int)RobotType.RK_robot }, { "@ClientID", (int)ClientType.Robotools } },
                new List<string> { "ClientTestResult", "ClientTestResultDetails" });
        }

        private static Test New_rk_station_test(int battery_min, int battery_max)
        {
            var test = new Test { Test_name = "Built test " + Guid.NewGuid().ToString("N"), Robot_type = RobotType.RK_robot, Robot_configuration = new List<int> { 1 },
                                  Required_loops = 1, Required_time = TimeSpan.FromMinutes(1), Show_in_tests = true, When_to_run = "Always" };
            test.Devices.Add(new TestDeviceType { Test_device_id = 1, Device_type = DeviceType.Robot, Robot_type = RobotType.RK_robot, Default_com = StandIns.RK_PORT, Connection_type = ConnectionType.Serial_port });
            test.Devices.Add(new TestDeviceType { Test_device_id = 2, Device_type = DeviceType.Ate, Default_com = StandIns.ATE_PORT, Connection_type = ConnectionType.Serial_port });
            var telemetry = new TestCommand { Command_id = 1, Loop_id = 1, Device_id = 1, Command_function = CommandFunctions.Api, Command_name = "Read telemetry",
                                              Api_message_id = (int)RkAPI.ApiMessageId.Telemetry, Pass_next_command = 2, Fail_next_command = "-1", Max_communication_retry = 3 };
            telemetry.Test_param_list.Add(new TestCommandParam { Command_id = 1, Result_index = (int)RkAPI.TelemetryIndex.battery_voltage, Result_name = "Battery voltage",
                                                                 Min_expected_value = battery_min, Max_expected_value = battery_max, Sampling_number = 1, Sampling_timeout = 5000, Max_retry = 1 });
            test.Test_commands.Add(telemetry);
            // station message 22 (Miscellaneous), type 74 = Ate_config_garden: garden B, 200 m, 1 ohm, open
            test.Test_commands.Add(new TestCommand { Command_id = 2, Loop_id = 1, Device_id = 2, Command_function = CommandFunctions.Api, Command_name = "Open garden B",
                                                     Api_message_id = 22, Api_message_type = 74, Parameters = "0,1,2,3=2,2,1,1", Pass_next_command = -1, Fail_next_command = "-1",
                                                     Pass_user_message = "Garden B is open", Max_communication_retry = 3 });
            return test;
        }

        // 16 and the SQL done-when: Manager, started as a client does, fills its lists from the stand-in.
        [Fact]
        public void Check_network_connection_fills_the_lists_from_the_sql_server()
        {
            Test_list = null;
            BIT_table = null;
            Software_version_table = null;

            Connect_sql();

            var rk_test = Test_list.Single(t => t.Test_id == RK_TEST_ID);
            Assert.Equal("Robot telemetry and station garden", rk_test.Test_name);
            Assert.Equal(new[] { "Robot", "Ate" }, rk_test.Devices.Select(d => d.Device_type.ToString()));
            Assert.Equal(new[] { "Read telemetry", "Open garden B" }, rk_test.Test_commands.Select(c => c.Command_name));
            Assert.Equal(new[] { "Battery voltage", "Mainboard temperature" }, rk_test.Test_commands[0].Test_param_list.Select(p => p.Result_name));
            Assert.Same(rk_test.Devices[1], rk_test.Test_commands[1].Device_type);

            var blade = BIT_table.Single(b => b.Robot_type == RobotType.RK_robot && b.Bit_id == RK_BLADE_BIT_ID);
            Assert.Equal(new[] { "Speed", "Duration" }, blade.Input_parameters.Select(p => p.Name));
            Assert.Equal(new[] { 512, 203 }, Software_version_table.Select(v => v.software_version_release_id));
            Assert.Equal(2, Last<ServerSettingEvent>().Software_version_table.Count);
            Assert.Equal(4, Robot_models_table.Count);
            Assert.Equal(3, Robot_edge_end_reasons.Count);
            Assert.Equal(2, Manager.Mails_configuration.Count);
        }

        // 16: the Get_*_table queries publish their tables, each in its own slot; Sql_get_current_identity.
        [Fact]
        public void Get_table_queries_publish_their_tables_and_the_current_identity_is_the_last_test_id()
        {
            Connect_sql();

            Manager.Get_language_table();
            Assert.Contains(Last<LanguageTableEvent>().Translations.Rows.Cast<DataRow>(), r => (string)r["German"] == "Verbinden");
            Manager.Get_stop_reasons_table();
            Assert.Equal(3, Last<LanguageTableEvent>().Stop_reasons.Rows.Count);
            Manager.Get_departure_disable_reasons_table();
            Assert.Equal(2, Last<LanguageTableEvent>().Departure_disable_reasons.Rows.Count);
            Manager.Get_robot_messages_table();
            Assert.Equal(5, Last<LanguageTableEvent>().Robot_messages.Rows.Count);
            Manager.Get_edge_end_reasons_table();
            Assert.Equal(3, Last<LanguageTableEvent>().Edge_end_reasons.Rows.Count);
            Manager.Get_edge_near_wire_end_reasons_table();
            Assert.Equal(2, Last<LanguageTableEvent>().Edge_near_wire_end_reasons.Rows.Count);
            Manager.Get_operation_stop_states_table();
            Assert.Equal(2, Last<LanguageTableEvent>().Operation_stop_states.Rows.Count);
            Manager.Get_operation_stop_event_types_table("[operation stop event type id], [German]");
            Assert.Equal("Störung", Last<LanguageTableEvent>().Operation_stop_event_types.Rows[1]["German"]);
            Manager.Get_software_version_table();
            Assert.Equal(2, Last<ServerSettingEvent>().Data_table.Rows.Count);

            // an id no row has: an empty table, published all the same
            Manager.Get_stop_reasons_table("*", " WHERE [stop reason id] = 99");
            Assert.Equal(0, Last<LanguageTableEvent>().Stop_reasons.Rows.Count);

            Assert.Equal(Test_list.Max(t => t.Test_id), Manager.Sql_get_current_identity("Test"));
        }

        [Fact]
        public void Sql_column_type_takes_a_plain_table_name_and_failed_queries_reach_the_caller()
        {
            Connect_sql();
            var sql = (SqlAPI)Manager.Database_api;
            sql.Database_initial_catalog = "SW_ROBOTOOLS";
            Assert.Equal("float", sql.Get_column_type("Translations", "Max Width"));
            Assert.ThrowsAny<Exception>(() => sql.Send_query("SELECT * FROM [No Such Table]"));
            Assert.ThrowsAny<Exception>(() => sql.Run_mars_stored_procedure("dbo.usp_NoSuchProcedure", new Dictionary<string, object>(), new List<string>()));
        }

        // 17: translations from the Translations table, and a new key written to it by the background thread.
        [Fact]
        public void Select_language_loads_its_translations_and_Add_language_key_reaches_the_database()
        {
            Connect_sql();
            Assert.True(Manager.Network_connection, "Get_selected_language and the translation thread need the network connection");
            try
            {
                Manager.Select_language(LanguagesType.German);
                Assert.Equal(LanguagesType.German, Last<SelectedLanguageChangedEvent>().Language);
                Assert.Equal("Verbinden", Languages_dictionary.Single(k => k.Key.Controller_name == "ConnectButton").Value);

                lock (events) events.Clear();
                Manager.Select_language(LanguagesType.German);   // the language in use: nothing to do
                Assert.Null(Last<SelectedLanguageChangedEvent>());

                int Rows(TranslationRowType key)
                {
                    Manager.Get_language_table("*", " WHERE [English] = '" + key.Source_string + "'");
                    return Last<LanguageTableEvent>().Translations.Rows.Count;
                }
                var first = new TranslationRowType("Mow height " + Guid.NewGuid().ToString("N"), "MowHeightLabel", 150, "Normal", "Segoe UI", "Normal", "Normal", 12, 0);
                var second = new TranslationRowType("Mow days " + Guid.NewGuid().ToString("N"), "MowDaysLabel", 150, "Normal", "Segoe UI", "Normal", "Normal", 12, 0);
                // the thread adds each key to Languages_dictionary once it has written it (Database_api is not shared while it writes)
                Manager.Add_language_key(first);
                Assert.True(StandIns.Wait_until(() => Languages_dictionary.ContainsKey(first)), "the translation thread did not take the key");
                Manager.Add_language_key(first);                  // a key already there is not added twice
                Manager.Add_language_key(second);                 // keys added later are written too
                Assert.True(StandIns.Wait_until(() => Languages_dictionary.ContainsKey(second)), "the translation thread did not take the later key");
                Assert.Equal(1, Rows(first));
                Assert.Equal(1, Rows(second));
            }
            finally
            {
                Manager.Select_language(LanguagesType.English);
            }
        }

        // 25: the robot's operation history from BI_AGGR_DB through sp_executesql.
        [Fact]
        public void Get_history_data_publishes_the_operations_of_the_connected_robot()
        {
            var robot = StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            Connect_sql();

            Manager.Get_history_data(robot.Robot_serial_number, RobotType.RK_robot);

            var history = Last<RobotHistoryEvent>();
            Assert.True(history.Success);
            Assert.Equal(new[] { 1, 2, 3 }, history.Data_history.Robot_operations.Rows.Cast<DataRow>().Select(r => (int)r["OperationId"]));
            Assert.Equal(3, history.Data_history.History_parameters.Count);
            Assert.Equal(new[] { "1:2", "2:1" }, history.Data_history.Stop_reasons.Rows.Cast<DataRow>().Select(r => r["ReasonId"] + ":" + r["Count"]));
            Assert.Equal(new[] { "0:1", "1:1" }, history.Data_history.Near_wire_end_reasons.Rows.Cast<DataRow>().Select(r => r["ReasonId"] + ":" + r["Count"]));
            Assert.Equal(new[] { "1:2" }, history.Data_history.Departure_disable_reasons.Rows.Cast<DataRow>().Select(r => r["ReasonId"] + ":" + r["Count"]));
            Assert.Equal(new[] { 800, 250 }, history.Data_history.Zones_area.Rows.Cast<DataRow>().Select(r => (int)r["ZoneArea"]));

            // a serial number with no history, and a robot type without history tables
            Manager.Get_history_data("RK0000000", RobotType.RK_robot);
            Assert.True(Last<RobotHistoryEvent>().Success);
            Assert.Equal(0, Last<RobotHistoryEvent>().Data_history.Robot_operations.Rows.Count);
            Manager.Get_history_data(robot.Robot_serial_number, RobotType.RT_robot);
            Assert.False(Last<RobotHistoryEvent>().Success);
        }

        /// <summary>Runs a test kept only in Test_list (Add_temp_test) on the RK robot, from its first command, so no result is saved.</summary>
        private static TestState Run_temp_test(Test test)
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            Connect_sql();
            test.Test_name = "Temp test " + Guid.NewGuid().ToString("N");
            test.Devices.Add(new TestDeviceType { Test_device_id = 1, Device_type = DeviceType.Robot, Robot_type = RobotType.RK_robot, Default_com = StandIns.RK_PORT, Connection_type = ConnectionType.Serial_port });
            foreach (var command in test.Test_commands)
            {
                command.Test_id = test.Test_id;
                command.Device_type = test.Devices[0];
                command.Test_param_list.Add(new TestCommandParam { Command_id = command.Command_id, Result_index = (int)RkAPI.TelemetryIndex.battery_voltage, Min_expected_value = 0, Max_expected_value = 1000 });
            }
            Manager.Add_temp_test(test);
            Assert.True(Manager.Start_test(test.Test_id, 1).Wait(60000), "the test did not end");
            return Testing.Get_test_result().Test_state;
        }

        // A battery reading out of its range goes on to command 2 of its own loop, in each of two loops; command 2 saves
        // a configuration parameter read from the robot, with retries allowed, and passes.
        [Fact]
        public void A_failed_command_goes_on_in_its_own_loop_and_a_saved_configuration_parameter_passes()
        {
            var test = new Test { Test_id = 27001, Required_loops = 2 };
            for (int loop = 1; loop <= 2; loop++)
            {
                test.Test_commands.Add(new TestCommand { Command_id = 1, Loop_id = loop, Command_function = CommandFunctions.Api, Api_message_id = (int)RkAPI.ApiMessageId.Telemetry,
                                                         Pass_next_command = 2, Fail_next_command = "2", Max_communication_retry = 3 });
                test.Test_commands.Add(new TestCommand { Command_id = 2, Loop_id = loop, Command_function = CommandFunctions.Save_configuration_parameter,
                                                         Parameters = "API_EEPROM_PARAM_ID_DRIVE_CONFIGURATION", Pass_next_command = -1, Fail_next_command = "-1", Max_communication_retry = 3 });
            }

            Assert.Equal(TestState.Finish_Success, Run_temp_test(test));
            Assert.All(test.Test_commands, command => Assert.True(command.Command_performed, "command " + command.Command_id + " of loop " + command.Loop_id));
        }

        // A string read without its string id cannot be sampled: the command fails instead of being graded on an old result.
        [Fact]
        public void A_command_whose_result_cannot_be_sampled_fails()
        {
            var test = new Test { Test_id = 27002, Required_loops = 1 };
            test.Test_commands.Add(new TestCommand { Command_id = 1, Loop_id = 1, Command_function = CommandFunctions.Api, Api_message_id = (int)RkAPI.ApiMessageId.Eeprom_string_get,
                                                     Pass_next_command = -1, Fail_next_command = "-1" });

            Assert.Equal(TestState.Finish_Fail, Run_temp_test(test));
        }

        // 12: a test built through Insert_new_test is loaded, run on the RK robot and the test station, and its result read back.
        [Fact]
        public void A_test_built_through_Insert_new_test_runs_on_the_robot_and_station_and_its_result_is_saved()
        {
            var robot = Connect_robot_and_station();
            var built = New_rk_station_test(22000, 29000);

            Manager.Insert_new_test(new List<Test> { built }, (int)ClientType.Robotools, 1);
            Connect_sql();
            var test = Test_list.Single(t => t.Test_name == built.Test_name);
            Assert.Equal(new[] { "Read telemetry", "Open garden B" }, test.Test_commands.Select(c => c.Command_name));
            Assert.Single(test.Test_commands[0].Test_param_list);

            Assert.Equal(TestState.Finish_Success, Run_test(test.Test_id));

            Assert.True(Manager.Get_ate_parameter());
            Assert.Equal(1, Manager.Ate_api.Response_info[22].api_parameters[(int)AteAPI.AteParametersIndex.Garden_b_state].parameter);
            var results = Test_results(test.Test_id);
            var result = ((DataTable)results["ClientTestResult"]).Rows.Cast<DataRow>().Single();
            Assert.Equal((int)TestState.Finish_Success, result["Result"]);
            Assert.Equal(robot.Robot_serial_number, result["RobotSerialNumber"]);
            Assert.Equal("Bench 9", result["StationName"]);
            var detail = ((DataTable)results["ClientTestResultDetails"]).Rows.Cast<DataRow>().Single();
            Assert.Equal(test.Test_commands[0].Test_param_list[0].TestCommandParamID, detail["TestCommandParamsID"]);
            Assert.Contains("\"Result_name\":\"Battery voltage\"", (string)detail["MeasuredResultJSON"]);
        }

        // 12: a measurement out of its range fails the test, and the failure is what is saved.
        [Fact]
        public void A_measurement_out_of_range_fails_the_test_and_the_failure_is_saved()
        {
            Connect_robot_and_station();
            var built = New_rk_station_test(0, 1000);
            Manager.Insert_new_test(new List<Test> { built }, (int)ClientType.Robotools, 1);
            Connect_sql();
            var test = Test_list.Single(t => t.Test_name == built.Test_name);

            Assert.Equal(TestState.Finish_Fail, Run_test(test.Test_id));

            var results = Test_results(test.Test_id);
            Assert.Equal((int)TestState.Finish_Fail, ((DataTable)results["ClientTestResult"]).Rows.Cast<DataRow>().Single()["Result"]);
            var measured = ((DataTable)results["ClientTestResultDetails"]).Rows.Cast<DataRow>().Single()["MeasuredResultJSON"];
            Assert.InRange(Newtonsoft.Json.Linq.JObject.Parse((string)measured).Value<int>("Measured_result"), 1001, int.MaxValue);
        }

        // 11: a BIT run on the RK robot, its result in the BIT table, its error bits named.
        [Fact]
        public void Start_bit_test_runs_the_bit_on_the_robot_and_its_errors_are_named()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            Connect_sql();
            var blade = Manager.Get_bit(RK_BLADE_BIT_ID, RobotType.RK_robot).Single();

            Manager.Start_bit_test(1, RK_BLADE_BIT_ID);
            Assert.True(StandIns.Wait_until(() => blade.Test_pass), "the BIT did not pass");
            Assert.Equal(new[] { 40, 2 }, blade.Output_parameters.Select(p => p.Value));

            // a negative input sets the stand-in's error bit of that input
            Manager.Start_bit_test(1, RK_BLADE_BIT_ID, new Dictionary<int, string> { { 1, "-5" } });
            Assert.True(StandIns.Wait_until(() => !blade.Test_pass && blade.Bit_error == 2), "the BIT did not fail");
            Assert.Equal(new[] { "Blade speed too low" }, Manager.Get_bit_error_ids(blade, blade.Bit_error).Select(m => m.Message));

            Assert.Equal(2, Manager.Get_bit_error_ids(blade).Count);                  // no error number: every message
            Assert.Empty(Manager.Get_bit_error_ids(new BIT(), 3));                    // a BIT without messages
        }

        // 20: a BIT run on an RC and on an RS robot, each through its own start and decoder, on the shared RS_robot row.
        [Theory]
        [InlineData(StandIns.RC_PORT, RobotType.RC_robot)]
        [InlineData(StandIns.RS_PORT, RobotType.RS_robot)]
        public void Start_bit_test_runs_a_smart_bit_on_an_rc_or_rs_robot(string port, RobotType type)
        {
            StandIns.Connect_robot(port, type);
            Connect_sql();
            var motors = Manager.Get_bit(1, RobotType.RS_robot).Single();

            Manager.Start_bit_test(1, 1, new Dictionary<int, string> { { 0, "65" }, { 1, "4" } });
            Assert.True(StandIns.Wait_until(() => motors.Test_pass && motors.Output_parameters[0].Value == 65), "the BIT did not pass");
            Assert.Equal(new[] { 65, 4, 0, 0 }, motors.Output_parameters.Select(p => p.Value)); // as measured, then errors and warnings

            Manager.Start_bit_test(1, 1, new Dictionary<int, string> { { 0, "-7" } });
            Assert.True(StandIns.Wait_until(() => !motors.Test_pass && motors.Bit_error == 1), "the BIT did not fail");
            Assert.Equal(new[] { "Left motor current too high" }, Manager.Get_bit_error_ids(motors, motors.Bit_error).Select(m => m.Message));
        }

        // A BIT result without the smart fields that names an error fails, even with the robot's pass state.
        [Fact]
        public void A_plain_bit_result_with_an_error_number_fails()
        {
            Testing.Diagnostic_bit_result_handler(new BIT { Test_pass = true, Bit_error = 4 });
            Assert.False(Testing.Bit_test_pass);
        }

        // 11: Cancel_diagnostic_process ends a running test at its question, and the test is saved as canceled.
        [Fact]
        public void Cancel_diagnostic_process_ends_a_running_test_and_it_is_saved_as_canceled()
        {
            StandIns.Connect_robot(StandIns.RK_PORT, RobotType.RK_robot);
            Connect_sql();
            int last_result = Manager.Sql_get_current_identity("ClientTestResult");

            var run = Manager.Start_test(OPERATOR_CHECK_TEST_ID);
            Assert.True(StandIns.Wait_until(() => Last<TestResultEvent>()?.Message == "Lift the robot and press Ok"), "the test did not ask its question");
            Manager.Cancel_diagnostic_process();

            Assert.True(run.Wait(10000), "the test did not end");
            Assert.Equal(TestState.Canceled, Testing.Get_test_result().Test_state);
            Assert.Equal(last_result + 1, Manager.Sql_get_current_identity("ClientTestResult"));
            Assert.Equal((int)TestState.Canceled, ((DataTable)Test_results(OPERATOR_CHECK_TEST_ID)["ClientTestResult"]).Rows.Cast<DataRow>().Last()["Result"]);
        }

        [Fact]
        public void A_long_test_parameter_takes_four_bytes_of_the_complex_string()
        {
            var parameter = new ApiMessageParameterType("p", ApiMessageParameterType.ParameterType.Long, ApiMessageParameterType.ParameterOptions.Value) { Calculated_value = 0x01020304 };
            Assert.Equal("0,1,2,3=1,2,3,4", Manager.Get_testing_param_to_change(1, new ApiMessageCommandType("c", 1, parameters: new List<ApiMessageParameterType> { parameter })));
        }

        [Fact]
        public void Table_text_from_the_ninth_column_is_capitalized_word_by_word()
        {
            var table = new DataTable();
            for (int i = 0; i < 11; i++) table.Columns.Add();
            table.Rows.Add(0, 1, 2, 3, 4, 5, 6, 7, "left_motor-current", "", "._-");
            Manager.Order_datatable(ref table);
            Assert.Equal(new object[] { "Left Motor Current", "", "" }, table.Rows[0].ItemArray.Skip(8));
        }
    }
}
