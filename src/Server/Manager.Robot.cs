/*
 * Runs the robot side of the static Manager class through two endless loops and a set of robot
 * commands. The first loop searches for a robot over serial, USB, Wi-Fi or BLE, then polls the
 * connected robot on separate timers. The second loop is woken by an event and reruns production
 * tests and copies remote SQL Server objects into the local SQL Express database. Both loops share
 * static flags, stopwatches and the Robot_api object, and Connection_handler wakes
 * Background_tasks_handler by setting Robot_background_thread_pause_event. The remaining commands
 * forward to Robot_api, covering mainboard replacement, firmware burning, EEPROM writes with
 * read-back, ROM CRC checks and log and lawn-option requests, and most report their outcome
 * through Publish events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public static partial class Manager
    {
        #region Initialize

        /// <summary>
        /// Never returns, and each pass first blocks on Robot_connection_thread_pause_event. While
        /// Search_robot_enable is true, a pass probes every non-null device for a robot. Otherwise
        /// it runs each periodic job whose stopwatch has reached its interval, restarting that
        /// stopwatch before the work so the next interval is measured from the start of this run.
        /// The network renewal check at the end runs in both modes.
        /// </summary>
        private static void Connection_handler()
        {
            while (true)
            {
                Robot_connection_thread_pause_event.WaitOne(Timeout.Infinite);

                // Robot_connection_thread_delay_time is a one-shot delay: it is slept once and
                // then cleared, so setting it to 500 pauses only the next pass by 500 ms.
                Thread.Sleep(Robot_connection_thread_delay_time);
                Robot_connection_thread_delay_time = 0;

                #region Routines in search mode
                if (Search_robot_enable)
                {
                    // Each pass probes every non-null device in Devices, so when several
                    // connection types are configured, one pass can try more than one route.
                    foreach (DeviceTypeAPI device in Devices)
                    {
                        if (device == null)
                            continue;

                        switch (device.Connection_type)
                        {
                            #region UART or USB
                            case GlobalVariables.ConnectionType.Serial_port:
                            case GlobalVariables.ConnectionType.Usb:
                                if (device.Connection_type == GlobalVariables.ConnectionType.Usb) { /*this is necessary for fast usb connection*/ Thread.Sleep(3000); }

                                // In all_ports mode the port list is rebuilt on every pass so
                                // newly attached ports get probed. In singel_port mode the
                                // narrowed list set below is kept.
                                if (Saerch_mode == GlobalVariables.SearchRobotComPortMode.all_ports)
                                    Get_Comport_list();

                                // Ports are tried in list order, and the first one that answers
                                // with a type other than None wins. The break after a success
                                // stops the remaining ports from being probed.
                                foreach (string com_port_name in Search_robot_com_ports)
                                {
                                    try
                                    {
                                        GlobalVariables.RobotType robot_type = Robot_api.Find_robot(com_port_name);

                                        if (robot_type == GlobalVariables.RobotType.None)
                                            continue;

                                        // Narrowing the list to the found port means that later
                                        // searches probe only this port for as long as Saerch_mode
                                        // stays singel_port.
                                        Saerch_mode = GlobalVariables.SearchRobotComPortMode.singel_port;
                                        Search_robot_com_ports = new List<string>() { com_port_name };

                                        Set_robot_type(robot_type, com_port_name);

                                        Start_robot_communication();
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed probe clears the robot type and the connection
                                        // flag and keeps search mode on, then the loop goes on to
                                        // the next port.
                                        Set_robot_type(GlobalVariables.RobotType.None, null);
                                        Search_robot_enable = true;
                                        Robot_info.Is_connected = false;

                                        Catch_exception(ex, "Connection_handler");
                                    }
                                }

                                break;
                            #endregion

                            #region Wi-Fi
                            case GlobalVariables.ConnectionType.Http_client:
                                try
                                {
                                    // Wi-Fi probing passes no port name. The returned type is
                                    // stored even when it is None, so a failed probe also clears
                                    // any earlier type.
                                    GlobalVariables.RobotType robot_type = Robot_api.Find_robot("");
                                    Set_robot_type(robot_type, null);

                                    if (robot_type != GlobalVariables.RobotType.None)
                                    {
                                        // On success, search mode ends and the link is primed in
                                        // this order: connection check, sleep counter reset,
                                        // telemetry request, a 30 ms pause, then the settings
                                        // read, after which Robot_get_setting_enable is cleared.
                                        Search_robot_enable = false;
                                        Robot_check_connection(true, -1);
                                        Robot_reset_sleep_counter(true);
                                        Robot_api.Robot_get_telemetry();
                                        Thread.Sleep(30);
                                        Get_robot_settings();
                                        Robot_get_setting_enable = false;
                                    }
                                }
                                catch (Exception ex) { Set_robot_type(GlobalVariables.RobotType.None, null); Search_robot_enable = true; Robot_info.Is_connected = false; Catch_exception(ex, "Connection_handler"); }
                                break;
                            #endregion

                            #region BLE
                            case GlobalVariables.ConnectionType.Ble:
                                // BLE is handled only when the API's communication device is a BLE
                                // instance; any other device ends this case without action.
                                BLE ble_api = Robot_api.Communication_device as BLE;

                                if (ble_api == null)
                                    break;

                                // With no device selected, the pass only scans and publishes the
                                // scan result in a ServerSettingEvent. The scan repeats on every
                                // pass until Ble_selected_device is set.
                                if (Ble_selected_device == string.Empty)
                                {
                                    Publish(new Events.ServerSettingEvent(null, null, null, ble_api.Scan()));
                                }
                                else
                                {
                                    GlobalVariables.RobotType robot_type = Robot_api.Find_robot(Ble_selected_device);
                                    Thread.Sleep(150);

                                    if (robot_type != GlobalVariables.RobotType.None)
                                    {
                                        // For BLE, a fixed port name is stored rather than one
                                        // that was found.
                                        Set_robot_type(robot_type, "COM101");

                                        // Before communication starts, the robot receives a test
                                        // command chosen by family: RS and RC get final_test_beep
                                        // with no payload, RK, RX and RT get audio_test with two
                                        // payload bytes, and any other type gets nothing.
                                        switch (Robot_info.Robot_type)
                                        {
                                            case GlobalVariables.RobotType.RS_robot:
                                            case GlobalVariables.RobotType.RC_robot:
                                                Robot_api.Robot_send_miscellaneous(Get_index_of_enum_value("MiscellaneousType", GlobalVariables.MiscellaneousType.final_test_beep.ToString(), ""),
                                               new List<byte>(), false);
                                                break;
                                            case GlobalVariables.RobotType.RK_robot:
                                            case GlobalVariables.RobotType.RX_robot:
                                            case GlobalVariables.RobotType.RT_robot:
                                                Robot_api.Robot_send_miscellaneous(Get_index_of_enum_value("MiscellaneousType", GlobalVariables.MiscellaneousType.audio_test.ToString(), ""),
                                                    new List<byte>() { 8, 6 }, false);
                                                break;
                                            default:
                                                break;
                                        }

                                        Start_robot_communication();
                                    }
                                }
                                break;
                            #endregion

                            default:
                                break;
                        }
                    }
                }
                #endregion

                #region Routines in communication mode
                else
                {
                    #region Telemetry
                    // Each job in communication mode fires only when its enable flag is set and
                    // its own stopwatch has reached its interval. For example, with
                    // Robot_telemetry_time at 1000, a pass at 1003 ms fires and restarts the
                    // stopwatch, while a pass at 990 ms waits for a later pass.
                    if (Robot_telemetry_enable && telemetry_connection_stopwatch.ElapsedMilliseconds >= Robot_telemetry_time)
                    {
                        telemetry_connection_stopwatch.Restart();

                        Get_robot_telemetry();
                    }
                    #endregion

                    #region Analog Data
                    if (Robot_analog_data_enable && analog_reading_connection_stopwatch.ElapsedMilliseconds >= Robot_analog_data_time)
                    {
                        analog_reading_connection_stopwatch.Restart();

                        Get_robot_analog_data();
                    }
                    #endregion

                    #region Check Robot Conection
                    if (Robot_connection_enable && check_connection_stopwatch.ElapsedMilliseconds >= Robot_Check_connection_time)
                    {
                        check_connection_stopwatch.Restart();

                        // Robot_get_type serves as a ping, using the check interval as its
                        // timeout, and a None answer is treated as a lost robot.
                        if (Robot_get_type(true, Robot_Check_connection_time) == GlobalVariables.RobotType.None)
                        {
                            Robot_lost_connection();
                        }
                    }
                    #endregion

                    #region Connection Keep Alive
                    if (Robot_connector_keep_alive_enable && keep_alive_connector_connection_stopwatch.ElapsedMilliseconds >= Robot_connector_keep_alive_time)
                    {
                        keep_alive_connector_connection_stopwatch.Restart();
                        Robot_api.Robot_connector_keep_alive();
                    }
                    #endregion

                    #region Sleep Counter
                    // Sleep counter resets are skipped while Robot_sleep_mode_enable is true. Each
                    // reset is logged with the interval and the current battery_state telemetry
                    // value.
                    if (!Robot_sleep_mode_enable && Robot_reset_sleep_counter_enable && reset_sleep_counter_stopwatch.ElapsedMilliseconds >= Robot_reset_sleep_counter_time)
                    {
                        reset_sleep_counter_stopwatch.Restart();
                        Robot_api.Robot_reset_sleep_counter();
                        Add_line_to_log_file("Reset Sleep Counter", "Sleep Counter - " + Robot_reset_sleep_counter_time + ", battery State - "
                            + Get_robot_telemetry_by_index(Get_index_of_enum_value("TelemetryIndex", "battery_state", ""), true).ToString());
                    }
                    #endregion

                    // User messages are polled on their own interval and stopwatch, like the jobs
                    // above.
                    if (Robot_get_messages_enable && get_robot_messages_stopwatch.ElapsedMilliseconds >= Robot_get_messages_time)
                    {
                        get_robot_messages_stopwatch.Restart();
                        Robot_api.Robot_get_user_messages();
                    }

                }
                #endregion

                #region renew network communication
                // Only when offline work is selected and the network is down does this block act,
                // once every RENEW_COMMUNICATION_TIME_INTERVAL: it zeroes the retry count and
                // wakes Background_tasks_handler, whose pass ends with
                // Run_background_thread_states.
                if (!Network_connection && Work_offline && Renew_network_communication_stopwatch.ElapsedMilliseconds >= RENEW_COMMUNICATION_TIME_INTERVAL)
                {
                    Renew_network_communication_stopwatch.Restart();
                    Renew_communication_retry = 0;
                    Robot_background_thread_pause_event.Set();
                }
                #endregion
            }
        }

        /// <summary>
        /// An endless async void loop, so callers cannot await it. Each wake-up runs four steps in
        /// order: a pending forced production test, a pending check of locally saved test results,
        /// the remote-to-local backup loop, and finally Run_background_thread_states.
        /// </summary>
        public async static void Background_tasks_handler()
        {
            while (true)
            {
                Robot_background_thread_pause_event.WaitOne(Timeout.Infinite);
                // Resetting the event right after waking means each Set produces one pass. A Set
                // that arrives during a pass leaves the event signaled, so the next wait returns
                // at once.
                Robot_background_thread_pause_event.Reset();

                #region force reprocess test

                // Runs only when a repeat was requested and the update server answers. Otherwise
                // the flag stays set and is tried again on the next wake-up.
                if (Engine.Procedures.Production_tests_force_repeat_process && Engine.Procedures.Update_server_is_alive())
                {
                    if (!Robot_info.Is_connected)
                        Start_robot_communication();

                    // The flag is cleared before the test runs, so a request made while the test
                    // is running sets it again and is handled on a later wake-up.
                    Engine.Procedures.Production_tests_force_repeat_process = false;

                    // Before the self test starts, non-analog machines get periodic communication
                    // and analog machines get analog data polling.
                    if( Machine_is_not_analog() )                    
                        Robot_enable_periodic_communication(true);
                    else
                        Robot_enable_analog_data(true);
                    
                    // A true result publishes the procedure's final result and remark; a false
                    // result publishes a failure with the text Error.
                    if (await Engine.Procedures.Start_production_self_test())
                    {
                        Publish(new Events.ProductionTestsRepeatedEvent(Server.Engine.Procedures.Final_result, Server.Engine.Procedures.Final_remark));
                    }
                    else
                    {
                        Publish(new Events.ProductionTestsRepeatedEvent(false, "Error"));
                    }
                }

                #endregion

                Task<bool?> check_backup_test_results_to_the_server_status = null;               
                // Only the check_for_sql_server_saved_tests_results state does any work here. It
                // marks the status as checking, waits for the saved production and is-alive
                // results for the current robot ID and serial number to be inserted, then marks
                // the status as not checking. All other states leave the status unchanged.
                switch (Engine.Procedures.Result_backup_status)
                {
                    case GlobalVariables.BackupToServerStatus.check_for_sql_server_saved_tests_results:
                        Engine.Procedures.Result_backup_status = GlobalVariables.BackupToServerStatus.is_checking_for_backup_test_results;
                        check_backup_test_results_to_the_server_status = Engine.Procedures.Insert_localdb_backup_production_and_is_alive_tests_results(Robot_info.Robot_ID, Robot_info.Robot_serial_number);
                        await check_backup_test_results_to_the_server_status.ConfigureAwait(false);
                        Engine.Procedures.Result_backup_status = GlobalVariables.BackupToServerStatus.not_checking_for_sql_server_saved_tests_results;
                        break;
                    case GlobalVariables.BackupToServerStatus.is_checking_for_backup_test_results:
                        break;
                    case GlobalVariables.BackupToServerStatus.not_checking_for_sql_server_saved_tests_results:
                        break;
                    default:
                        break;
                }

                #region move tables between remote and local
                // Runs at least once per wake-up. Each pass backs up one category through
                // Backup_To_SQL_Express and then waits 2 s, and the loop repeats while any of the
                // three remote lists is non-empty.
                do
                {
                    if (!(Remote_sql_server_tables_to_backup.Count == 0 && Remote_sql_server_stored_procedures_to_backup.Count == 0 &&
                                                                               Remote_sql_server_user_defined_tables_to_backup.Count == 0))
                    {
                        if (check_backup_test_results_to_the_server_status != null)
                        {
                            await check_backup_test_results_to_the_server_status;
                            check_backup_test_results_to_the_server_status = null;
                        }
                        SQLHandler.SQLServer.Open_SQLExpress_connection();
                        Robot_info.Local_db_healthy = await SQLHandler.SQLServer.Local_db_healthy().ConfigureAwait(false);
                        // An unhealthy local database ends the whole backup. If the engine was
                        // resumed, it is marked stopped and BackupDBEngineEvent(false) is
                        // published. The connection is then closed, all three lists are cleared,
                        // and the break leaves the loop at once.
                        if (!Robot_info.Local_db_healthy)
                        {
                            if (Backup_db_engine_status == GlobalVariables.BackupDBEngine.resumed)
                            {
                                Backup_db_engine_status = GlobalVariables.BackupDBEngine.stopped;
                                Publish(new Events.BackupDBEngineEvent(false));
                            }
                            SQLHandler.SQLServer.Connection.Close();
                            Remote_sql_server_tables_to_backup.Clear();
                            Remote_sql_server_stored_procedures_to_backup.Clear();
                            Remote_sql_server_user_defined_tables_to_backup.Clear();
                            break;
                        }

                        // The connection is reopened before each major step, and ManageDatabase
                        // runs only while the engine is in the resumed state.
                        SQLHandler.SQLServer.Open_SQLExpress_connection();
                        if (Backup_db_engine_status == GlobalVariables.BackupDBEngine.resumed)
                        {
                            await SQLHandler.SQLServer.ManageDatabase().ConfigureAwait(false);
                        }

                        // Proccess_start is written to the backup table before copying, while
                        // Proccess_end is written only if the engine is still resumed afterwards.
                        await Update_backup_table(UpdateTypeAction.Proccess_start).ConfigureAwait(false);
                        SQLHandler.SQLServer.Open_SQLExpress_connection();
                        Backup_To_SQL_Express();
                        if (Backup_db_engine_status == GlobalVariables.BackupDBEngine.resumed)
                        {
                            await Update_backup_table(UpdateTypeAction.Proccess_end).ConfigureAwait(false);
                        }
                    }
                    else if (Backup_db_engine_status == GlobalVariables.BackupDBEngine.resumed)
                    {
                        // When nothing is queued, a resumed engine is marked stopped and the stop
                        // is published once. Later empty passes find it already stopped and
                        // publish nothing.
                        Backup_db_engine_status = GlobalVariables.BackupDBEngine.stopped;
                        Publish(new Events.BackupDBEngineEvent(false));
                    }
                    await Task.Delay(2000);
                } while (Remote_sql_server_tables_to_backup.Count != 0 || Remote_sql_server_stored_procedures_to_backup.Count != 0 || Remote_sql_server_user_defined_tables_to_backup.Count != 0);
                #endregion             

                Run_background_thread_states();
            }
        }

        /// <summary>
        /// Copies one category per call in a fixed priority: tables first, then user-defined
        /// tables, then stored procedures. Stored procedures therefore wait until both other lists
        /// are empty.
        /// </summary>
        private static void Backup_To_SQL_Express()
        {
            if (Remote_sql_server_tables_to_backup.Count > 0)
                Backup_To_SQLExpress_tables();
            else if (Remote_sql_server_user_defined_tables_to_backup.Count > 0)
                Backup_To_SQLExpress_User_defined_tables();
            else if (Remote_sql_server_stored_procedures_to_backup.Count > 0)
                Backup_To_SQLExpress_stored_procedures();
        }
        #endregion

        /// <summary>
        /// Runs synchronously, logs each stage and publishes every outcome as a
        /// MainboardReplecementEvent. The steps are: read the new mainboard serial number, register
        /// the replacement through PriorityAPI, write the robot serial number and the returned
        /// software version, run a per-type step, re-announce the BLE name, then reset the robot
        /// and publish the list of calibrations to perform. Any failed step publishes its own
        /// message and stops the process.
        /// </summary>
        public static Task Robot_mainboard_replacement(string serial_number)
        {

            string mainboard_replacement_result = string.Empty;

            try
            {
                Add_line_to_log_file("Mainboard Replacement", "Start, Robot serial- " + serial_number + ", Mainboard_serial_number - " + Robot_info.Mainboard_serial_number);

                int mainboard_serial_string_id = Get_index_of_enum_value(GlobalVariables.EepromStringId.API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER.GetType().Name,
                                                      GlobalVariables.EepromStringId.API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER.ToString(), "");

                // Fails when the EEPROM read does not succeed or leaves Mainboard_serial_number
                // empty.
                if (!Get_robot_eeprom_strings(mainboard_serial_string_id, mainboard_serial_string_id, LONG_TIME_FOR_ROBOT_RESPONSE) || Robot_info.Mainboard_serial_number == string.Empty)
                {
                    mainboard_replacement_result = "The mainboard replacement process has failed due to a missing mainboard serial number.";
                    Add_line_to_log_file("Mainboard Replacement", "can't get mainboard serial number");
                    Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                    return null;
                }

                // A serial number equal to this fixed string is treated the same way as a missing
                // one.
                if (Robot_info.Mainboard_serial_number == "ÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿÿ")
                {
                    mainboard_replacement_result = "The mainboard replacement process has failed due to a missing mainboard serial number.";
                    Add_line_to_log_file("Mainboard Replacement", "can't get mainboard serial number");
                    Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                    return null;
                }

                // The PriorityAPI result carries both status and data. An empty string, or one
                // containing the unsuccessful marker, aborts; any other text is parsed as the
                // software version further down.
                mainboard_replacement_result = Server.API.PriorityAPI.Update_priority_parameters(serial_number, (int)Robot_info.Robot_type,
                                                                                                 Robot_info.Mainboard_version, Robot_info.Mainboard_serial_number,
                                                                                                 API.PriorityAPI.PriorityUpadateParamsProcedure.Mainboard_replacement);

                Add_line_to_log_file("Mainboard Replacement", "Mainboard_replacement_result - " + mainboard_replacement_result);


                if (mainboard_replacement_result == string.Empty || mainboard_replacement_result.Contains("Replacement procedure was: Unsuccessful"))
                {
                    Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                    return null;
                }

                int robot_serial_string_id = Get_index_of_enum_value(GlobalVariables.EepromStringId.API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER.GetType().Name,
                                                      GlobalVariables.EepromStringId.API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER.ToString(), "");

                if (!Robot_api.Robot_set_eeprom_string(robot_serial_string_id, serial_number))
                {
                    mainboard_replacement_result = "The mainboard replacement process has failed." + Environment.NewLine + "Please try again";
                    Add_line_to_log_file("Mainboard Replacement", "Set eeprom string fail 1");
                    Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                    return null;
                }

                int software_version_param_id = Get_index_of_enum_value(GlobalVariables.EepromParameterId.API_EEPROM_PARAM_ID_SOFTWARE_VERSION.GetType().Name,
                                                      GlobalVariables.EepromParameterId.API_EEPROM_PARAM_ID_SOFTWARE_VERSION.ToString(), "");

                // A result that is not a plain unsigned number throws here and lands in the catch
                // block, which publishes the result text as it stands.
                uint software_version_id = uint.Parse(mainboard_replacement_result);

                Add_line_to_log_file("Mainboard Replacement", "software_version - " + software_version_id);

                if (!Robot_api.Robot_set_eeprom_param((byte)software_version_param_id, software_version_id, false, LONG_TIME_FOR_ROBOT_RESPONSE))
                {
                    mainboard_replacement_result = "The mainboard replacement process has failed." + Environment.NewLine + "Please try again";
                    Add_line_to_log_file("Mainboard Replacement", "Set eeprom string fail 2");
                    Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                    return null;
                }

                // Only RX robots must answer a fresh telemetry request before the process
                // continues. Api_params_returned is reset first so that an earlier signal cannot
                // satisfy the wait.
                if (Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot)
                {
                    Robot_api.Api_params_returned.Reset();
                    Robot_api.Robot_get_telemetry();
                    if (!Robot_api.Api_params_returned.WaitOne(SHORT_TIME_FOR_ROBOT_RESPONSE))
                    {
                        mainboard_replacement_result = "The mainboard replacement process has failed." + Environment.NewLine + "Please try again";
                        Add_line_to_log_file("Mainboard Replacement", "RX get telemetry failed");
                        Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                        return null;
                    }
                }

                // RS, RC and RK robots get a hardware factory default followed by a
                // LONG_TIME_FOR_ROBOT_RESPONSE pause. RX and RT robots instead have their model ID
                // written. Any other type aborts with Invalid Robot Type.
                switch (Robot_info.Robot_type)
                {
                    case GlobalVariables.RobotType.RS_robot:
                    case GlobalVariables.RobotType.RC_robot:
                    case GlobalVariables.RobotType.RK_robot:
                        Robot_factory_default(RobotAPI.FactoryDefaultType.Factory_default_hardware, true);
                        Thread.Sleep(LONG_TIME_FOR_ROBOT_RESPONSE);
                        break;

                    case GlobalVariables.RobotType.RX_robot:
                        int rx_model_param_id = Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ROBOT_MODEL_ID", "");

                        uint rx_robot_model_id = 0;

                        // The model ID is derived from the software version: values up to 3 are
                        // kept and larger values drop by one, so version 3 gives model 3 and
                        // version 5 gives model 4.
                        if (software_version_id <= 3)
                            rx_robot_model_id = software_version_id;
                        else
                            rx_robot_model_id = software_version_id - 1;

                        if (!Robot_api.Robot_set_eeprom_param(rx_model_param_id, rx_robot_model_id, false, LONG_TIME_FOR_ROBOT_RESPONSE))
                        {
                            mainboard_replacement_result = "The mainboard replacement process has failed." + Environment.NewLine + "Please try again";
                            Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                            return null;
                        }
                        break;

                    case GlobalVariables.RobotType.RT_robot:
                        int rt_model_param_id = Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ROBOT_MODEL_ID", "");

                        uint rt_robot_model_id = 0;

                        // Uses the same mapping as the RX case, so version 2 gives model 2 and
                        // version 4 gives model 3.
                        if (software_version_id <= 3)
                            rt_robot_model_id = software_version_id;
                        else
                            rt_robot_model_id = software_version_id - 1;

                        if (!Robot_api.Robot_set_eeprom_param(rt_model_param_id, rt_robot_model_id, false, LONG_TIME_FOR_ROBOT_RESPONSE))
                        {
                            mainboard_replacement_result = "The mainboard replacement process has failed." + Environment.NewLine + "Please try again";
                            Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                            return null;
                        }
                        break;

                    case GlobalVariables.RobotType.None:
                    default:
                        mainboard_replacement_result = "Invalid Robot Type";
                        Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                        return null;
                }

                Add_line_to_log_file("Mainboard Replacement", " set ble device name start");
                // RK robots receive both BLE naming commands through Robot_set_ble_name, while
                // other types run the three send-and-wait rounds below.
                if (Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot)
                {
                    Robot_set_ble_name();                    
                }
                else
                {
                    int sleep_time = ROBOT_TELEMETRY_DEFAULT_TIME;
                    int ble_connection_checks = 20;
                    bool ble_connected = false;
                    // Each round sends one command and then makes up to 20 checks, each of which
                    // sleeps sleep_time and then calls Wait_for_ble_connection; a BLE connection
                    // ends the round. Without one, the round repeats until
                    // Wait_for_uart_connection succeeds. On RX robots the loop condition is false,
                    // so each round runs only once.
                    do
                    {
                        Thread.Sleep(sleep_time);
                        // The first round sends bluetooth_mainboard_serial_number, and the two
                        // later rounds both send bluetooth_device_name.
                        Robot_miscellaneous("bluetooth_mainboard_serial_number", new List<byte>(), false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                        for (int i = 0; i < ble_connection_checks; i++)
                        {
                            Thread.Sleep(sleep_time);
                            if (Robot_api.Wait_for_ble_connection(sleep_time))
                            {
                                ble_connected = true;
                                break;
                            }
                        }

                        if (ble_connected)
                            break;

                        Thread.Sleep(sleep_time);

                    } while (!Robot_api.Wait_for_uart_connection(sleep_time) && !(Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot));

                    Thread.Sleep(sleep_time);
                    // ble_connected is cleared so that the next round judges its own connection
                    // rather than reusing the previous result.
                    ble_connected = false;
                    do
                    {
                        Thread.Sleep(sleep_time);
                        Robot_miscellaneous("bluetooth_device_name", new List<byte>(), false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                        for (int i = 0; i < ble_connection_checks; i++)
                        {
                            Thread.Sleep(sleep_time);
                            if (Robot_api.Wait_for_ble_connection(sleep_time))
                            {
                                ble_connected = true;
                                break;
                            }
                        }

                        if (ble_connected)
                            break;

                        Thread.Sleep(sleep_time);

                    } while (!Robot_api.Wait_for_uart_connection(sleep_time) && !(Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot));

                    Thread.Sleep(sleep_time);
                    ble_connected = false;
                    do
                    {
                        Thread.Sleep(sleep_time);
                        Robot_miscellaneous("bluetooth_device_name", new List<byte>(), false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                        for (int i = 0; i < ble_connection_checks; i++)
                        {
                            Thread.Sleep(sleep_time);
                            if (Robot_api.Wait_for_ble_connection(sleep_time))
                            {
                                ble_connected = true;
                                break;
                            }
                        }

                        if (ble_connected)
                            break;

                        Thread.Sleep(sleep_time);

                    } while (!Robot_api.Wait_for_uart_connection(sleep_time) && !(Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot));
                }
                Add_line_to_log_file("Mainboard Replacement", " set ble device name finished");
                // The success text lists the calibrations to run for each type; RT robots get only
                // the header, with no list appended.
                mainboard_replacement_result = "Mainboard Replacement procedure Finished Successfully." + Environment.NewLine + "Factory default hardware was done." + Environment.NewLine + "Note: These Calibrations must be executed:" + Environment.NewLine;

                if (Robot_info.Robot_type == GlobalVariables.RobotType.RS_robot)
                {
                    mainboard_replacement_result += "1. Wire Calibration." + Environment.NewLine + "2. Front Wheel Calibration." + Environment.NewLine + "3. Bumper Calibration." + Environment.NewLine + "4. Tilt Calibration.";
                }
                else if (Robot_info.Robot_type == GlobalVariables.RobotType.RC_robot)
                {
                    mainboard_replacement_result += "1. Wire Calibration." + Environment.NewLine + "2. Front Wheel Calibration." + Environment.NewLine + "3. Tilt Calibration.";
                }
                else if (Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot)
                {
                    mainboard_replacement_result += "1. Drive Calibration." + Environment.NewLine;
                }
                else if (Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot)
                {
                    mainboard_replacement_result += "1. Wire Calibration." + Environment.NewLine + "2. Bumper Calibration." + Environment.NewLine + "3. Tilt Calibration.";
                }
                // After the reset, the success text is published, the calibration state is
                // reported and all EEPROM strings are read again.
                Robot_reset(true);
                Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result)); 
                Robot_check_calibration_state();
                Get_robot_eeprom_strings(0, -1, LONG_TIME_FOR_ROBOT_RESPONSE); // download all "strings" values
            }
            catch (Exception ex)
            {
                // Publishes whatever message had been set when the exception occurred, which is
                // still empty if the first log call threw.
                Publish(new Events.MainboardReplecementEvent(mainboard_replacement_result));
                Catch_exception(ex, "Robot_mainboard_replacement");
            }
            return null;
        }

        /// <summary>
        /// An async void method, so callers cannot await the burn. When no path is given, the file
        /// named by Robot_info.Software_update_version_path is taken from the local Software
        /// Versions folder. If that file is missing or empty it is first downloaded over HTTP, and
        /// the download outcome is published as a progress message. After burning, periodic
        /// communication is turned back on and EEPROM strings 0 to 3 are read again.
        /// </summary>
        public static async void Robot_burnning(GlobalVariables.RobotType robot_type, string baud_rate, string path = null, string com_port = null, bool verify = false)
        {
            if (path == null)
            {
                string software_version_file_name = Path.GetFileName(Robot_info.Software_update_version_path);
                // software_version_local_full_path is a shared static field, so the chosen path
                // remains visible to other members after this call.
                software_version_local_full_path = Application_local_folder_path + "Software Versions\\" + software_version_file_name;

                if (!File.Exists(software_version_local_full_path) || new FileInfo(software_version_local_full_path).Length == 0)
                {
                    long server_software_version_size = 0;

                    await File_download_http(Robot_info.Software_update_version_path, software_version_local_full_path);

                    server_software_version_size = new FileInfo(software_version_local_full_path).Length;

                    // A zero length after the download is reported as a missing server file, and
                    // the burn still proceeds with that path.
                    if (server_software_version_size == 0)
                        Publish(new Events.UpdateProgressBarEvent(GlobalVariables.ProcesState.file_download, 0, "Can't find the file in the server, Please check your FTP connection."));
                    else
                        Publish(new Events.UpdateProgressBarEvent(GlobalVariables.ProcesState.file_download, 0, "Download burning file"));
                }

                path = software_version_local_full_path;
            }

            await Burn_new_software_verion(robot_type, baud_rate, path, com_port, verify);
            Robot_enable_periodic_communication(true);
            Get_robot_eeprom_strings(0, 3);
        }

        public static void Robot_remote_control(bool mow_enable, bool down_enable, bool up_enable, bool right_enable, bool left_enable)
        {
            Robot_api.Remote_control_enable(mow_enable, down_enable, up_enable, right_enable, left_enable);
        }

        /// <summary>
        /// Writes the GSM flag (true as 1, false as 0) and reads it back after 400 ms, up to
        /// max_retry times. Returns true on the first read-back that matches
        /// RobotAPI.Requested_eeprom_param_value. Returns false after all retries fail, or at once
        /// when max_retry is 0 or less.
        /// </summary>
        public static bool Robot_set_gsm_enable_flag(bool gsm_enable, int max_retry = 3)
        {
            uint gsm_enable_flag = Convert.ToUInt32(gsm_enable);
            short index = (short)Get_index_of_enum_value("EepromParameterId", GlobalVariables.EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_GSM.ToString(), "");

            for (int retry = 0; retry < max_retry; retry++)
            {
                Robot_api.Robot_set_eeprom_param(index, gsm_enable_flag, false, LONG_TIME_FOR_ROBOT_RESPONSE);
                Thread.Sleep(400);
                Robot_api.Robot_get_eeprom_param(index);

                if (RobotAPI.Requested_eeprom_param_value == gsm_enable_flag)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Publishes a RomCrcTestEvent that compares the robot's ROM CRC with Robot_info.Rom_crc.
        /// When the stored CRC is unknown, a failure is published first and the check still runs.
        /// Because a null nullable int compares unequal to any int, the later comparison also
        /// reports a failure in that case.
        /// </summary>
        public static void Robot_check_rom_crc()
        {
            if (!Robot_info.Rom_crc.HasValue)
                Publish(new Events.RomCrcTestEvent(false, 0, "Unknown Rom CRC", false));

            bool is_connected = false;

            // Sends up to three requests, and the first success stops the retries.
            for (int retry = 0; retry < 3; retry++)
            {
                if (Robot_api.Robot_get_rom_crc(true))
                {
                    is_connected = true;
                    break;
                }
            }

            // The code is read from the stored rom_memory_test response even when all three
            // requests failed, so in that case it holds whatever value was stored before.
            int rom_crc_code = (int)Robot_api.Response_info[Get_api_message_id(GlobalVariables.ApiMessageIdType.rom_memory_test.ToString(), GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter;

            if (!is_connected)
                Publish(new Events.RomCrcTestEvent(false, rom_crc_code, "No Connection to Robot", is_connected));
            else
            {
                if (Robot_info.Rom_crc == rom_crc_code)
                    Publish(new Events.RomCrcTestEvent(true, rom_crc_code, "", is_connected));
                else
                    Publish(new Events.RomCrcTestEvent(false, rom_crc_code, "", is_connected));
            }
        }

        /// <summary>
        /// Publishes a GeneralEvent with Send_rom_crc set. Rom_crc stays null when all three
        /// requests fail, so receivers can tell that no value was read.
        /// </summary>
        public static void Robot_get_rom_crc()
        {
            Events.GeneralEvent general_event = new Events.GeneralEvent(null, null, null)
            {
                Send_rom_crc = true,
                Rom_crc = null
            };

            for (int retry = 0; retry < 3; retry++)
            {
                if (Robot_api.Robot_get_rom_crc(true))
                {
                    general_event.Rom_crc = (int)Robot_api.Response_info[Get_api_message_id(GlobalVariables.ApiMessageIdType.rom_memory_test.ToString(), GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter;
                    break;
                }
            }

            Publish(general_event);
        }

        /// <summary>
        /// Looks up the message ID by name and packs the parameters. For Eeprom_param_set, each
        /// value becomes the byte array from Convert_long_value_to_byte_array. For any other
        /// message, each value is cast to one byte that keeps its low 8 bits, so 300 becomes 44. A
        /// null list sends no parameter bytes.
        /// </summary>
        public static byte[] Robot_api_message(string api_message_name, List<uint> parameters = null, int parameter_id = 0, byte bitmap = 0, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            List<byte> convert_parameters = new List<byte>();
            int index = Get_index_of_enum_value("ApiMessageId", api_message_name, "");

            foreach (var parameter in parameters ?? new List<uint>())
            {
                if (api_message_name == "Eeprom_param_set")
                {
                    convert_parameters.AddRange(GlobalFunctions.Convert_long_value_to_byte_array(parameter).ToList());
                }
                else
                {
                    convert_parameters.Add((byte)parameter);
                }
            }

            return Robot_api.Robot_send_api_message(index, convert_parameters, parameter_id, bitmap, wait_for_ack, max_waiting_time);
        }

        public static void Robot_check_calibration_state()
        {
            Publish(new Events.CalibrationStateEvent(Robot_api.Get_calibrations_state()));
        }

        public static void Robot_set_mow_pwm(double pwm, int direction)
        {
            Robot_api.Robot_set_mow_pwm(pwm, direction);
        }

        public static void Robot_set_drive_pwm(byte pwm_left, byte pwm_right, byte direction_left, byte direction_right)
        {
            Robot_api.Robot_set_drive_pwm(pwm_left, pwm_right, direction_left, direction_right);
        }

        /// <summary>
        /// Sends the mainboard serial number command, waits ROBOT_GET_MESSAGES_DEFAULT_TIME, then
        /// sends the device name command; both sends use the short response time.
        /// </summary>
        public static void Robot_set_ble_name()
        {
            Robot_api.Robot_send_miscellaneous(Get_index_of_enum_value("MiscellaneousType", GlobalVariables.MiscellaneousType.bluetooth_mainboard_serial_number.ToString(), ""), new List<byte>(), false, SHORT_TIME_FOR_ROBOT_RESPONSE);
            Thread.Sleep(ROBOT_GET_MESSAGES_DEFAULT_TIME);
            Robot_api.Robot_send_miscellaneous(Get_index_of_enum_value("MiscellaneousType", GlobalVariables.MiscellaneousType.bluetooth_device_name.ToString(), ""), new List<byte>(), false, SHORT_TIME_FOR_ROBOT_RESPONSE);
        }

        /// <summary>
        /// Turns periodic communication on, with 25000 as its second argument, before asking the
        /// robot for its SD card file names. The single-file contents request below does the same.
        /// </summary>
        public static void Get_sd_card_files_name()
        {
            Robot_enable_periodic_communication(true, 25000);
            Robot_api.Get_sd_card_files_name();
        }

        public static void Get_sd_card_files_content(string file_name)
        {
            Robot_enable_periodic_communication(true, 25000);
            List<string> files_name = new List<string>() { file_name };
            Robot_api.Get_sd_card_files_content(files_name);
        }

        public static void Delete_sd_card_files(List<string> files_name)
        {
            Robot_api.Delete_sd_card_file(files_name);
        }

        /// <summary>
        /// An async void method that callers cannot await, so the published RobotResponseEvent is
        /// the only completion signal. It calls Robot_dummy every 10 ms until it returns true or
        /// max_waiting_time ms have passed; the default of -1 means no limit. With 500, it gives up
        /// after about 500 ms plus the time each Robot_dummy call takes. The event is published
        /// whether or not the robot answered.
        /// </summary>
        public async static void Wait_for_robot_response(bool publish_response = true, int max_waiting_time = -1)
        {
            Stopwatch waiting_time = new Stopwatch();
            waiting_time.Restart();

            while (!Robot_dummy(SHORT_TIME_FOR_ROBOT_RESPONSE) && (waiting_time.ElapsedMilliseconds < max_waiting_time || max_waiting_time == -1))
            {
                await Task.Delay(10);
            }
            waiting_time.Stop();

            if (publish_response)
                Publish(new Events.RobotResponseEvent());
        }

        /// <summary>
        /// Never returns null: an unloaded table yields a new empty list, while a loaded table is
        /// returned as the shared list itself.
        /// </summary>
        public static List<GlobalVariables.SoftwareVerions> Get_software_version_table()
        {
            if (GlobalVariables.Software_version_table != null)
                return GlobalVariables.Software_version_table;
            else
                return new List<GlobalVariables.SoftwareVerions>();
        }

        /// <summary>
        /// Erases the log on the robot, reads the EEPROM parameters again, then publishes both log
        /// tables in one event. The battery run time variant below follows the same order.
        /// </summary>
        public static void Erase_operation_log_data()
        {
            Robot_api.Erase_operation_log();
            Get_robot_eeprom_parameters(false, 0, -1, -1, 200);
            Publish(new Events.OperationLogResponseEvent(Robot_api.Get_operation_events_log_table(), Robot_api.Get_battery_run_time_log_table()));
        }

        public static void Erase_battery_run_time_log_data()
        {
            Robot_api.Erase_battery_run_time_log();
            Get_robot_eeprom_parameters(false, 0, -1, -1, 200);
            Publish(new Events.OperationLogResponseEvent(Robot_api.Get_operation_events_log_table(), Robot_api.Get_battery_run_time_log_table()));
        }

        /// <summary>
        /// Publishes the lawn options table together with both info variants in a single event.
        /// </summary>
        public static void Get_lawn_options_data()
        {
            Publish(new Events.LawnOptionsResponseEvent(Robot_api.Get_lawn_options_table(), Robot_api.Get_lawn_options_info(), Robot_api.Get_lawn_options_alternative_info()));
        }

        public static void Get_operation_log_data()
        {
            Publish(new Events.OperationLogResponseEvent(Robot_api.Get_operation_events_log_table(), Robot_api.Get_battery_run_time_log_table()));
        }

        /// <summary>
        /// The two overloads pick the standard or the alternative lawn options format by argument
        /// type, and both return Robot_api's result.
        /// </summary>
        public static bool Send_lawn_options_data(GlobalVariables.LawnOptionsInfo lawn_options_info)
        {
            return Robot_api.Send_lawn_options_info(lawn_options_info);
        }

        public static bool Send_lawn_options_data(GlobalVariables.LawnOptionsAlternativeInfo lawn_options_alt_info)
        {
            return Robot_api.Send_lawn_options_info(lawn_options_alt_info);
        }

        /// <summary>
        /// Copies the current EEPROM values into the user settings by matching Param_index to
        /// Parameter_id. Any exception is logged and returns false, leaving the entries before the
        /// failing one already updated.
        /// </summary>
        public static bool Save_user_setting()
        {
            try
            {
                for (int i = 0; i < GlobalVariables.User_settings_dictionary.Count(); i++)
                {
                    GlobalVariables.User_settings_dictionary[i].Param_value = GlobalVariables.Eeprom_param_values.Find(eeprom => eeprom.Parameter_id == GlobalVariables.User_settings_dictionary[i].Param_index).Parameter_value;
                }

                return true;
            }

            catch (Exception ex)
            {
                Catch_exception(ex, "Save_user_setting");
                return false;
            }
        }

        #region Robot Rom Settings Version Number

        /// <summary>
        /// Returns false without publishing when the version table is missing or no robot is
        /// connected. Otherwise it takes the first entry for this robot type whose mainboard
        /// version list contains the current version. If no entry matches, or the match has no
        /// configuration, the previous Robot_configuration is kept, yet it is still published and
        /// true is returned.
        /// </summary>
        private static bool Find_robot_configuration()
        {
            if (GlobalVariables.Software_version_table == null || !Robot_info.Is_connected)
                return false;

            try
            {
                GlobalVariables.SoftwareVerions software_version = GlobalVariables.Software_version_table.Find(
                                                                        (GlobalVariables.SoftwareVerions version) => version.Robot_type == (int)Robot_info.Robot_type
                                                                        && version.Mainboard_versions.Contains(Robot_info.Mainboard_version));

                if (software_version != null && software_version.Configuration != null)
                    Robot_info.Robot_configuration = software_version.Configuration;

                Publish(new Events.RobotConfigurationEvent(Robot_info.Robot_type, Robot_info.Robot_configuration));

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region Json Build

        /// <summary>
        /// Builds one entry per parameter, listing the byte positions it fills in the message
        /// (range1) and the byte values for those positions (range2), then serializes the whole
        /// list. Positions run on across parameters, so Byte, Short, Long fill position 0, then 1
        /// and 2, then 3 through 6.
        /// </summary>
        public static string Get_testing_param_to_change(int api_message_id, GlobalVariables.ApiMessageCommandType Selected_api_message)
        {
            List<GlobalVariables.DBComplexStringParse> comp_parsing_list = new List<GlobalVariables.DBComplexStringParse>();
            GlobalVariables.DBComplexStringParse db_complex_string_parse;

            int i = 0;
            foreach (GlobalVariables.ApiMessageParameterType parameter in Selected_api_message.Parameters)
            {
                db_complex_string_parse = new GlobalVariables.DBComplexStringParse();
                switch (parameter.Type)
                {
                    case GlobalVariables.ApiMessageParameterType.ParameterType.Byte:
                        db_complex_string_parse.range1.Add(i);
                        db_complex_string_parse.range2.Add(parameter.Calculated_value);
                        i++;
                        break;

                    // Short values are split by Convert_short_value_to_byte_array into two bytes,
                    // kept in the order that helper returns them; Long values below are split into
                    // four bytes the same way.
                    case GlobalVariables.ApiMessageParameterType.ParameterType.Short:
                        for (int j = 0; j < 2; j++)
                        {
                            db_complex_string_parse.range1.Add(i);
                            i++;
                        }

                        byte[] short_value_bytes = GlobalFunctions.Convert_short_value_to_byte_array((short)parameter.Calculated_value);

                        db_complex_string_parse.range2.Add(short_value_bytes[0]);
                        db_complex_string_parse.range2.Add(short_value_bytes[1]);
                        break;

                    case GlobalVariables.ApiMessageParameterType.ParameterType.Long:
                        for (int j = 0; j < 4; j++)
                        {
                            db_complex_string_parse.range1.Add(i);
                            i++;
                        }

                        byte[] long_value_bytes = GlobalFunctions.Convert_long_value_to_byte_array((uint)parameter.Calculated_value);

                        db_complex_string_parse.range2.Add(long_value_bytes[0]);
                        db_complex_string_parse.range2.Add(long_value_bytes[1]);
                        db_complex_string_parse.range2.Add(long_value_bytes[2]);
                        db_complex_string_parse.range2.Add(long_value_bytes[3]);
                        break;

                    // Unknown types take no positions but still add an empty entry, so the list
                    // keeps exactly one entry per parameter.
                    default:
                        break;
                }

                comp_parsing_list.Add(db_complex_string_parse);

            }
            return GlobalFunctions.Convert_db_complex_list_to_string(comp_parsing_list);
        }
        #endregion

    }
}
