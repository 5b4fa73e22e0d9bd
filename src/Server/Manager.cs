/*
 * Public controls for robot communication and the reads of robot eeprom, telemetry and analog
 * data. Most Robot_* setters share one argument convention: -1 restores the default period, 0
 * sends one request right away without changing the period, and any other value becomes the new
 * period in milliseconds. Enabling a task also starts its stopwatch. The read methods follow a
 * request-and-wait pattern: reset a Robot_api wait handle, send the request, wait with a timeout,
 * then read the cached Robot_api.Response_info and publish an event. Get_robot_settings chains the
 * eeprom string, default-parameter and parameter reads and marks the settings as received only
 * when all three succeed.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Server.Events;

#endregion

namespace Server
{
    public static partial class Manager
    {

        #region Public Methods

        /// <summary>
        /// Sets the check-connection flag and period. -1 picks a default from the current state:
        /// 2000 ms when Robot_info.Is_connected and 100 ms otherwise. 0 leaves the period unchanged
        /// and only calls Set_robot_type(None) when Robot_get_type already reports None. Any other
        /// value becomes the period.
        /// </summary>
        public static void Robot_check_connection(bool check_connection_enable, int check_connection_time = -1)
        {
            Robot_connection_enable = check_connection_enable;

            // Passing false only clears the flag; the stopwatch is neither stopped nor reset here,
            // and the same holds for the other setters below.
            if(check_connection_enable == true) check_connection_stopwatch.Start();

            if (check_connection_time == -1)
            {
                if (Robot_info.Is_connected == true)
                {
                    if (Robot_api.Get_robot_connection_type() == GlobalVariables.ConnectionType.Http_client)
                        Robot_Check_connection_time = ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME_REMOTE_ACCESS;
                    else
                        Robot_Check_connection_time = ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME;
                }
                else
                    Robot_Check_connection_time = ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME;
            }
            else if (check_connection_time == 0)
            {
                if (Robot_get_type() == GlobalVariables.RobotType.None)
                {
                    Set_robot_type(GlobalVariables.RobotType.None);
                }
            }
            else
            {
                Robot_Check_connection_time = check_connection_time;
            }
        }


        /// <summary>
        /// true sets the connection pause event and false resets it, leaving it unsignaled so a
        /// WaitOne on it blocks. disable_time is stored on every call and is 0 when omitted.
        /// </summary>
        public static void Robot_enable_periodic_communication(bool robot_communication_disable, int disable_time = 0)
        {
            if(robot_communication_disable == true)
                Robot_connection_thread_pause_event.Set();
            else
                Robot_connection_thread_pause_event.Reset();

            Robot_connection_thread_delay_time = disable_time; 
        }


        /// <summary>
        /// Follows the shared convention: -1 restores 10000 ms, 0 sends a single keep-alive with
        /// argument 0 through Robot_api and leaves the period as it was, and any other value
        /// becomes the period.
        /// </summary>
        public static void Robot_enable_keep_alive(bool connector_keep_alive_enable, int connector_keep_alive_time = -1)
        {
            Robot_connector_keep_alive_enable = connector_keep_alive_enable;

            if (connector_keep_alive_enable == true) keep_alive_connector_connection_stopwatch.Start();

            if (connector_keep_alive_time == -1)
            {
                Robot_connector_keep_alive_time = ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME;
            }
            else if (connector_keep_alive_time == 0)
            {
                Robot_api.Robot_connector_keep_alive(0);
            }
            else
            {
                Robot_connector_keep_alive_time = connector_keep_alive_time;
            }
        }


        /// <summary>
        /// -1 restores 60000 ms, and 0 sends a single reset-sleep-counter request with argument 0
        /// at once without changing the period.
        /// </summary>
        public static void Robot_reset_sleep_counter(bool reset_sleep_enable, int reset_sleep_time = -1)
        {
            Robot_reset_sleep_counter_enable = reset_sleep_enable;

            if (reset_sleep_enable == true) reset_sleep_counter_stopwatch.Start();

            if (reset_sleep_time == -1)
            {
                Robot_reset_sleep_counter_time = ROBOT_RESET_SLEEP_COUNTER_DEFAULT_TIME;
            }
            else if (reset_sleep_time == 0)
            {
                Robot_api.Robot_reset_sleep_counter(0);
            }
            else
            {
                Robot_reset_sleep_counter_time = reset_sleep_time;
            }
        }


        /// <summary>
        /// A null telemetry_enable leaves the flag as it is, so only the period can be changed. -1
        /// restores 250 ms, and 0 performs one blocking Get_robot_telemetry call of up to 500 ms.
        /// </summary>
        public static void Robot_enable_telemetry(bool? telemetry_enable = null, int telemetry_time = -1)
        {
            if (telemetry_enable != null)
            {
                Robot_telemetry_enable = (bool)telemetry_enable;
                if ((bool)telemetry_enable == true) telemetry_connection_stopwatch.Start();
            }

            if (telemetry_time == -1)
            {
                Robot_telemetry_time = ROBOT_TELEMETRY_DEFAULT_TIME;
            }
            else if (telemetry_time == 0)
            {
                Get_robot_telemetry();
            }
            else
            {
                Robot_telemetry_time = telemetry_time;
            }
        }

        /// <summary>
        /// -1 restores 200 ms, and 0 runs Get_robot_analog_data once on the calling thread, which
        /// waits up to 200 ms for the reply.
        /// </summary>
        public static void Robot_enable_analog_data(bool analog_data_enable, int analog_data_time = -1)
        {
            Robot_analog_data_enable = analog_data_enable;

            if (analog_data_enable == true) analog_reading_connection_stopwatch.Start();

            if (analog_data_time == -1)
            {
                Robot_analog_data_time = ROBOT_ANALOG_DATA_DEFAULT_TIME;
            }
            else if (analog_data_time == 0)
            {
                Get_robot_analog_data();
            }
            else
            {
                Robot_analog_data_time = analog_data_time;
            }
        }

        /// <summary>
        /// Raises the settings request and signals the background pause event. Get_robot_settings
        /// clears the flag only after strings, defaults and values have all arrived, so a failed
        /// read leaves the request standing.
        /// </summary>
        public static void Robot_enable_get_settings()
        {
            Robot_get_setting_enable = true;
            Robot_background_thread_pause_event.Set();
        }

        /// <summary>
        /// The GeneralEvent is published whether or not a robot is connected. Only a connected
        /// robot receives the debug command, together with a log line naming the caller, which
        /// CallerMemberName fills in when the argument is omitted.
        /// </summary>
        public static void Robot_debug_enable(bool robot_get_debug_enable,[CallerMemberName] string caller_name = null)
        {
            Robot_get_debug_enable = robot_get_debug_enable;

            Publish(new GeneralEvent(Robot_get_debug_enable));

            if (Robot_info.Is_connected == true)
            {
                Robot_api.debug_enable_disable(robot_get_debug_enable);
                Add_line_to_log_file("Set Robot Debug Bitmap", "caller_name - " + caller_name + ",Robot Type = " + Robot_info.Robot_type.ToString() + " ,Value = " + robot_get_debug_enable.ToString());
            }
        }

        public static void Robot_get_user_messages_enable(bool? robot_get_user_messages_enable = null, int get_user_messages_time = -1)
        {
            if (robot_get_user_messages_enable != null)
            {
                Robot_get_messages_enable = (bool)robot_get_user_messages_enable;
                if ((bool)robot_get_user_messages_enable == true) 
                    get_robot_messages_stopwatch.Start();
            }

            if (get_user_messages_time == 0)
            {
                Robot_api.Robot_get_user_messages();
            }
            else if (get_user_messages_time == -1)
            {
                Robot_get_messages_time = ROBOT_GET_MESSAGES_DEFAULT_TIME;
            }
            else
            {
                Robot_get_messages_time = get_user_messages_time;
            }
        }


        /// <summary>
        /// Stores the link type on the device entry, passes it to Robot_api whatever device_type
        /// is, and resets the port search mode to all ports. For BLE, the robot's current BLE
        /// device is disconnected, the selection cleared and Kill_ble_java_script_process called.
        /// If the service batch file exists, it runs in a hidden window and this call blocks until
        /// it exits. Other link types kill that process and enumerate ports through Get_all_ports.
        /// </summary>
        public static void Set_connection_type(GlobalVariables.ConnectionType connection_type, GlobalVariables.DeviceType device_type = GlobalVariables.DeviceType.Robot)
        {
            Devices[(int)device_type].Connection_type = connection_type;
            Robot_api.Set_Connection_Type(Devices[(int)device_type].Connection_type);      
            Saerch_mode = GlobalVariables.SearchRobotComPortMode.all_ports;

            if (connection_type == GlobalVariables.ConnectionType.Ble)
            {
                try
                {
                    if (device_type == GlobalVariables.DeviceType.Robot)
                        ((Devices[(int)device_type] as RobotAPI).Communication_device as BLE).Disconnect();

                    Ble_selected_device = string.Empty;
                    Kill_ble_java_script_process();
                    
                    if (File.Exists("C:/RenbeLio/Robotools/Project/Files/Robotools Ble/synodor_ble_service.bat") == true)
                    {
                        System.Diagnostics.Process process = new System.Diagnostics.Process();
                        System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                        startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                        startInfo.FileName = "C:/RenbeLio/Robotools/Project/Files/Robotools Ble/synodor_ble_service.bat";
                        process.StartInfo = startInfo;
                        process.Start();
                        process.WaitForExit();
                    }
                }
                catch (Exception ex)
                {
                    // A failure anywhere in the BLE steps is logged here and the method carries
                    // on.
                    Catch_exception(ex, "Set_connection_type");
                }
            }
            else
            {                
                Kill_ble_java_script_process();
                Get_all_ports();
            }


            // Logging, the ServerSettingEvent and the saved user setting run for every link type,
            // including after a caught BLE error.
            Add_line_to_log_file("Set Connection Type", connection_type.ToString());
            Publish(new ServerSettingEvent(null, null, connection_type));

            // GetHashCode on an enum returns its underlying integer, which is the number
            // Get_connection_type later casts back to ConnectionType.
            Properties.Settings.Default.User_connection_type = connection_type.GetHashCode();
            Properties.Settings.Default.Save();
            Properties.Settings.Default.Upgrade();
        }


        /// <summary>
        /// Returns the live type from the device entry, or the saved user setting while that entry
        /// is still null.
        /// </summary>
        public static GlobalVariables.ConnectionType Get_connection_type(GlobalVariables.DeviceType device_type = GlobalVariables.DeviceType.Robot)
        {
            // The concatenation binds inside the false branch: an existing entry logs only its
            // type, while a null entry logs "NULL" immediately followed by the stored setting
            // number.
            Add_line_to_log_file("Get Connection Type", (Devices[(int)device_type] != null) ? Devices[(int)device_type].Connection_type.ToString() : "NULL" 
                + Properties.Settings.Default.User_connection_type.ToString());

            if (Devices[(int)device_type] != null )
                return Devices[(int)device_type].Connection_type;
            else
                return (GlobalVariables.ConnectionType)Properties.Settings.Default.User_connection_type;
        }


        /// <summary>
        /// Reads the cached reply of the last eeprom string request. No request is sent, so the
        /// result is whatever was last received for parameter_id.
        /// </summary>
        public static string Get_robot_eeprom_string_value_by_id(int parameter_id)
        {
             return Robot_api.Response_info[Get_api_message_id("Eeprom_string_get")].
                 api_parameters[parameter_id].parameter_string;
        }


        /// <summary>
        /// Makes up to two requests through Get_robot_eeprom_parameter_by_index and returns
        /// RobotAPI.Requested_eeprom_param_value, or -1 when neither is answered.
        /// </summary>
        public static long Get_robot_eeprom_parameter_value_by_index(Int16 param_index, bool get_default = false)
        {
            if (Get_robot_eeprom_parameter_by_index(param_index, 2, get_default) == true)
            {
                return RobotAPI.Requested_eeprom_param_value;
            }
            else
                return -1;
        }


        /// <summary>
        /// Each attempt resets Eeprom_params_received before sending, so an earlier signal is not
        /// taken as this reply, then waits 10000 / 50 = 200 ms. On a reply, the value is published
        /// with its parameter name, or an empty name for an unknown index. Example: max_retries 2
        /// with no answer sends two requests, waits about 400 ms and returns false, while
        /// max_retries 0 sends nothing.
        /// </summary>
        public static bool Get_robot_eeprom_parameter_by_index(Int16 param_index, int max_retries = 2, bool get_default = false)
        {
            bool ret_val = false;
            while (ret_val == false && max_retries > 0)
            {
                Robot_api.Eeprom_params_received.Reset();
                if (get_default == true)
                    Robot_api.Robot_get_eeprom_default_param(param_index);
                else
                    Robot_api.Robot_get_eeprom_param(param_index);

                if (Robot_api.Eeprom_params_received.WaitOne(ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME / 50))
                {
                    string parameter_name = Get_robot_eeprom_param_names().ContainsKey(param_index) 
                        ? Get_robot_eeprom_param_names()[param_index] : String.Empty;
                    Publish(new EepromParameterResponseEvent(param_index, RobotAPI.Requested_eeprom_param_value, parameter_name));
                    ret_val = true;
                    break;
                }

                max_retries--;
            }

            return ret_val;
        }



        /// <summary>
        /// Reads eeprom parameters in blocks into GlobalVariables.Eeprom_param_values, filling in
        /// default or current values according to get_default_params. Returns true only when at
        /// least params_size - first_param_index + 1 values arrived before the retries ran out.
        /// </summary>
        public static bool Get_robot_eeprom_parameters(bool get_default_params = false, Int16 first_param_index = 0, Int16 last_param_index = -1, int max_retries = 20, int wait_for_param_recive = ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME / 50)
        {
            bool ret_val = true;
            Int16 number_of_params_received = 0;
            Int16 params_size = last_param_index;
            int retries = max_retries;

            Add_line_to_log_file("Get EEprom Param", "Start, get default = " + get_default_params.ToString());

            // A last index of -1 asks the robot for its parameter count and waits 500 ms. A reply
            // also updates GlobalVariables.Number_of_eeproms_in_robot, while a timeout falls back
            // to the highest EepromParameterId value.
            if (last_param_index == -1)
            {
                Robot_api.Api_params_returned.Reset();
                Robot_miscellaneous("eeprom_param_id_number", new List<byte>());
                if (Robot_api.Api_params_returned.WaitOne(SHORT_TIME_FOR_ROBOT_RESPONSE))
                {
                    params_size = (Int16)Robot_api.Response_info[Get_api_message_id("Miscellaneous")].api_parameters[Get_index_of_enum_value("MiscellaneousEepromParameterType", "eeprom_param_number")].parameter;
                    GlobalVariables.Number_of_eeproms_in_robot = params_size;
                }
                else
                {
                    params_size = (Int16)Get_max_value_of_enum("EepromParameterId");
                }
            }

            int message_id = Get_api_message_id("eeprom_params_get");
            if (get_default_params == true)
            {
                message_id = Get_api_message_id("eeprom_default_params_get");
            }

            // Example with first_param_index 0 and a count of 100: 101 values are needed. The
            // first block asks for 0 to 35 (last_param = min(0 + 35, 100)). If 36 values come
            // back, the next block asks for 36 to 71, and so on until the total is reached or
            // retries reaches zero.
            while (number_of_params_received < params_size - first_param_index + 1 && retries != 0)
            {
                Int16 last_param = (Int16)Math.Min(number_of_params_received + 35, params_size);
                Robot_api.Eeprom_params_received.Reset();
                Robot_api.Robot_get_eeprom_params(message_id, (Int16)(first_param_index + number_of_params_received), last_param, get_default_params, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                if (Robot_api.Eeprom_params_received.WaitOne(LONG_TIME_FOR_ROBOT_RESPONSE))
                {
                    // Slot 0 of the reply holds how many values follow, and the values themselves
                    // start at slot 1.
                    int params_returned = (int)Robot_api.Response_info[message_id].api_parameters[0].parameter;
                    // Over HTTP remote access, each block publishes its progress as last_param out
                    // of params_size.
                    if (Devices[(int)GlobalVariables.DeviceType.Robot].Connection_type == GlobalVariables.ConnectionType.Http_client)
                    {
                        string pre_message = get_default_params == false ? "Get EEprom Param: " : "Get EEprom Default Param: ";
                        Publish(new RemoteAccessEvent(Robot_api.Communication_device.Is_open(), "", 0, "", true,
                            pre_message + last_param.ToString() + "\\" + params_size.ToString(), params_size, last_param));
                    }
                    // A short block, one with fewer than last_param - number_of_params_received
                    // values, costs one retry. The block below still stores whatever did arrive,
                    // and the counter advances by that amount.
                    if (params_returned < last_param - number_of_params_received)
                    {
                        retries--;
                    }
                    {
                        // Save the eeprom results in our eeprom database.
                        for (int parameter_index = 0; parameter_index < params_returned; parameter_index++)
                        {
                            int parameter_value = (int)Robot_api.Response_info[message_id].api_parameters[parameter_index + 1].parameter;
                            // Values are matched by Parameter_id = first_param_index +
                            // number_of_params_received + parameter_index; ids absent from the
                            // list are skipped.
                            int eeprom_index = GlobalVariables.Eeprom_param_values.FindIndex(x => x.Parameter_id == (first_param_index + number_of_params_received + parameter_index));
                            if (eeprom_index == -1) continue;
                            if (get_default_params == true)
                            {
                                GlobalVariables.Eeprom_param_values[eeprom_index].Parameter_default_value = parameter_value;
                            }
                            else
                            {
                                GlobalVariables.Eeprom_param_values[eeprom_index].Parameter_value = parameter_value;
                            }
                        }
                    }
                    number_of_params_received += (Int16)params_returned;
                    Thread.Sleep(20);
                }
                else
                {
                    // A block with no reply within 1000 ms costs one retry and is asked for again
                    // from the same start index.
                    retries--;
                }
            }

            // False when fewer values arrived than needed, e.g. 100 of the 101 in the example
            // above.
            if (number_of_params_received <= params_size - first_param_index )
                ret_val = false;
            
            Add_line_to_log_file("Get EEprom String", "Get Param Finish - " + ret_val.ToString());
            return ret_val;
        }
        

        /// <summary>
        /// Get the robot configuration: eeprom strings, eeprom parameter defaults and eeprom parameter values.
        /// </summary>
        /// <param name="wait_for_param_recive">How may ms to wait for each parameter to be received</param>
        /// <param name="wait_for_string_recive">How many ms to wait for each srting to be received</param>
        private static void Get_robot_settings(int wait_for_param_recive = ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME / 50, 
            int wait_for_string_recive = ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME / 10)
        {
            // Returns without publishing anything when no robot is connected.
            if (Robot_info.Is_connected == false)
            {
                return;
            }
            
            // The flag is cleared before the opening event, so listeners see an incomplete state.
            // The same event is published again at the end, differing only in its last argument.
            GlobalVariables.Received_all_robot_settings = false;
            int max_eeprom_string_id = Get_max_value_of_enum("EepromStringId");

            Publish(new EepromParametersResponseEvent(Robot_api.Response_info, GlobalVariables.Eeprom_param_values, 
                GlobalVariables.Received_all_robot_settings, true, true));
            Thread.Sleep(30);

            // Eeprom strings
            bool get_strings_result = Get_robot_eeprom_strings(0, max_eeprom_string_id, wait_for_string_recive);
            Thread.Sleep(30);

            // Get eeprom parameter defaults
            bool get_default_params_result = Get_robot_eeprom_parameters(true, 0, -1, 20, wait_for_param_recive);
            Thread.Sleep(30);

            // Get eeprom parameter values
            bool get_params_result = Get_robot_eeprom_parameters(false, 0, -1, 20, wait_for_param_recive);
            Thread.Sleep(30);

            // Save_user_setting runs after the three reads, and its result does not count toward
            // Received_all_robot_settings.
            bool get_user_setting_result = Save_user_setting();


            // Only when all three reads succeed are the settings marked as received and the
            // request flag cleared; otherwise Robot_get_setting_enable stays true.
            if (get_strings_result && get_params_result && get_default_params_result)
            {
                GlobalVariables.Received_all_robot_settings = true;
                Robot_get_setting_enable = false;
            }

            Publish(new EepromParametersResponseEvent(Robot_api.Response_info, GlobalVariables.Eeprom_param_values,
                GlobalVariables.Received_all_robot_settings, true, false));
        }


        /// <summary>
        /// Waits up to 200 ms and publishes either way. Response_info is not cleared first, so
        /// after a timeout the event carries whatever data was already held.
        /// </summary>
        private static void Get_robot_analog_data()
        {
            Robot_api.Api_params_returned.Reset();
            Robot_api.Robot_get_analog_data();
            Robot_api.Api_params_returned.WaitOne(TIME_FOR_ROBOT_RESPONSE);
            Publish(new AnalogDataResponseEvent(Robot_api.Response_info, GlobalVariables.Analog_data_dictionary));
        }


        /// <summary>
        /// With send_new_request_to_robot false, the cached telemetry reply is read and no request
        /// is sent. Otherwise Get_robot_telemetry is repeated, each failure adding one to retries;
        /// once the count reaches 10 the loop ends and -1 is returned.
        /// </summary>
        public static long Get_robot_telemetry_by_index(int index, bool send_new_request_to_robot = false)
        {
            if (send_new_request_to_robot == true)
            {
                int retries = 0;
                while (Get_robot_telemetry() == false && retries < 10)
                {
                    retries++; 
                }

                if (retries == 10)
                {
                    return -1;
                }
            }

            // The reply slot is found through Get_index_of_enum_value on ApiMessageId, and index
            // picks a parameter inside that reply.
            return Robot_api.Response_info[Get_index_of_enum_value("ApiMessageId", "Telemetry")].api_parameters[index].parameter;
        } 


        /// <summary>
        /// Only a connected robot is asked, and the reply must arrive within 500 ms.
        /// </summary>
        public static bool Get_robot_telemetry()
        {
            if(Robot_info.Is_connected == true)
            {
                Robot_api.Api_params_returned.Reset();
                Robot_api.Robot_get_telemetry();
                if (Robot_api.Api_params_returned.WaitOne(SHORT_TIME_FOR_ROBOT_RESPONSE))
                {
                    try
                    {
                        // Reads fixed slot 2 of Response_info, looking up the parameter position
                        // in Telemetry_data_dictionary. A missing key or any other exception
                        // returns false before the event is published.
                        Robot_info.Software_test_id = (int)Robot_api.Response_info[2].api_parameters[GlobalVariables.Telemetry_data_dictionary["software_version_test_id"]].parameter;
                        Publish(new TelemetryResponseEvent(Robot_api.Response_info, GlobalVariables.Telemetry_data_dictionary));
                        return true;
                    }
                    catch (Exception) { return false; }   
                }
                else
                    return false;
            }
            else
                return false;
         }


        /// <summary>
        /// Fetches strings first_string_index through last_string_index inclusive, one at a time;
        /// -1 for the last index means the highest EepromStringId value. Returns false if any
        /// string used up its retries.
        /// </summary>
        private static bool Get_robot_eeprom_strings(int first_string_index = 0, int last_string_index = -1, int wait_for_string_recive = ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME / 10)
        {
            Add_line_to_log_file("Get EEprom String", "Start");
            bool ret_val = true;

            if (last_string_index == -1)
            {
                last_string_index = Get_max_value_of_enum("EepromStringId");
            }

            for (int string_index = first_string_index; string_index <= last_string_index; string_index++)
            {
                int retries = 4;

                // A lost connection ends the loop at the next string.
                if (Robot_info.Is_connected == false)
                    break;

                Robot_api.Api_params_returned.Reset();
                // Received_string_id is set to -1 before each request, so only a reply carrying
                // this string_index ends the wait.
                Robot_api.Received_string_id = -1;
                Robot_api.Robot_get_eeprom_string(string_index, false, SHORT_TIME_FOR_ROBOT_RESPONSE);

                // The wait repeats, re-sending each time, while it times out or a different string
                // id arrives, up to four re-sends. With the default 1000 ms wait, a string that
                // never answers costs about five seconds.
                while ((Robot_api.Api_params_returned.WaitOne(wait_for_string_recive) == false || Robot_api.Received_string_id != string_index) 
                    && retries > 0)
                {
                    Robot_api.Api_params_returned.Reset();
                    Robot_api.Robot_get_eeprom_string(string_index, false, SHORT_TIME_FOR_ROBOT_RESPONSE);
                    retries--;
                }

                if (Devices[(int)GlobalVariables.DeviceType.Robot].Connection_type == GlobalVariables.ConnectionType.Http_client)
                {
                    Publish(new RemoteAccessEvent(Robot_api.Communication_device.Is_open(), "", 0, "", true,
                        "Recive EEprom Strings: " + string_index.ToString() + "/" + last_string_index.ToString(), last_string_index, string_index));
                }

                // Reaching zero retries marks this string as failed and the whole call false, but
                // the loop moves on to the next string.
                if (retries == 0)
                {
                    Add_line_to_log_file("Get EEprom string", "Get string number " + string_index.ToString() + " - Fail");
                    ret_val = false;
                }
            }

            // The serial number is taken from the cached string replies at the slot named in
            // Eeprom_string_dictionary, even when some strings failed.
            Robot_info.Robot_serial_number = Robot_api.Response_info[Get_api_message_id("Eeprom_string_get")].
                api_parameters[GlobalVariables.Eeprom_string_dictionary["API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER"]].parameter_string;
            Publish(new EepromStringResponseEvent(Robot_api.Response_info, GlobalVariables.Eeprom_string_dictionary, ret_val));

            Add_line_to_log_file("Get Robot Serial", Robot_info.Robot_serial_number.ToString());
            Add_line_to_log_file("Get EEprom String", "Get String Finish - " + ret_val.ToString());
            return ret_val;
        }




        /// <summary>
        /// Returns null instead of the stored info when no robot is connected.
        /// </summary>
        public static GlobalVariables.RobotConfigurationInfo Get_robot_info()
        {
            if(Robot_info.Is_connected == true)
                return Robot_info;
            else
                return null;
        }


        public static int Get_robot_configuration()
        {
            return Robot_info.Robot_configuration;
        }


        public static void Get_robot_debug_misc_bitmap()
        {
            Robot_api.Robot_get_debug_misc_bitmap(0);
        }


        /// <summary>
        /// Finds the nested ApiMessageId enum of the device entry's runtime type by joining its
        /// full name with '+', the reflection separator for nested types, then parses name into its
        /// integer value. The Devices entry must be set, and Enum.Parse throws for an unknown name.
        /// </summary>
        public static int Get_api_message_id(string name, GlobalVariables.DeviceType device_type = GlobalVariables.DeviceType.Robot)
        {
            return (int)Enum.Parse(Type.GetType(Devices[device_type.GetHashCode()].GetType().FullName + "+ApiMessageId"), name);
        }


        /// <summary>
        /// Reverse lookup on the same nested enum; Enum.GetName returns null for a value that has
        /// no member.
        /// </summary>
        public static string Get_api_message_id(int value, GlobalVariables.DeviceType device_type = GlobalVariables.DeviceType.Robot)
        {
            return Enum.GetName(Type.GetType(Devices[device_type.GetHashCode()].GetType().FullName + "+ApiMessageId"), value);
        }


        /// <summary>
        /// These name tables come straight from Robot_api; Get_robot_eeprom_parameter_by_index uses
        /// the parameter table to label the values it publishes.
        /// </summary>
        public static Dictionary<int, string> Get_robot_eeprom_param_names()
        {
             return Robot_api.Get_eeprom_param_names();

        }


        public static Dictionary<int, string> Get_robot_eeprom_string_names()
        {
            return Robot_api.Get_eeprom_string_names();
        }


        public static Dictionary<int, string> Get_robot_miscellaneous_names()
        {
            return Robot_api.Get_miscellaneous_names();
        }


        public static Dictionary<int, string> Get_robot_api_messages_names()
        {
            return Robot_api.Get_api_messages_names();
        }
    #endregion
    }
}
