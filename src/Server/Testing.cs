/*
 * Runs scripted tests against a device under test. The public Start_test picks a test from
 * GlobalVariables.Test_list and hands it to a background loop. That loop sends each command to the
 * robot or ATE, samples and judges its results, publishes test-tree and dialog events, and follows
 * the pass or fail links until a finish state ends the test. All run state lives in static fields
 * shared by every method, so any two overlapping runs work on the same Current_test, Loop_index
 * and response flags. Outside callers resume the polling waits by clearing Manager flags through
 * User_response_ready, Diagnostic_bit_result_handler or Production_procedure_end.
 */
using Server;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Server
{
    /// <summary>
    /// Test management constructions
    /// </summary>
    public static class Testing
    {
        /// <summary>
        /// Testing class procedures
        /// </summary>
        static RobotAPI Robot_api;
        /// <summary>
        /// A next-command value of -1 ends the test. Pass_next_command is compared with it as an
        /// int and Fail_next_command as the string "-1".
        /// </summary>
        public const int TEST_END_SIGN = -1;
        /// <summary>
        /// The test being run. Sub_test commands swap it for the inner test and restore it
        /// afterwards, so every helper reading it works on whichever test is innermost.
        /// </summary>
        static GlobalVariables.Test Current_test;
        /// <summary>
        /// The test given to the public Start_test. It keeps the outer test's Show_in_tests flag
        /// while a sub-test temporarily replaces Current_test.
        /// </summary>
        static GlobalVariables.Test First_diagnostic_test;
        /// <summary>
        /// Written from the Api_message_type of the last Bit command and from the Bit_id of the
        /// last BIT result passed to Bit_result_handler.
        /// </summary>
        static int Current_bit_test_id;
        /// <summary>
        /// Set by User_response_ready. It becomes the result of user message and question commands
        /// and is compared with Ok_button_text when those commands are judged.
        /// </summary>
        static GlobalVariables.DialogsUserButton User_selected_button;
        /// <summary>
        /// Set by User_response_ready when Cancel may stop the test. The wait loops and the
        /// sampling loop poll it, and Finish_diagnostic_test clears it after a cancellation.
        /// </summary>
        public static bool Test_canceled;                                
        /// <summary>
        /// Outcome of the last BIT as judged by Diagnostic_bit_result_handler or
        /// Waiting_for_bit_result. Analyze_command_results reads it for Bit commands.
        /// </summary>
        public static bool Bit_test_pass;
        public static string System_failure;
        /// <summary>
        /// Values saved by Save_configuration_parameter commands, keyed by the command's Parameters
        /// text. It is emptied at every public Start_test.
        /// </summary>
        static Dictionary<string, object> Configuration_parameters;
        /// <summary>
        /// Request and result of the current production procedure. Production_procedure_end
        /// replaces it with the object returned from outside.
        /// </summary>
        public static GlobalVariables.ProductionProcedures Production_procedures;
        /// <summary>
        /// One-based loop number. Commands are looked up by Command_id together with this Loop_id,
        /// and it grows until the test's Required_loops is reached.
        /// </summary>
        static int Loop_index;
        static Stopwatch Test_time;
        /// <summary>
        /// Restarted just before a command executes and never reset between its parameters, so each
        /// Response_time is measured from the start of the command.
        /// </summary>
        static Stopwatch Response_time_stopwatch;
        /// <summary>
        /// True once the current command has been sent or accepted. The retry loop in
        /// Test_command_performe repeats while it is false. A false value makes Get_command_results
        /// store null results, which Analyze_command_results marks as Fail.
        /// </summary>
        static bool Get_response;
        /// <summary>
        /// True while a Sub_test command runs its inner test. Send_test_message_event reads it to
        /// publish dialogs with an InProgress state.
        /// </summary>
        static bool Is_sub_test;
        /// <summary>
        /// Parameter currently being sampled. Diagnostic_bit_result_handler writes BIT outputs into
        /// it, and the catch in Get_command_results nulls the results from it onward.
        /// </summary>
        static GlobalVariables.TestCommandParam Current_command_result;


        #region Public functions
        /// <summary>
        /// Sets the shared state to idle defaults. The BIT message lists are created here so
        /// handlers can add to them before any test has run.
        /// </summary>
        static Testing()
        {
            GlobalVariables.Bit_errors_messages = new List<string>();
            GlobalVariables.Bit_warnings_messages = new List<string>();
            Test_canceled = false;
            System_failure = "";
            Current_bit_test_id = 0;
            Current_test = new GlobalVariables.Test();
            Bit_test_pass = false;
            Configuration_parameters = new Dictionary<string, object>();
            Loop_index = 1;
            Test_time = new Stopwatch();
            Response_time_stopwatch = new Stopwatch();
            Get_response = false;
            Is_sub_test = false;
        }
        /// <summary>
        /// Only a Robot device is stored. The cast throws InvalidCastException if the object is not
        /// a RobotAPI, and the other device types are accepted without storing anything.
        /// Start_bit_test calls through Robot_api, so this has to run with a robot first.
        /// </summary>
        public static void Set_Device_under_test(DeviceTypeAPI tested_robot, GlobalVariables.DeviceType deviceType)
        {
            switch (deviceType)
            {
                case GlobalVariables.DeviceType.Robot:
                    Robot_api = (RobotAPI)tested_robot;
                    break;
                case GlobalVariables.DeviceType.Ate:
                    break;
                case GlobalVariables.DeviceType.Docking_station:
                    break;
                case GlobalVariables.DeviceType.Mulitimeter:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns the live Current_test object, not a snapshot, so a caller sees later changes
        /// made by a running loop.
        /// </summary>
        public static GlobalVariables.Test Get_test_result()
        {
            return Current_test;
        }
        public static GlobalVariables.TestCommand Find_first_command(int loop_id)
        {
            // Matches the smallest Command_id among all of the test's commands, whatever their
            // loop, paired with the requested Loop_id. For example, with ids 1-3 in loop 1 and 1-3
            // in loop 2, loop 2 yields its id 1 command. If no command has that pair, FindIndex
            // returns -1 and the indexer throws ArgumentOutOfRangeException.
            var index = Current_test.Test_commands.FindIndex(command => command.Command_id == Current_test.Test_commands.Min(id => id.Command_id) && command.Loop_id == loop_id);
            return Current_test.Test_commands[index];
        }
        /// <summary>
        /// start_command jumps into the test at a given command of loop 1. single_test runs only
        /// that one command, and station_name is stored with the test results. The returned state
        /// is the one the background loop ends with.
        /// </summary>
        public static async System.Threading.Tasks.Task<GlobalVariables.TestState> Start_test(int test_id, int? start_command = null, bool single_test = false, string station_name = "")
        {
            Loop_index = 1;
            Test_time = new Stopwatch();
            Test_time.Start();
            // The previous test object is held at Canceled for 150 ms. A loop still running on it
            // reads Test_state in its while condition and leaves during that window, before the
            // same object is set back to InProgress.
            Current_test.Test_state = GlobalVariables.TestState.Canceled;
            System.Threading.Thread.Sleep(150);
            Current_test.Test_state = GlobalVariables.TestState.InProgress;
            Test_canceled = false;
            System_failure = string.Empty;
            Configuration_parameters = new Dictionary<string, object>();
            // The test object is taken from Test_list itself, not copied, so results and states
            // written during the run stay on the list entry.
            Current_test = GlobalVariables.Test_list.Find(Test => Test.Test_id == test_id);
            if (start_command != null)
            {
                var command_index = Current_test.Test_commands.FindIndex(command => command.Command_id == (int)start_command && command.Loop_id == Loop_index);
                Current_test.Current_command = Current_test.Test_commands[command_index];
            }
            else
                Current_test.Current_command = Find_first_command(Loop_index);
            // Only the starting command has its old results and response times cleared here. Other
            // commands keep values from earlier runs until they are sampled again.
            for (int i = 0; i < Current_test.Current_command.Test_param_list.Count(); i++)
            {
                Current_test.Current_command.Test_param_list[i].Result_values = "";
                Current_test.Current_command.Test_param_list[i].Response_time = "";
            }
            Current_test.Test_state = GlobalVariables.TestState.InProgress;
            // Remembered before any sub-test can replace Current_test, so Update_test_tree can
            // read the outer test's display flag.
            First_diagnostic_test = Current_test;
            // Moves the command loop onto a thread-pool task. With bool and string arguments, the
            // private overload below is the one called.
            return await Task.Run(() => Start_test(single_test, station_name));
        }
        /// <summary>
        /// Executes commands until something moves Current_test.Test_state off InProgress.
        /// Finish_diagnostic_test does this on finish states, and Test_command_performe does it on
        /// cancellation. Sub_test commands call this overload again for the inner test. Any
        /// exception is passed to Manager.Catch_exception and reported as Unknown.
        /// </summary>
        static async Task<GlobalVariables.TestState> Start_test(bool single_test, string station_name = "")
        {
            try
            {
                Get_test_parameter(station_name);

                while (Current_test.Test_state == GlobalVariables.TestState.InProgress)
                {
                    Current_test.Current_command.Command_state = GlobalVariables.TestState.InProgress;
                    Update_test_tree(Current_test.Current_command);
                    // Cleared before each command so the retry loop in Test_command_performe waits
                    // for this command's own acknowledgement.
                    Get_response = false;
                    // Read before execution because handle_diagnostic_find_next_command replaces
                    // Current_command. The pause after the step therefore belongs to the command
                    // just run.
                    int command_sleep = Current_test.Current_command.Delay;
                    Response_time_stopwatch.Restart();
                    await Test_command_performe(Current_test.Current_command);
                    await Get_command_results(Current_test.Current_command);
                    Current_test.Current_command.Command_performed = true;
                    Analyze_command_results(Current_test.Current_command);
                    Update_test_tree(Current_test.Current_command, true);
                    if (single_test)
                    {
                        break;
                    }
                    await handle_diagnostic_find_next_command(Current_test.Current_command);
                    await Task.Delay(command_sleep);
                }
                return Current_test.Test_state;
            }
            catch (Exception e)
            {
                Manager.Catch_exception(e);
                return GlobalVariables.TestState.Unknown;
            }
        }

        /// <summary>
        /// Records the robot info, station name and two telemetry readings with the results. Both
        /// readings are cast to int, so any fractional part is dropped.
        /// </summary>
        static void Get_test_parameter(string station_name = "")
        {
            Current_test.Robot_info = Manager.Robot_info;
            Current_test.Station_name = station_name;
            Current_test.Ambient_temperature = (int)(Manager.Get_robot_telemetry_by_index(Manager.Get_index_of_enum_value("TelemetryIndex", "mainboard_temperature", "")));
            Current_test.Battery_voltage = (int)(Manager.Get_robot_telemetry_by_index(Manager.Get_index_of_enum_value("TelemetryIndex", "battery_voltage", ""), false));
        }

        /// <summary>
        /// Sends one command to its device and sets Get_response once it is accepted. The do-while
        /// runs the dispatch once and then again while Get_response is false and retries remain, so
        /// Max_communication_retry = 2 allows up to three sends. Because &amp; does not
        /// short-circuit, the counter decrements on every check. Exceptions go to
        /// Manager.Catch_exception and the command state is left as it was.
        /// </summary>
        static async Task Test_command_performe(GlobalVariables.TestCommand command, bool show_user_message = true)
        {
            int time_out_retry = command.Max_communication_retry;
            // The command's own dialog is shown first and waits for a button when it has one.
            // Production procedure commands skip this because their message travels in the
            // published procedure event.
            if (show_user_message & command.Command_function != GlobalVariables.CommandFunctions.Production_procedures)
            {
                await Send_test_message_event(command.User_message, command.Image_path, command.Ok_button_text, command.Cancel_button_text);
            }
            try
            {
                do
                {
                    switch (command.Device_type.Device_type)
                    {
                        case GlobalVariables.DeviceType.Robot:
                            switch (command.Command_function)
                            {
                                // Runs another test from Test_list to completion as one step of
                                // this test. Current_test is saved and swapped so every helper
                                // works on the inner test, and it is restored after the nested
                                // Start_test returns. The inner final state becomes this command's
                                // result. The inner run shares Loop_index and the response flags
                                // with the outer one.
                                case GlobalVariables.CommandFunctions.Sub_test:
                                    Get_response = true;
                                    Is_sub_test = true;
                                    await Check_for_internal_command(command);
                                    GlobalVariables.Test saved_current_test = Current_test;
                                    Current_test = GlobalVariables.Test_list.Find(Test => Test.Test_id == command.Internal_test_id);
                                    Current_test.Current_command = Find_first_command(1);
                                    Current_test.Test_state = GlobalVariables.TestState.InProgress;
                                    GlobalVariables.TestState test_state = await Start_test(false);
                                    command.Internal_test_result = test_state;
                                    Is_sub_test = false;
                                    Current_test = saved_current_test;
                                    break;
                                // Dialog commands are already acknowledged once
                                // Send_test_message_event has returned with the user's button, so
                                // only an internal command may still run.
                                case GlobalVariables.CommandFunctions.User_message:
                                case GlobalVariables.CommandFunctions.User_question:
                                    Get_response = true;
                                    await Check_for_internal_command(command);
                                    break;
                                case GlobalVariables.CommandFunctions.Api:
                                    string api_id = Manager.Get_api_message_id(command.Api_message_id, command.Device_type.Device_type);
                                    switch (api_id)
                                    {
                                        // Builds a map from each id in range1 to the value at the
                                        // same position in range2, as text, to override BIT
                                        // parameters. A repeated id makes Dictionary.Add throw.
                                        // Wait_for_bit_result is raised before Bit_send so a fast
                                        // reply can already clear it for Waiting_for_bit_result.
                                        case "Bit":
                                            Dictionary<int, string> parameters_to_change = null;

                                            List<GlobalVariables.DBComplexStringParse> db_complex_string_bit = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (db_complex_string_bit.Count > 0)
                                            {
                                                parameters_to_change = new Dictionary<int, string>();
                                                foreach (var range in db_complex_string_bit)
                                                {
                                                    for (int k = 0; k < range.range1.Count; k++)
                                                    {
                                                        parameters_to_change.Add(range.range1[k], range.range2[k].ToString());
                                                    }
                                                }
                                            }
                                            Current_bit_test_id = command.Api_message_type;
                                            Manager.Wait_for_bit_result = true;
                                            Manager.Bit_send(command.Device_type, command.Sub_api_message_type, command.Api_message_type, parameters_to_change, false);
                                            await Check_for_internal_command(command);
                                            Get_response = true;
                                            break;
                                        case "Telemetry":
                                            await Check_for_internal_command(command);
                                            Get_response = Manager.Telemetry_send(command.Device_type, false);
                                            break;
                                        // Only the range2 values become payload bytes, in order,
                                        // each cast to byte. range1 only sets how many values each
                                        // range gives. With no ranges the payload stays null.
                                        case "Miscellaneous":
                                            List<byte> miscellaneous_parameters = null;

                                            List<GlobalVariables.DBComplexStringParse> db_complex_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (db_complex_string.Count > 0)
                                            {
                                                miscellaneous_parameters = new List<byte>();
                                                foreach (var range in db_complex_string)
                                                {
                                                    for (int k = 0; k < range.range1.Count; k++)
                                                    {
                                                        miscellaneous_parameters.Add((byte)range.range2[k]);
                                                    }
                                                }
                                            }

                                            await Check_for_internal_command(command);
                                            Get_response = Manager.Miscellaneous_send(command.Device_type, command.Api_message_type, miscellaneous_parameters);

                                            break;
                                        // The parameter id comes from the bytes in Parameters.
                                        // With no ranges the list stays null, and the ToArray call
                                        // throws into the catch below.
                                        case "Eeprom_param_get":
                                        case "Eeprom_param_get_default":
                                            List<byte> eeprom_parameters = null;

                                            List<GlobalVariables.DBComplexStringParse> complex_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (complex_string.Count > 0)
                                            {
                                                eeprom_parameters = new List<byte>();
                                                foreach (var range in complex_string)
                                                {
                                                    for (int k = 0; k < range.range1.Count; k++)
                                                    {
                                                        eeprom_parameters.Add((byte)range.range2[k]);
                                                    }
                                                }
                                            }
                                            await Check_for_internal_command(command);
                                            int eeprom_param_id = GlobalFunctions.Convert_byte_array_to_ushort_value(eeprom_parameters.ToArray());
                                            Get_response = Manager.Eeprom_param_get(command.Device_type, eeprom_param_id, false);
                                            break;
                                        case "Eeprom_string_get":
                                            await Check_for_internal_command(command);
                                            Get_response = true;
                                            break;
                                        // The first payload byte selects the factory-default
                                        // request. With no bytes, fd_parameters[0] throws
                                        // ArgumentOutOfRangeException into the catch below.
                                        case "Factory_default":
                                            List<byte> fd_parameters = new List<byte>();

                                            List<GlobalVariables.DBComplexStringParse> fd_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (fd_string.Count > 0)
                                            {
                                                foreach (var range in fd_string)
                                                {
                                                    for (int k = 0; k < range.range1.Count; k++)
                                                    {
                                                        fd_parameters.Add((byte)range.range2[k]);
                                                    }
                                                }
                                            }

                                            await Check_for_internal_command(command);
                                            Get_response = Manager.Factory_defualt(command.Device_type, fd_parameters[0]);
                                            break;
                                        // Bytes 0-1 of the payload are read as the parameter id
                                        // and bytes 2-3 as the value to write. Get_command_results
                                        // later reports bytes 2-3 again as the result.
                                        case "Eeprom_param_set":
                                            List<byte> ee_set = new List<byte>();

                                            List<GlobalVariables.DBComplexStringParse> db_ee = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (db_ee.Count > 0)
                                            {
                                                foreach (var range in db_ee)
                                                {
                                                    for (int k = 0; k < range.range1.Count; k++)
                                                    {
                                                        ee_set.Add((byte)range.range2[k]);
                                                    }
                                                }
                                            }
                                            await Check_for_internal_command(command);
                                            int id = GlobalFunctions.Convert_byte_array_to_ushort_value(ee_set.ToArray(), 0);
                                            uint value = (uint)GlobalFunctions.Convert_byte_array_to_ushort_value(ee_set.ToArray(), 2);
                                            Get_response = Manager.Eeprom_param_set(command.Device_type, id, value);
                                            break;
                                        // Any other API message is sent with its raw payload
                                        // bytes, built the same way as above.
                                        default:
                                            List<byte> robot_commands = new List<byte>();

                                            List<GlobalVariables.DBComplexStringParse> db_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (db_string.Count > 0)
                                            {
                                                foreach (var range in db_string)
                                                {
                                                    for (int k = 0; k < range.range1.Count; k++)
                                                    {
                                                        robot_commands.Add((byte)range.range2[k]);
                                                    }
                                                }
                                            }

                                            await Check_for_internal_command(command);
                                            Get_response = Manager.Device_send_api_message(command.Device_type, command.Api_message_id, robot_commands);
                                            break;
                                    }
                                    break;
                                // Reads the EEPROM parameter named by the command's Parameters
                                // text and keeps it under that same text, where
                                // Get_command_results reads it back as the result.
                                case GlobalVariables.CommandFunctions.Save_configuration_parameter:
                                    long param_value = Get_configuration_param_value(command);
                                    Configuration_parameters[command.Parameters] = param_value;
                                    Get_response = true;
                                    break;
                                // Api_message_id is reused as the procedure type. Only
                                // Set_robot_params publishes an event and raises the wait flag.
                                // Any other type leaves Get_response false, so the loop repeats
                                // until its retries run out.
                                case GlobalVariables.CommandFunctions.Production_procedures:
                                    Testing.Production_procedures = new GlobalVariables.ProductionProcedures();
                                    Testing.Production_procedures.Production_procedures_type = (GlobalVariables.ProductionProceduresType)command.Api_message_id;
                                    Testing.Production_procedures.user_message = command.User_message;
                                    var p_procedure = Testing.Production_procedures.Production_procedures_type;
                                    if (p_procedure == GlobalVariables.ProductionProceduresType.Set_robot_params)
                                    {
                                        Manager.Wait_for_production_procedure_result = true;
                                        Testing.Get_response = true;
                                        var procedure_event = new ProductionProcedureTestEvent(Testing.Production_procedures);
                                        Manager.Publish(procedure_event);
                                        
                                    }
                                    break;
                            }
                            break;
                        // ATE commands count as sent at once. Their payload bytes are positional:
                        // Ate_config_garden reads three bytes (garden type, length, wire
                        // thickness), Switch_pneumatic_pistons reads two (piston and on when
                        // non-zero), and drive_motor reads four.
                        case GlobalVariables.DeviceType.Ate:
                            Get_response = true;
                            List<byte> ate_commands = new List<byte>();

                            List<GlobalVariables.DBComplexStringParse> db_m_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                            if (db_m_string.Count > 0)
                            {
                                foreach (var range in db_m_string)
                                {
                                    for (int k = 0; k < range.range1.Count; k++)
                                    {
                                        ate_commands.Add((byte)range.range2[k]);
                                    }
                                }
                            }

                            await Check_for_internal_command(command);
                            int ate_enum_value = command.Api_message_id;
                            switch (ate_enum_value)
                            {
                                case (int)AteAPI.ApiMessageId.Miscellaneous:
                                    int param_type = command.Api_message_type;
                                    switch (param_type)
                                    {
                                        case (int)AteAPI.MiscellaneousType.Ate_config_garden:
                                            AteAPI.GardenType garden_type = (AteAPI.GardenType)ate_commands[0];
                                            AteAPI.GardenLength garden_length = (AteAPI.GardenLength)ate_commands[1];
                                            AteAPI.WireThickness wire_thickness = (AteAPI.WireThickness)ate_commands[2];
                                            Manager.Set_garden_parameters(garden_type, garden_length, wire_thickness);
                                            break;
                                        case (int)AteAPI.MiscellaneousType.Switch_pneumatic_pistons:
                                            AteAPI.PneumaticPistons piston = (AteAPI.PneumaticPistons)ate_commands[0];
                                            bool start_piston = ate_commands[1] == 0 ? false : true;
                                            Manager.Switch_pneumatic_pistons(piston, start_piston);
                                            break;
                                    }
                                    break;
                                case (int)AteAPI.ApiMessageId.drive_motor:
                                    AteAPI.MotorDirection brush_dir = (AteAPI.MotorDirection)ate_commands[1];
                                    AteAPI.MotorDirection lift_dir = (AteAPI.MotorDirection)ate_commands[0];
                                    Manager.Motor_parameters(brush_dir, lift_dir, ate_commands[2], ate_commands[3]);
                                    break;
                            }
                            break;
                        case GlobalVariables.DeviceType.Docking_station:
                            break;
                        case GlobalVariables.DeviceType.Mulitimeter:
                            break;
                        default:
                            break;
                    }
                }
                while ((Get_response == false & time_out_retry-- > 0));

                // A Cancel pressed during a dialog or wait marks the test and the command as
                // Canceled. Analyze_command_results then skips judging, and the loop ends.
                if (Test_canceled)
                {
                    Current_test.Test_state = GlobalVariables.TestState.Canceled;
                    Current_test.Current_command.Command_state = GlobalVariables.TestState.Canceled;
                }
            }
            catch (Exception error)
            {
                Manager.Catch_exception(error);
            }
        }
        /// <summary>
        /// Resolves the parameter name through the EepromParameterId enum and narrows the index to
        /// Int16 for the EEPROM lookup.
        /// </summary>
        static long Get_configuration_param_value(GlobalVariables.TestCommand command)
        {
            int param_id = Manager.Get_index_of_enum_value("EepromParameterId", command.Parameters, "");
            return Manager.Get_robot_eeprom_parameter_value_by_index((Int16)param_id, false);
        }
        /// <summary>
        /// Fills Result_values and Response_time for each expected result of the command. A result
        /// gets null when the command got no response. Otherwise it is sampled again, repeating the
        /// command without its dialog, until it meets the retry condition below, its retries or
        /// timeout run out, or the test is canceled.
        /// </summary>
        static async Task Get_command_results(GlobalVariables.TestCommand command)
        {
            try
            {
                // Declared outside the parameter loop, so the first Added_value reading is the
                // baseline for every Added_value parameter of this command in this call.
                long? first_measured_value = null;
                for (int i = 0; i < command.Test_param_list.Count(); i++)
                {
                    Current_command_result = command.Test_param_list[i];
                    // Start resumes the stopwatch restarted before execution without resetting it,
                    // so later parameters report times that include the earlier ones.
                    Response_time_stopwatch.Start();
                    if(Get_response == false)
                    {
                        command.Test_param_list[i].Result_values = null;
                    }
                    else
                    {
                        int retry_counter = 0;
                        Boolean continue_sampling_condition = false;
                        do
                        {
                            // A resample publishes the tree, clears Get_response and waits the
                            // command delay. It then executes the command again without the user
                            // dialog, so Get_response reflects only the new send.
                            if (continue_sampling_condition)
                            {
                                continue_sampling_condition = false;
                                Update_test_tree(command);
                                Get_response = false;
                                await Task.Delay(Current_test.Current_command.Delay);
                                await Test_command_performe(command, false);
                            }
                            // Every sample, including the first, waits the parameter's
                            // Sampling_delay before reading.
                            await Task.Delay(command.Test_param_list[i].Sampling_delay);
                            switch (command.Command_function)
                            {
                                case GlobalVariables.CommandFunctions.Sub_test:
                                    command.Test_param_list[i].Result_values = command.Internal_test_result;
                                    break;
                                case GlobalVariables.CommandFunctions.User_message:
                                case GlobalVariables.CommandFunctions.User_question:
                                    command.Test_param_list[i].Result_values = User_selected_button;
                                    break;
                                case GlobalVariables.CommandFunctions.Api:
                                    string api_id = Manager.Get_api_message_id(command.Api_message_id, command.Device_type.Device_type);
                                    switch (api_id)
                                    {
                                        case "Bit":
                                            // With Wait_for_result set, this blocks until
                                            // Diagnostic_bit_result_handler clears the BIT flag or
                                            // Sampling_timeout passes. The result is the number of
                                            // collected BIT error messages.
                                            if (command.Wait_for_result)
                                                await Waiting_for_bit_result(command.Test_param_list[i].Sampling_timeout);
                                            command.Test_param_list[i].Result_values = GlobalVariables.Bit_errors_messages.Count();
                                            break;
                                        case "Telemetry":
                                            // Added_value reports the change since the first
                                            // reading of this call. For example, a baseline of 120
                                            // and a later reading of 135 give 15.
                                            if (command.Test_param_list[i].Analize_function == GlobalVariables.ResultAnalizeFunction.Added_value)
                                            {
                                                if (first_measured_value == null)
                                                    first_measured_value = Manager.Get_robot_telemetry_by_index(command.Test_param_list[i].Result_index, false);
                                                command.Test_param_list[i].Result_values = Manager.Get_telemetry_result(command.Device_type, command.Test_param_list[i].Result_index) - first_measured_value;
                                            }
                                            else
                                                command.Test_param_list[i].Result_values = Manager.Get_telemetry_result(command.Device_type, command.Test_param_list[i].Result_index);
                                            break;
                                        case "Miscellaneous":
                                            command.Test_param_list[i].Result_values = Manager.Get_miscellaneous_result(command.Device_type, command.Test_param_list[i].Result_index);
                                            break;
                                        case "A2d":
                                            command.Test_param_list[i].Result_values = Manager.Get_A2d_result(command.Device_type, command.Test_param_list[i].Result_index);
                                            break;
                                        case "Eeprom_param_get":
                                            // The parameter id is decoded from the Parameters
                                            // bytes as in Test_command_performe. With no ranges
                                            // the null list throws into the catch below.
                                            List<byte> rparameters = null;

                                            List<GlobalVariables.DBComplexStringParse> db_complex_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (db_complex_string.Count > 0)
                                            {
                                                rparameters = new List<byte>();
                                                foreach (var range in db_complex_string)
                                                {
                                                    for (int k = 0; k < range.range1.Count; k++)
                                                    {
                                                        rparameters.Add((byte)range.range2[k]);
                                                    }
                                                }
                                            }
                                            command.Test_param_list[i].Result_values = Manager.Get_eeprom_param_result(command.Device_type, GlobalFunctions.Convert_byte_array_to_ushort_value(rparameters.ToArray()));
                                            break;
                                        case "Eeprom_string_get":
                                            List<byte> sparameters = null;

                                            List<GlobalVariables.DBComplexStringParse> ee_string_complex_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (ee_string_complex_string.Count > 0)
                                            {
                                                sparameters = new List<byte>();
                                                foreach (var range in ee_string_complex_string)
                                                {
                                                    for (int k = 0; k < range.range1.Count; k++)
                                                    {
                                                        sparameters.Add((byte)range.range2[k]);
                                                    }
                                                }
                                            }
                                            int ee_string_id = GlobalFunctions.Convert_byte_array_to_ushort_value(sparameters.ToArray());
                                            command.Test_param_list[i].Result_values = Manager.Eeprom_string_get(command.Device_type, ee_string_id);
                                            break;
                                        case "Eeprom_param_get_default":
                                            List<byte> eeprom_parameters_d = null;

                                            List<GlobalVariables.DBComplexStringParse> complex_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                            if (complex_string.Count > 0)
                                            {
                                                eeprom_parameters_d = new List<byte>();
                                                foreach (var range in complex_string)
                                                {
                                                    for (int k = 0; k < range.range1.Count; k++)
                                                    {
                                                        eeprom_parameters_d.Add((byte)range.range2[k]);
                                                    }
                                                }
                                            }
                                            command.Test_param_list[i].Result_values = Manager.Get_default_eeprom_param_result(command.Device_type, GlobalFunctions.Convert_byte_array_to_ushort_value(eeprom_parameters_d.ToArray()));
                                            break;
                                        // These commands have no readable result, so 0 is stored.
                                        // That keeps the result non-null and lets judging go on to
                                        // the thresholds.
                                        case "Automatic_operation":
                                        case "drive_motor":
                                        case "Mow_motor":
                                            command.Test_param_list[i].Result_values = 0;
                                            break;

                                        // Reports the value that was written (payload bytes 2-3),
                                        // not a read-back, and only when the send was accepted.
                                        case "Eeprom_param_set":
                                            if (Get_response)
                                            {
                                                List<byte> parameters = null;
                                                List<GlobalVariables.DBComplexStringParse> set_complex_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                                if (set_complex_string.Count > 0)
                                                {
                                                    parameters = new List<byte>();
                                                    foreach (var range in set_complex_string)
                                                    {
                                                        for (int k = 0; k < range.range1.Count; k++)
                                                        {
                                                            parameters.Add((byte)range.range2[k]);
                                                        }
                                                    }
                                                }
                                                command.Test_param_list[i].Result_values = (uint)GlobalFunctions.Convert_byte_array_to_ushort_value(parameters.ToArray(), 2);
                                            }
                                            break;
                                        case "Factory_default":
                                            if (Get_response)
                                            {
                                                List<byte> parameters = null;
                                                List<GlobalVariables.DBComplexStringParse> fd_complex_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                                if (fd_complex_string.Count > 0)
                                                {
                                                    parameters = new List<byte>();
                                                    foreach (var range in fd_complex_string)
                                                    {
                                                        for (int k = 0; k < range.range1.Count; k++)
                                                        {
                                                            parameters.Add((byte)range.range2[k]);
                                                        }
                                                    }
                                                }
                                                command.Test_param_list[i].Result_values = parameters[0];
                                            }
                                            break;
                                    }
                                    break;
                                case GlobalVariables.CommandFunctions.Save_configuration_parameter:
                                    // A key that was never saved gives the default pair, whose
                                    // Value is null, and a null result fails the command.
                                    command.Test_param_list[i].Result_values = Configuration_parameters.FirstOrDefault(param => param.Key == command.Parameters).Value;
                                    break;
                                case GlobalVariables.CommandFunctions.Production_procedures:
                                    // Waits without a timeout until Production_procedure_end has
                                    // delivered a result and the Manager flag is cleared, or the
                                    // test is canceled. The first payload byte names the EEPROM
                                    // string the result is written to.
                                    await Waiting_for_production_procedure_result(null);
                                    var db_param = new List<byte>();
                                    List<GlobalVariables.DBComplexStringParse> procedure_complex_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Parameters);
                                    if (procedure_complex_string.Count > 0)
                                    {
                                        foreach (var range in procedure_complex_string)
                                        {
                                            for (int k = 0; k < range.range1.Count; k++)
                                            {
                                                db_param.Add((byte)range.range2[k]);
                                            }
                                        }
                                    }
                                    int param_index = db_param[0];
                                    bool result = Manager.Eeprom_string_set(command.Device_type, param_index, Production_procedures.result);
                                    // Result_values is set only when the EEPROM write succeeds.
                                    // Otherwise the value it already had stays in place.
                                    if (result)
                                        command.Test_param_list[i].Result_values = Production_procedures.result;
                                    break;
                            }
                            int result_int = 0;
                            // A result that is null or not an integer ends sampling after one
                            // pass. Text, lists and enum names such as button or state values are
                            // never resampled.
                            if (command.Test_param_list[i].Result_values == null ||
                                Int32.TryParse(command.Test_param_list[i].Result_values.ToString(), out result_int) == false)
                            {
                                break;
                            }
                            // && binds before ||, so there are two grounds to resample. The first
                            // is a result outside Required_value_min/max or missing from
                            // Expected_values while the stopwatch is below Sampling_timeout. The
                            // second is a result outside Min/Max_expected_value while
                            // retry_counter is below Max_retry. Comparisons with a null bound are
                            // false. For example, with Min 10, Max 20, Max_retry 2 and a steady
                            // 25, there are three samples before stopping.
                            if (((command.Test_param_list[i].Required_value_min != null && result_int < command.Test_param_list[i].Required_value_min) ||
                                (command.Test_param_list[i].Required_value_max != null && result_int > command.Test_param_list[i].Required_value_max) ||
                                (command.Test_param_list[i].Expected_values.Count() > 0 && command.Test_param_list[i].Expected_values.Contains(result_int) == false)) &&
                                Response_time_stopwatch.ElapsedMilliseconds < command.Test_param_list[i].Sampling_timeout ||
                                ((result_int < command.Test_param_list[i].Min_expected_value | result_int > command.Test_param_list[i].Max_expected_value) &
                                command.Test_param_list[i].Max_retry > retry_counter))
                            {
                                continue_sampling_condition = true;
                                retry_counter++;
                            }
                        }
                        while (continue_sampling_condition & Test_canceled == false);
                        Response_time_stopwatch.Stop();
                        // The format keeps only seconds and four fraction digits, so 75.5 s is
                        // shown as 15:5000.
                        command.Test_param_list[i].Response_time = Response_time_stopwatch.Elapsed.ToString("ss\\:ffff");
                    }
                }
            }
            catch (Exception e)
            {
                Manager.Catch_exception(e);
                // Results from the failing parameter onward are set to null, so judging fails the
                // command instead of reading partial values.
                foreach (var test_param in command.Test_param_list.SkipWhile(test_param => test_param != Current_command_result))
                    test_param.Result_values = null;
            }
        }
        /// <summary>
        /// Sets Command_state from the sampled results. Each parameter is judged in turn, and the
        /// loop stops at the start of the next parameter once one has failed, so the command passes
        /// only if every parameter checked passes. Result_values is read dynamically here. Any
        /// exception, for example from an invalid regex mask, makes the command Finish_Fail.
        /// </summary>
        static void Analyze_command_results(GlobalVariables.TestCommand command)
        {
            try
            {
                // A canceled test keeps the Canceled command state set by Test_command_performe,
                // so the next-command step finishes the test as canceled.
                if (Current_test.Test_state == GlobalVariables.TestState.Canceled)
                    return;

                GlobalVariables.TestState test_state = GlobalVariables.TestState.Pass;
                foreach (var test_params in command.Test_param_list)
                {
                    if (test_params.Result_values == null)
                    {
                        test_state = GlobalVariables.TestState.Fail;
                        break;
                    }
                    else if (test_state == GlobalVariables.TestState.Fail)
                        break;

                    switch (command.Command_function)
                    {
                        case GlobalVariables.CommandFunctions.Sub_test:
                            if (command.Internal_test_result == GlobalVariables.TestState.Finish_Success)
                            {
                                test_state = GlobalVariables.TestState.Pass;
                            }
                            else
                            {
                                test_state = GlobalVariables.TestState.Fail;
                            }
                            break;
                        case GlobalVariables.CommandFunctions.User_message:
                        case GlobalVariables.CommandFunctions.User_question:
                            // Passes only when the button the user pressed is the one configured
                            // as this command's OK button.
                            if (User_selected_button == command.Ok_button_text)
                            {
                                test_state = GlobalVariables.TestState.Pass;
                            }
                            else
                            {
                                test_state = GlobalVariables.TestState.Fail;
                            }
                            break;
                        case GlobalVariables.CommandFunctions.Api:
                            string api_id = Manager.Get_api_message_id(command.Api_message_id, command.Device_type.Device_type);
                            switch (api_id)
                            {
                                case "Bit":
                                    // The count stored during sampling is swapped for a message
                                    // list: "Test Pass", or the shared BIT error messages.
                                    // Update_test_tree later turns the list into newline-separated
                                    // text.
                                    if (Bit_test_pass)
                                    {
                                        test_state = GlobalVariables.TestState.Pass;
                                        test_params.Result_values = new List<string> { "Test Pass" };
                                    }
                                    else
                                    {
                                        test_state = GlobalVariables.TestState.Fail;
                                        test_params.Result_values = GlobalVariables.Bit_errors_messages;
                                    }
                                    break;
                                case "Automatic_operation":
                                case "Eeprom_param_get_default":
                                case "Eeprom_param_get":
                                case "Telemetry":
                                    // Between_Thresholds fails outside Min/Max_expected_value, and
                                    // Equal_to_value fails when the result is not in
                                    // Expected_values. A null bound never fails, because
                                    // comparison with null is false. Any other Result_function
                                    // passes.
                                    var result_test_params_between = test_params.Result_function == GlobalVariables.TestResultFunctions.Between_Thresholds && (test_params.Result_values < test_params.Min_expected_value
                                            || test_params.Result_values > test_params.Max_expected_value) || (test_params.Result_function == GlobalVariables.TestResultFunctions.Equal_to_value ?
                                            test_params.Expected_values.Contains((int)test_params.Result_values) == false : false);
                                    if (result_test_params_between)
                                    {
                                        test_state = GlobalVariables.TestState.Fail;
                                    }
                                    else
                                    {
                                        test_state = GlobalVariables.TestState.Pass;
                                    }
                                    break;
                                case "Miscellaneous":
                                case "A2d":
                                    // Same rule as the branch above, except the threshold test
                                    // only applies when at least one bound is set.
                                    var result_misc_between = test_params.Result_function == GlobalVariables.TestResultFunctions.Between_Thresholds & (test_params.Min_expected_value != null | test_params.Max_expected_value != null) & test_params.Result_function == GlobalVariables.TestResultFunctions.Between_Thresholds && (test_params.Result_values < test_params.Min_expected_value
                                                || test_params.Result_values > test_params.Max_expected_value) || (test_params.Result_function == GlobalVariables.TestResultFunctions.Equal_to_value ?
                                                test_params.Expected_values.Contains((int)test_params.Result_values) == false : false);
                                    if (result_misc_between)
                                    {
                                        test_state = GlobalVariables.TestState.Fail;
                                    }
                                    else
                                    {
                                        test_state = GlobalVariables.TestState.Pass;
                                    }
                                    break;
                                case "Factory_default":
                                case "Eeprom_param_set":
                                    // These commands pass when the device accepted the send.
                                    if (Get_response)
                                        test_state = GlobalVariables.TestState.Pass;
                                    else
                                        test_state = GlobalVariables.TestState.Fail;
                                    break;
                                case "Eeprom_string_get":
                                    // With an Input_mask the result must match it as a regular
                                    // expression. Without one, any non-null string passes.
                                    if (test_params.Input_mask != null && test_params.Input_mask != string.Empty)
                                    {
                                        System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(test_params.Input_mask);
                                        if (rx.IsMatch(test_params.Result_values))
                                            test_state = GlobalVariables.TestState.Pass;
                                        else
                                            test_state = GlobalVariables.TestState.Fail;
                                    }
                                    else
                                    {
                                        if (test_params.Result_values != null)
                                            test_state = GlobalVariables.TestState.Pass;
                                        else
                                            test_state = GlobalVariables.TestState.Fail;
                                    }
                                    break;
                            }
                            break;
                        case GlobalVariables.CommandFunctions.Save_configuration_parameter:
                            // The stored configuration value -1 counts as a failure. A missing key
                            // gives null and has already failed at the top of the loop.
                            if (test_params.Result_values == -1)
                                test_state = GlobalVariables.TestState.Fail;
                            else
                                test_state = GlobalVariables.TestState.Pass;
                            break;
                        case GlobalVariables.CommandFunctions.Production_procedures:
                            if ((test_params.Input_mask != null && test_params.Input_mask != string.Empty))
                            {
                                System.Text.RegularExpressions.Regex rx = new System.Text.RegularExpressions.Regex(test_params.Input_mask);
                                if (rx.IsMatch(test_params.Result_values))
                                    test_state = GlobalVariables.TestState.Pass;
                                else
                                    test_state = GlobalVariables.TestState.Fail;
                            }
                            else
                            {
                                if (test_params.Result_values != null)
                                    test_state = GlobalVariables.TestState.Pass;
                                else
                                    test_state = GlobalVariables.TestState.Fail;
                            }
                            break;
                    }
                }
                if (test_state == GlobalVariables.TestState.Pass)
                {
                    // A link to -1 turns the plain outcome into a finish state, which ends the
                    // test or starts the next loop.
                    if (command.Pass_next_command == TEST_END_SIGN)
                        command.Command_state = GlobalVariables.TestState.Finish_Success;
                    else
                        command.Command_state = GlobalVariables.TestState.Pass;
                }
                else
                {
                    if (command.Fail_next_command == TEST_END_SIGN.ToString())
                        command.Command_state = GlobalVariables.TestState.Finish_Fail;
                    else
                        command.Command_state = GlobalVariables.TestState.Fail;
                }

            }
            catch (Exception)
            {
                command.Command_state = GlobalVariables.TestState.Finish_Fail;
            }
        }
        /// <summary>
        /// Chooses the next command from the judged Command_state and shows the pass or fail
        /// dialog. It may end the test through Finish_diagnostic_test. Next commands are always
        /// looked up within the current Loop_index. Exceptions here are swallowed.
        /// </summary>
        static async Task handle_diagnostic_find_next_command(GlobalVariables.TestCommand command)
        {
            try
            {
                // Cancellation overrides any judged state so the test finishes as canceled.
                if (Test_canceled)
                    command.Command_state = GlobalVariables.TestState.Canceled;
                switch (command.Command_state)
                {
                    case GlobalVariables.TestState.Pass:
                        // The dialog gets a second Cancel button only when both the message and
                        // the image are set. Nothing is shown when both are empty.
                        var user_button = (command.Pass_user_message != string.Empty) & (command.Pass_Image_Path != string.Empty) ? GlobalVariables.DialogsUserButton.Cancel : GlobalVariables.DialogsUserButton.None;
                        await Send_test_message_event(command.Pass_user_message, command.Pass_Image_Path, GlobalVariables.DialogsUserButton.Ok, user_button);
                        Current_test.Current_command = Current_test.Test_commands.Find(next_command => next_command.Command_id == command.Pass_next_command & next_command.Loop_id == Loop_index);

                        break;
                    case GlobalVariables.TestState.Fail:
                        var fail_user_button = (command.Fail_user_message != string.Empty) & (command.Fail_Image_Path != string.Empty) ? GlobalVariables.DialogsUserButton.Cancel : GlobalVariables.DialogsUserButton.None;
                        int next_command_id;
                        // Fail_next_command is either a plain command id or a complex string. In
                        // the second form, range1 lists BIT error ids and range2 lists the command
                        // to jump to for each.
                        if (int.TryParse(command.Fail_next_command, out next_command_id))
                        {
                            await Send_test_message_event(command.Fail_user_message, command.Fail_Image_Path, GlobalVariables.DialogsUserButton.Ok, fail_user_button);
                            Current_test.Current_command = Current_test.Test_commands.Find(next_command => next_command.Command_id == next_command_id & next_command.Loop_id == Loop_index);
                        }
                        else
                        {
                            var db_complex_string = new List<GlobalVariables.DBComplexStringParse>();
                            db_complex_string = GlobalFunctions.Convert_db_complex_string_to_list(command.Fail_next_command);
                            bool test_end = true;
                            // The first listed error id found in Bit_test_errors_bit picks the
                            // jump. For example, the pairs 5 to 12 and 7 to 14, with only error 7
                            // reported, lead to command 14. If no listed error was reported, the
                            // test finishes as failed.
                            foreach (var range in db_complex_string)
                            {
                                foreach (var errorId in range.range1)
                                {
                                    if (GlobalVariables.Bit_test_errors_bit.Contains(errorId))
                                    {
                                        next_command_id = range.range2[range.range1.FindIndex(a => a == errorId)];
                                        Current_test.Current_command = Current_test.Test_commands.Find(next_command => next_command.Command_id == next_command_id & next_command.Loop_id == Loop_index);
                                        test_end = false;
                                        break;
                                    }
                                }
                                if (test_end == false)
                                    break;
                            }
                            if (test_end)
                                await Finish_diagnostic_test(GlobalVariables.TestState.Finish_Fail);
                            else
                                await Send_test_message_event(command.Fail_user_message, command.Fail_Image_Path, fail_user_button, GlobalVariables.DialogsUserButton.Cancel);
                        }
                        break;
                    case GlobalVariables.TestState.Finish_Success:
                        // Runs the same test again from the first command of the next loop until
                        // Required_loops is reached. For example, Required_loops 3 runs loops 1, 2
                        // and 3 and then finishes.
                        if (Current_test.Required_loops > Loop_index)
                        {
                            Loop_index++;
                            Current_test.Current_command = Find_first_command(Loop_index);
                        }
                        else
                            await Finish_diagnostic_test(command.Command_state);
                        break;
                    case GlobalVariables.TestState.Finish_Fail:
                    case GlobalVariables.TestState.Canceled:
                        await Finish_diagnostic_test(command.Command_state);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Setting Test_state ends the command loop in Start_test after its delay. The final dialog
        /// uses the pass or fail message of the last command and waits for the user's OK.
        /// Exceptions are swallowed.
        /// </summary>
        static async Task Finish_diagnostic_test(GlobalVariables.TestState test_state)
        {
            try
            {
                Current_test.Test_state = test_state;
                Update_test_tree(Current_test.Current_command);
                // Only a heading line is passed to the final dialog, not the collected tree lines.
                string test_tree = "Test Diagram:" + Environment.NewLine;
                string end_message = string.Empty;
                string end_image_path = string.Empty;
                switch (test_state)
                {
                    case GlobalVariables.TestState.Finish_Fail:
                        end_message = Current_test.Current_command.Fail_user_message;
                        end_image_path = Current_test.Current_command.Fail_Image_Path;
                        break;
                    case GlobalVariables.TestState.Finish_Success:
                        end_message = Current_test.Current_command.Pass_user_message;
                        end_image_path = Current_test.Current_command.Pass_Image_Path;
                        break;
                    case GlobalVariables.TestState.Canceled:
                        // A canceled test is announced with an empty message. The empty end
                        // message below then publishes nothing more and does not wait.
                        Manager.Publish(new Server.Events.TestResultEvent(Current_test, string.Empty, string.Empty, GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton.Cancel, false, false));
                        break;
                    default:
                        break;
                }
                await Send_test_message_event(end_message, end_image_path, GlobalVariables.DialogsUserButton.Ok, GlobalVariables.DialogsUserButton.None, test_tree);

                // Cleared so the next test run is not immediately treated as canceled.
                if (test_state == GlobalVariables.TestState.Canceled)
                    Test_canceled = false;
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// An Internal_command_id of 0 means there is no internal command. Otherwise that command
        /// is found by id in the current test, regardless of loop, and fully executed, including
        /// its own dialog and any internal command it has, before the outer command is sent.
        /// </summary>
        static async System.Threading.Tasks.Task Check_for_internal_command(GlobalVariables.TestCommand command)
        {
            if (command.Internal_command_id != 0)
            {
                var internal_command_to_run = Current_test.Test_commands.Find(internal_command => internal_command.Command_id == command.Internal_command_id);
                await Task.Delay(internal_command_to_run.Delay);
                await Test_command_performe(internal_command_to_run);
            }
        }
        /// <summary>
        /// Publishes one tree row per expected result of the command and skips all of them once the
        /// test is canceled. Rows for non-null results are also appended to Current_test.Test_tree,
        /// so each call records them again. Any exception is swallowed.
        /// </summary>
        static void Update_test_tree(GlobalVariables.TestCommand command, bool command_end = false)
        {
            try
            {
                if (Current_test.Test_state == GlobalVariables.TestState.Canceled)
                    return;

                List<GlobalVariables.TestCommandParam> test_params = command.Test_param_list;
                string test_name = GlobalVariables.Test_list.Find(test => test.Test_id == command.Test_id).Test_name;
                string required_value_min, required_value_max;
                GlobalVariables.TestTreeType table_line;
                GlobalVariables.TestState test_state = command.Command_state;
                // During a sub-test the test-view flag still comes from the outer test, while the
                // calibration-view flag comes from the inner one.
                bool show_command_in_test = First_diagnostic_test.Show_in_tests;
                bool show_command_in_calibration = Current_test.Show_in_calibrations;
                foreach (var test_param in test_params)
                {
                    // A null result is published with an empty value but is not added to the
                    // stored tree.
                    if (test_param.Result_values == null)
                    {
                        table_line = new GlobalVariables.TestTreeType(command.Test_id, test_param.Command_id, test_param.Result_index,
                                                              command.Command_state, test_name, command.Command_name,
                                                              test_param.Result_name, "", test_param.Min_expected_value.ToString(), test_param.Max_expected_value.ToString());
                        table_line.Response_time = test_param.Response_time;
                        Manager.Publish(new Server.Events.UpdateTestTreeEvent(table_line, Loop_index, false, show_command_in_test, show_command_in_calibration, command_end));
                    }
                    else if (test_param.Result_values.GetType().IsGenericType)
                    {
                        string result_text = string.Empty;
                        foreach (var item in test_param.Result_values)
                        {
                            result_text += item.ToString() + Environment.NewLine;
                        }
                        if (result_text.EndsWith(Environment.NewLine))
                            result_text = result_text.Remove(result_text.Length - 2);
                        test_param.Result_values = result_text;
                        table_line = new GlobalVariables.TestTreeType(command.Test_id, test_param.Command_id, test_param.Result_index,
                                                              command.Command_state, test_name, command.Command_name,
                                                              test_param.Result_name, String.Format("{0}", test_param.Result_values.ToString()), test_param.Min_expected_value.ToString(),
                                                              test_param.Max_expected_value.ToString());
                        table_line.Response_time = test_param.Response_time;
                        Current_test.Test_tree.Add(table_line);
                        Manager.Publish(new Server.Events.UpdateTestTreeEvent(table_line, Loop_index, false, show_command_in_test, show_command_in_calibration, command_end));
                    }
                    else
                    {
                        required_value_min = test_param.Required_value_min.HasValue ? test_param.Required_value_min.ToString() : test_param.Min_expected_value.ToString();
                        required_value_max = test_param.Required_value_max.HasValue ? test_param.Required_value_max.ToString() : test_param.Max_expected_value.ToString();
                        table_line = new GlobalVariables.TestTreeType(command.Test_id, test_param.Command_id, test_param.Result_index,
                                                              test_state, test_name, command.Command_name,
                                                              test_param.Result_name, String.Format("{0}", test_param.Result_values.ToString()), test_param.Min_expected_value.ToString(),
                                                              test_param.Max_expected_value.ToString());
                        table_line.Response_time = test_param.Response_time;
                        Current_test.Test_tree.Add(table_line);
                        Manager.Publish(new Server.Events.UpdateTestTreeEvent(table_line, Loop_index, false, show_command_in_test, show_command_in_calibration, command_end));
                    }
                }
            }
                catch (Exception) { }
        }
        #endregion
        #region Public test functions
        /// <summary>
        /// Publishes a dialog only when the message or the image path is non-empty. It then waits
        /// for the user unless both buttons are None. A literal backslash-n in stored text becomes
        /// a real line break.
        /// </summary>
        public static async Task Send_test_message_event(string message, string image_path = null, GlobalVariables.DialogsUserButton ok_button_text = GlobalVariables.DialogsUserButton.Ok,
                                   GlobalVariables.DialogsUserButton cancel_button_text = GlobalVariables.DialogsUserButton.Cancel, string test_tree_string = null,
                                   List<GlobalVariables.TestTreeType> test_tree = null)
        {
            message = message?.Replace("\\n", Environment.NewLine);
            if (!(message == null || message == string.Empty) || image_path != null & image_path != string.Empty)
            {
                // A sub-test may already hold a finish state when its dialogs are shown. The state
                // is shown as InProgress for the publish only and then restored.
                if (Is_sub_test)
                {
                    var saved_test_state = Current_test.Test_state;
                    Current_test.Test_state = GlobalVariables.TestState.InProgress;
                    Manager.Publish(new Server.Events.TestResultEvent(Current_test, message, image_path, ok_button_text, cancel_button_text, false, false));
                    Current_test.Test_state = saved_test_state;
                }
                else
                    Manager.Publish(new Server.Events.TestResultEvent(Current_test, message, image_path, ok_button_text, cancel_button_text, false, false));
                if (!(ok_button_text == GlobalVariables.DialogsUserButton.None & cancel_button_text == GlobalVariables.DialogsUserButton.None))
                        await Waiting_for_user_resonse();
            }
        }
        /// <summary>
        /// Polls every 20 ms until User_response_ready clears the Manager flag or the test is
        /// canceled. It resets the robot's sleep counter on each poll. Exceptions end the wait
        /// silently.
        /// </summary>
        public static async Task Waiting_for_user_resonse()
        {
            try
            {
                Manager.Wait_for_user_response = true;
                while (Manager.Wait_for_user_response == true)
                {
                    await Task.Delay(20);
                    Manager.Robot_api.Robot_reset_sleep_counter();
                    if (Test_canceled == true)
                        Manager.Wait_for_user_response = false;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Called when a production procedure completes. It replaces the shared object whose result
        /// is written to EEPROM during sampling.
        /// </summary>
        public static void Production_procedure_end(GlobalVariables.ProductionProcedures production_procedures)
        {
            Production_procedures = production_procedures;
        }
        /// <summary>
        /// Polls every 50 ms while the Manager flag is set. A null time_out waits indefinitely,
        /// though cancellation still ends the wait. The flag is always cleared on exit, timeout
        /// included.
        /// </summary>
        public static async Task Waiting_for_production_procedure_result(int? time_out = null)
        {
            try
            {
                Stopwatch sw_timeout = new Stopwatch();
                sw_timeout.Restart();
                while (Manager.Wait_for_production_procedure_result == true)
                {
                    if (time_out != null && sw_timeout.ElapsedMilliseconds > time_out)
                    {
                        break;
                    }
                    await Task.Delay(50);
                    if (Test_canceled == true)
                        Manager.Wait_for_production_procedure_result = false;
                }
                Manager.Wait_for_production_procedure_result = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Polls every 50 ms until Diagnostic_bit_result_handler clears the flag. When time_out
        /// passes, it records a timeout message, marks the BIT as failed and sets
        /// Bit_time_out_reached. For example, with 5000, the timeout is recorded after about five
        /// seconds.
        /// </summary>
        public static async Task Waiting_for_bit_result(int? time_out = null)
        {
            try
            {
                Manager.Bit_time_out_reached = false;
                Stopwatch sw_timeout = new Stopwatch();
                sw_timeout.Restart();
                while (Manager.Wait_for_bit_result == true)
                {
                    if (time_out != null && sw_timeout.ElapsedMilliseconds > time_out)
                    {
                        GlobalVariables.Bit_errors_messages.Add("Failed due to timeout");
                        Bit_test_pass = false;
                        Manager.Bit_time_out_reached = true;
                        break;
                    }
                    await Task.Delay(50);
                    if (Test_canceled == true)
                        Manager.Wait_for_bit_result = false;
                }
                Manager.Wait_for_bit_result = false;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Receives the user's dialog choice and always releases Waiting_for_user_resonse. Cancel
        /// stops the test only when the current command allows it. OK pressed while a BIT result is
        /// awaited is forwarded to the robot as a simulated OK button press.
        /// </summary>
        public static void User_response_ready(GlobalVariables.DialogsUserButton user_selected_button)
        {
            User_selected_button = user_selected_button;
            if (user_selected_button == GlobalVariables.DialogsUserButton.Cancel && Current_test.Current_command.Is_cancel_button_stop_test == true)
            {
                Test_canceled = true;
            }
            else if(Manager.Wait_for_bit_result && user_selected_button == GlobalVariables.DialogsUserButton.Ok)
            {
                int button_ok = Manager.Get_index_of_enum_value("FakeButtonPressType", "button_ok", "");
                Manager.Robot_fake_button_press((byte)button_ok);
            }
            Manager.Wait_for_user_response = false;
        }
        /// <summary>
        /// Builds a BIT result event from the BIT's inputs and outputs and resets the shared BIT
        /// error and warning lists. The event is published only for smart tests of the Normal type.
        /// Errors are added to the event's own messages, not to the shared list.
        /// </summary>
        public static void Bit_result_handler(GlobalVariables.BIT bit)
        {
            Current_bit_test_id = bit.Bit_id;
            Server.Events.BitTestResultsEvent bit_event = new BitTestResultsEvent(null, null);
            GlobalVariables.Bit_errors_messages = new List<string>();
            GlobalVariables.Bit_warnings_messages = new List<string>();
            GlobalVariables.Bit_test_errors_bit = new List<int>();
            Bit_test_pass = bit.Test_pass;
            bit_event.Output_names = bit.Output_parameters.Select(o => o.Name).ToList();
            bit_event.Output_values = bit.Output_parameters.Select(o => o.Value).ToList();
            bit_event.Input_values = bit.Input_parameters.Select(o => o.Value).ToList();
            bit_event.Input_names = bit.Input_parameters.Select(o => o.Name).ToList();
            bit_event.Test_name = bit.Bit_name;
            bit_event.Test_pass = bit.Test_pass;
            bit_event.Warnings_messages = GlobalVariables.Bit_warnings_messages;

            if (bit.Is_smart_test & bit.Bit_type == GlobalVariables.BITType.Normal)
            {
                if (bit.Test_pass == false)
                {
                    var bit_id = Manager.Get_bit_error_ids(bit,bit.Bit_error);
                    GlobalVariables.Bit_test_errors_bit = bit_id.Select(err => err.ID).ToList();
                    bit_event.Errors_messages = bit_id.Select(err => err.Message).ToList();
                    if (bit_event.Errors_messages.Count() == 0)
                        bit_event.Errors_messages.Add("Unknown error - (" + bit.Bit_error + ")");
                }
                Manager.Publish(bit_event);
            }
        }
        /// <summary>
        /// Judges a BIT finished during a diagnostic test. It fills the shared error lists used by
        /// Bit commands and by fail routing, then releases Waiting_for_bit_result. If no parameter
        /// is being sampled, it returns early and leaves the wait flag set.
        /// </summary>
        public static void Diagnostic_bit_result_handler(GlobalVariables.BIT bit)
        {
            Bit_test_pass = false;
            if (bit.Is_smart_test == true)
            {
                if (Current_command_result == null)
                    return;
                Current_command_result.BIT_output_values = bit.Output_parameters.Select(outp => outp.Value).ToList();
                // A BIT reported after the wait timed out counts as a failure even when the BIT
                // itself reports success.
                if (Manager.Bit_time_out_reached)
                {
                    GlobalVariables.Bit_errors_messages.Add("Timeout reached");
                    Bit_test_pass = false;
                }
                else if (bit.Test_pass == false)
                {
                    var bit_id = Manager.Get_bit_error_ids(bit, bit.Bit_error);
                    GlobalVariables.Bit_test_errors_bit = bit_id.Select(err => err.ID).ToList();
                    GlobalVariables.Bit_errors_messages = bit_id.Select(err => err.Message).ToList();
                    if (GlobalVariables.Bit_errors_messages.Count() == 0)
                        GlobalVariables.Bit_errors_messages.Add("error number: " + bit.Bit_error);
                }
                else
                {
                    Bit_test_pass = true;
                }
            }
            else
            {
                // For non-smart tests the error number is always recorded, and only error 0 may
                // pass.
                GlobalVariables.Bit_errors_messages.Add("error number: " + bit.Bit_error);
                Bit_test_pass = bit.Bit_error == 0 ? true : false;
            }
            // The BIT's own pass flag must also be set. A non-smart result with error 0 but
            // Test_pass false still fails.
            Bit_test_pass &= bit.Test_pass;
            Manager.Wait_for_bit_result = false;
        }

        /// <summary>
        /// Starts a BIT by name on the stored robot after clearing the error lists, so messages
        /// from earlier BITs are not mixed in.
        /// </summary>
        public static void Start_bit_test(byte test_type, string test_name, Dictionary<int, string> param_to_change = null)
        {
            GlobalVariables.Bit_errors_messages = new List<string>();
            GlobalVariables.Bit_test_errors_bit = new List<int>();
            Robot_api.Robot_start_bit(test_type, test_name, param_to_change);
        }
        #endregion
        /// <summary>
        /// Same as the overload above, but selects the BIT by numeric id.
        /// </summary>
        public static void Start_bit_test(byte test_type, int test_id, Dictionary<int, string> param_to_change = null)
        {
            GlobalVariables.Bit_errors_messages = new List<string>();
            GlobalVariables.Bit_test_errors_bit = new List<int>();
            Robot_api.Robot_start_bit(test_type, test_id, param_to_change);
        }
        
    }
}
