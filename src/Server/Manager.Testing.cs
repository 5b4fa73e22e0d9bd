/*
 * Connects the static Manager to robots over serial or BLE links, sends test and BIT requests to
 * the Testing class and to the RobotAPI objects kept in Devices, and stores user settings in the
 * application settings store. Most calls act either on the current Robot_api or on a Devices entry
 * chosen by a DeviceType. Reads of robot results return values a RobotAPI has already stored in
 * Response_info. Request methods reset a wait handle, send, and then block on the handle for up to
 * a timeout, so the reset has to come before the send. The Is_bit_test flag is set by Start_test
 * and Start_bit_test and decides whether Test_result_handler also runs the diagnostic handler.
 * Check_for_user_setting_exist supplies defaults for missing settings, and setting changes are
 * saved as soon as they are made.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.IO;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Runtime.InteropServices;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.Collections.Specialized;
using static Server.GlobalVariables;
using System.IO.Compression;
using Application = System.Windows.Forms.Application;
using Server.Events;
#pragma warning disable CS1591
#pragma warning disable CS0169
#pragma warning disable CS0649

namespace Server
{
    public static partial class Manager
    {
        #region Management Server Function
        /// <summary>
        /// Find For The Robot
        /// </summary>
        /// <param name="com_port"> Comm Port </param>
        /// <param name="connection_type"> Connection Type </param>
        public static void Find_robot(bool search_robot, string com_port = null, GlobalVariables.ConnectionType connection_type = GlobalVariables.ConnectionType.Serial_port)
        {
            // BLE selection does not scan ports. When a device name is passed, the current BLE
            // link is dropped and the same device connects to that name. Without a name, only the
            // search list is cleared. Both paths then fall through to the disconnected-state reset
            // at the end.
            if (connection_type == GlobalVariables.ConnectionType.Ble)
            {
                // The search list is replaced with an empty one, so port names gathered earlier
                // for a serial search are not kept.
                Search_robot_com_ports = new List<string>();
                if (com_port != null)
                {
                    (Robot_api.Communication_device as BLE).Disconnect();
                    // Waits 200 ms after the disconnect, then stores the selected name before the
                    // new connection is started.
                    Thread.Sleep(200);
                    Ble_selected_device = com_port;
                    (Robot_api.Communication_device as BLE).Connect(Ble_selected_device);
                }
            }
            else
            if (search_robot)
            {
                // A null or empty port with search_robot true returns at once. The connected flag,
                // robot type and Search_robot_enable stay as they were, and no change event is
                // published.
                if (com_port == null || com_port == string.Empty)
                {
                    return;
                }
                // "Auto" selects the all-ports search mode and leaves Search_robot_com_ports
                // unchanged. Any other name becomes a one-item list that is searched alone.
                // Example: "COM7" gives single-port mode with ["COM7"].
                if (com_port == "Auto")
                {
                    Saerch_mode = GlobalVariables.SearchRobotComPortMode.all_ports;
                }
                else
                {
                    Saerch_mode = GlobalVariables.SearchRobotComPortMode.singel_port;
                    Search_robot_com_ports = new List<string>() { com_port };
                }
                // Signals the connection thread's pause event so the search can run. The mode and
                // port list are set above, before this signal.
                Robot_connection_thread_pause_event.Set();
            }

            // Every path that does not return early ends here. Listeners are told that no robot is
            // connected, reported with the serial connection type even in BLE mode. The robot info
            // is then cleared and searching is turned on or off as requested.
            Publish(new ConnectedRobotChangeEvent(RobotType.None, GlobalVariables.ConnectionType.Serial_port));
            Robot_info.Is_connected = false;
            Robot_info.Robot_type = RobotType.None;
            // Search_robot_enable follows the argument, so calling with false after a BLE connect
            // leaves searching off.
            Search_robot_enable = search_robot;
        }

        /// <summary>
        /// Start Robot Communication
        /// </summary>
        public static void Start_robot_communication()
        {
            // Runs once a robot has answered. It first requests the GSM enable parameter from the
            // robot. It then publishes the debug bitmap held by the server as an EEPROM parameter
            // response, so listeners get it the same way as robot values. Both enum slots are
            // looked up by name at run time.
            Get_robot_eeprom_parameter_by_index((short)Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_ENABLE_GSM"));
            Publish(new EepromParameterResponseEvent((short)Get_index_of_enum_value("EepromParameterId", "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"), (int)Get_debug_bitmap(), "API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP"));

            // Calibration check, telemetry enable, connection check, keep-alive and sleep-counter
            // reset are sent in this order. After them come the first telemetry request and the
            // user-message query.
            Robot_check_calibration_state();

            Robot_enable_telemetry();
            Robot_check_connection(true);
            Robot_enable_keep_alive(true);
            
            Robot_reset_sleep_counter(true);
            Robot_api.Robot_get_telemetry();
            Robot_get_user_messages_enable();
            // Clearing the flag ends the robot search once this start-up sequence has been sent.
            Search_robot_enable = false;
        }

        /// <summary>
        /// Robot Connection Test
        /// </summary>
        /// <param name="device_type"> Device Type </param>
        /// <remarks>
        /// Open Comm Port, Send Message To The Robot And Get Answer From The Robot
        /// </remarks>
        public static bool Robot_connection_test(GlobalVariables.DeviceType device_type, string port_name)
        {
            // Tries up to five times to detect a robot on port_name through the device chosen by
            // device_type, and stops at the first answer other than None. If all five attempts
            // return None, no global state changes and false is returned.
            bool result = false;
            for (int i = 0; i < 5; i++)
            {
                GlobalVariables.RobotType robot_type = (Devices[(int)device_type] as RobotAPI).Find_robot(port_name);
                if (robot_type != GlobalVariables.RobotType.None)
                {
                    result = true;
                    Robot_info.Is_connected = true;
                    // The device that answered becomes the current Robot_api, so later calls that
                    // take no device argument go to it. Its port is then opened, EEPROM strings
                    // are requested with arguments 0 and 3 and the long timeout, and the
                    // background thread's pause event is signaled.
                    Robot_api = Devices[(int)device_type] as RobotAPI;
                    bool ret = Robot_api.Communication_device.Try_open();
                    Get_robot_eeprom_strings(0, 3, LONG_TIME_FOR_ROBOT_RESPONSE);
                    Robot_background_thread_pause_event.Set();
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Update Setting Last Com Port
        /// </summary>
        private static void Update_setting_last_com()
        {
            // Keeps a most-recently-used list of port names with the newest at index 0. Example:
            // with [COM4, COM3] and current port COM3, the list becomes [COM3, COM4]. When the
            // list holds exactly five names and a new one arrives, the new name is inserted first
            // and the last entry is removed.
            string com_port_name = Robot_api.Communication_device.Get_port_name();
            // A missing or empty list is replaced by a one-item list. Nothing is changed or saved
            // when the current port is already first.
            if (Server.Properties.Settings.Default.Last_used_com_ports == null || Server.Properties.Settings.Default.Last_used_com_ports.Count == 0)
            {
                Server.Properties.Settings.Default.Last_used_com_ports = new System.Collections.Specialized.StringCollection() { com_port_name };
                Server.Properties.Settings.Default.Save();
                Server.Properties.Settings.Default.Upgrade();
            }
            else
            if (Server.Properties.Settings.Default.Last_used_com_ports[0] != com_port_name)
            {
                if (Server.Properties.Settings.Default.Last_used_com_ports.Contains(com_port_name))
                {
                    Server.Properties.Settings.Default.Last_used_com_ports.Remove(com_port_name);
                    Server.Properties.Settings.Default.Last_used_com_ports.Insert(0, com_port_name);
                }
                else
                if (Server.Properties.Settings.Default.Last_used_com_ports.Count == 5)
                {
                    Server.Properties.Settings.Default.Last_used_com_ports.Insert(0, com_port_name);
                    Server.Properties.Settings.Default.Last_used_com_ports.RemoveAt(Server.Properties.Settings.Default.Last_used_com_ports.Count - 1);
                }
                else
                    Server.Properties.Settings.Default.Last_used_com_ports.Insert(0, com_port_name);
                // Save and Upgrade run only on the branch where the order changed.
                Server.Properties.Settings.Default.Save();
                Server.Properties.Settings.Default.Upgrade();
            }
        }

        /// <summary>
        /// Get Com Setting
        /// </summary>
        public static string Get_com_setting()
        {
            // Returns the port name of the current Robot_api device, so Robot_api must already be
            // set.
            return Robot_api.Communication_device.Get_port_name();
        }

        /// <summary>
        /// Get All Ports
        /// </summary>
        public static void Get_all_ports()
        {
            // Lists ports known to the current Robot_api. The overload below asks the device
            // chosen by type, which may not be the current one before a robot is found.
            Publish(new Events.ServerSettingEvent()
            {
                Server_com_ports = Robot_api.Communication_device.Get_available_port_names()
            });
        }

        /// <summary>
        /// Get All Ports
        /// </summary>
        /// <param name="device_type"></param>
        public static void Get_all_ports(GlobalVariables.DeviceType device_type)
        {
            // The ports come from the Devices entry for device_type, so this works before
            // Robot_api is assigned.
            Events.ServerSettingEvent settings_event = new Events.ServerSettingEvent();
            settings_event.Server_com_ports = (Devices[(int)device_type] as RobotAPI).Communication_device.Get_available_port_names();

            Publish(settings_event);
        }
                
        /// <summary>
        /// Close Com Port
        /// </summary>
        /// <param name="close">Close\Open com port</param>
        public static void Close_com_port(bool close)
        {
            // Closing also resets the connection thread's pause event, so a thread waiting on it
            // blocks until Find_robot signals it again.
            if (close)
            {
                Robot_api.Communication_device.Close("Close_com_port");
                Robot_connection_thread_pause_event.Reset();
            }
            else
            {
                // Reopening first turns periodic communication back on. It then opens the port
                // only if it is closed, passing 5 and false.
                Robot_enable_periodic_communication(true);
                if (Robot_api.Communication_device.Is_open() == false)
                {
                    try
                    {
                        Robot_api.Communication_device.Open(5, false);
                    }
                    catch (Exception ex)
                    {
                        // IsAssignableFrom is true when the caught type is
                        // UnauthorizedAccessException or one of its base types. Only those
                        // exceptions produce a message for the user; any other exception is caught
                        // and dropped without notice.
                        if (ex.GetType().IsAssignableFrom(typeof(UnauthorizedAccessException)))
                        {
                            Show_user_message("Open Comport", ex.Message);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Set Class With The Selected Robot And Set Com Port Parameters
        /// </summary>
        /// <param name="robot_type"> Robot Type </param>
        /// <param name="port"> Comm Port </param>
        /// <remarks>
        /// According To The Robot Type, A Class Is Initialized With The API Of The Robot 
        /// And In The Class Of The API Of The Robot Method SetPort Is Called
        /// </remarks>
        public static void Set_robot_params(GlobalVariables.RobotType robot_type, string port)
        {
            // Each robot type creates a new API object on a serial connection, which replaces the
            // current Robot_api and whatever state it held. None creates nothing, so the existing
            // Robot_api has its port parameters updated instead.
            switch (robot_type)
            {
                case GlobalVariables.RobotType.RS_robot:
                    Robot_api = new RsAPI(ConnectionType.Serial_port);
                    break;
                case GlobalVariables.RobotType.RC_robot:
                    Robot_api = new RcAPI(ConnectionType.Serial_port);
                    break;
                case GlobalVariables.RobotType.RX_robot:
                    Robot_api = new RxAPI(ConnectionType.Serial_port);
                    break;
                case GlobalVariables.RobotType.RK_robot:
                    Robot_api = new RkAPI(ConnectionType.Serial_port);
                    break;
                case GlobalVariables.RobotType.RT_robot:
                    Robot_api = new RtAPI(ConnectionType.Serial_port);
                    break;
                case GlobalVariables.RobotType.None:
                    break;
            }
            Robot_api.Communication_device.Update_port_parameters(port, GlobalVariables.DeviceType.Robot, robot_type);
        }

        /// <summary>
        /// Set Connect Robot Wating Time
        /// </summary>
        /// <param name="time"> Connect Robot Wating Time </param>
        public static void Set_connect_robot_wating_time(int time)
        {
            // Changes the wait time only on the current Robot_api device.
            Robot_api.Communication_device.Robot_get_configuration_wait_time = time;
        }

        /// <summary>
        /// Change Com Port
        /// </summary>
        public static void Change_com_port(GlobalVariables.DeviceType device_type, string port_name)
        {
            (Devices[(int)device_type] as RobotAPI).Communication_device.Update_port_name(port_name);
            (Devices[(int)device_type] as RobotAPI).Communication_device.Try_open();
        }

        /// <summary>
        /// Start Test
        /// </summary>
        /// <param name="test_id"> Test ID </param>
        /// <remarks>
        /// A Full Test Saves Its Result When It Ends
        /// </remarks>
        public static async Task Start_test(int test_id, int? start_command = null, bool single_test = false, string station_name ="")
        {
            // Clearing Is_bit_test makes Test_result_handler also pass each BIT result to the
            // diagnostic handler while this test runs.
            Is_bit_test = false;
            GlobalVariables.TestState test_state = await Testing.Start_test(test_id, start_command, single_test, station_name);
            // Results are saved only for a full run, meaning no start_command and not single_test.
            // Example: Finish_Fail or Canceled is saved with false, Finish_Success with true, and
            // any other end state is not saved.
            if (!start_command.HasValue && !single_test)
            {
                if (test_state == GlobalVariables.TestState.Finish_Fail || test_state == GlobalVariables.TestState.Canceled)
                    Save_test_result(Testing.Get_test_result(), false);
                if (test_state == GlobalVariables.TestState.Finish_Success)
                    Save_test_result(Testing.Get_test_result(), true);
            }
        }

        /// <summary>
        /// Save Test Result
        /// </summary>
        public static bool Save_test_result(GlobalVariables.Test test, bool test_result)
        {
            // The test is wrapped in a one-item list because the stored-procedure helper takes a
            // list.
            Run_insert_client_test_result_stored_procedure(new List<GlobalVariables.Test>() { test });
            return false;
        }

        /// <summary>
        /// Add temp test
        /// </summary>
        /// <param name="test"></param>
        public static void Add_temp_test(GlobalVariables.Test test)
        {
            // Replaces any earlier test with the same Test_id. Find returns only the first match,
            // so only that entry is removed, and the new test is appended at the end of Test_list.
            Test existing_test = GlobalVariables.Test_list.Find(item => item.Test_id == test.Test_id);
            if (existing_test != null)
                GlobalVariables.Test_list.Remove(existing_test);
            GlobalVariables.Test_list.Add(test);
        }
        #endregion

        #region Robot Functions Management
        /// <summary>
        /// Miscellaneous Send
        /// </summary>
        /// <param name="miscellaneous_type"> Miscellaneous Type </param>
        /// <param name="parameters"> Parameters </param>
        /// <param name="wait_for_ack"> Wait For Acknowledge </param>
        /// <param name="max_waiting_time"> Max Waiting Time </param>
        public static bool Miscellaneous_send(GlobalVariables.TestDeviceType device, int miscellaneous_type, List<byte> parameters, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            // The send result is returned only when an acknowledgement was awaited. Without
            // waiting, the method reports true whatever the send returned.
            bool ret = (Devices[(int)device.Device_type] as RobotAPI).Robot_send_miscellaneous(miscellaneous_type, parameters, wait_for_ack, max_waiting_time);
            if (wait_for_ack)
                return ret;
            return true;
        }

        /// <summary>
        /// Eeprom Param Get
        /// </summary>
        public static bool Eeprom_param_get(GlobalVariables.TestDeviceType device, int param_index, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            // The wait handle is reset before sending, so a signal left from an earlier reply
            // cannot end this wait at once. The result is whether the handle was signaled within
            // max_waiting_time milliseconds.
            Robot_api.Eeprom_params_received.Reset();
            (Devices[(int)device.Device_type] as RobotAPI).Robot_get_eeprom_param(param_index);
            RobotAPI.Requested_eeprom_param_index = param_index;
            return Robot_api.Eeprom_params_received.WaitOne(max_waiting_time);
        }

        /// <summary>
        /// Eeprom Param Set
        /// </summary>
        public static bool Eeprom_param_set(GlobalVariables.TestDeviceType device, int param_id, uint param_value, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            // Forwards to the device chosen by type, and the acknowledgement wait happens inside
            // Robot_set_eeprom_param.
            return (Devices[(int)device.Device_type] as RobotAPI).Robot_set_eeprom_param(param_id, param_value, wait_for_ack, max_waiting_time);
        }

        /// <summary>
        /// Eeprom String Set
        /// </summary>
        public static bool Eeprom_string_set(GlobalVariables.TestDeviceType device, int param_id, string param_value)
        {
            // Forwards the string write to the device chosen by type and returns that call's
            // result.
            return (Devices[(int)device.Device_type] as RobotAPI).Robot_set_eeprom_string(param_id, param_value);
        }

        /// <summary>
        /// Eeprom String Get
        /// </summary>
        public static string Eeprom_string_get(GlobalVariables.TestDeviceType device, int param_id)
        {
            (Devices[(int)device.Device_type] as RobotAPI).Robot_get_eeprom_string(param_id);
            // Returns the string held in the Eeprom_string_get response slot at param_id. No wait
            // is made for the reply to the request sent just above.
            return (Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_api_message_id("Eeprom_string_get")].api_parameters[param_id].parameter_string;
        }

        /// <summary>
        /// Factory Defualt
        /// </summary>
        public static bool Factory_defualt(GlobalVariables.TestDeviceType device, int factory_default, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            // The int is cast to FactoryDefaultType with no range check; C# allows enum values
            // outside the named members.
            RobotAPI.FactoryDefaultType factory_default_param = (RobotAPI.FactoryDefaultType)factory_default;
            return Robot_api.Factory_default_performe(factory_default_param, wait_for_ack, max_waiting_time);
        }

        /// <summary>
        /// Send api Message
        /// </summary>
        /// <param name="device"></param>
        /// <param name="api_message_id"></param>
        /// <param name="parameters"></param>
        /// <param name="wait_for_ack"></param>
        /// <param name="max_waiting_time"></param>
        /// <returns></returns>
        public static bool Device_send_api_message(GlobalVariables.TestDeviceType device, int api_message_id, List<byte> parameters, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            // Builds a raw frame in this order: a fixed first byte, a length byte, a fixed third
            // byte, the message id, two zero bytes, the parameters and a checksum. The byte cast
            // keeps only the low 8 bits of api_message_id.
            List<byte> packet = new List<byte>();
            packet.Add(0xaa);
            packet.Add(0);
            packet.Add(0x1e);
            packet.Add((byte)api_message_id);
            packet.Add(0);
            packet.Add(0);

            packet.AddRange(parameters);
            // The length counts the checksum byte that is added next. Example: two parameters make
            // eight bytes, so packet[1] is 9 and the finished frame is nine bytes. A count above
            // 255 wraps in the byte cast.
            packet[1] = (byte)(packet.Count() + 1);
            // The checksum covers the bytes built so far, with packet[1] passed as the length
            // argument.
            packet.Add(GlobalFunctions.Check_sum(packet.ToArray(), packet[1]));
            (Devices[(int)device.Device_type] as RobotAPI).Api_params_returned.Reset();
            (Devices[(int)device.Device_type] as RobotAPI).Robot_packet_send(packet.ToArray());
            // Returns true when Api_params_returned is signaled within max_waiting_time. The
            // handle is reset before the send, so an earlier reply cannot satisfy this wait.
            if ((Devices[(int)device.Device_type] as RobotAPI).Api_params_returned.WaitOne(max_waiting_time))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Get Telemetry Result
        /// </summary>
        /// <param name="device"></param>
        /// <param name="wait_for_ack"></param>
        /// <param name="max_waiting_time"></param>
        /// <returns></returns>
        public static bool Telemetry_send(GlobalVariables.TestDeviceType device, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            // Uses the same reset, send and wait order as above. The handle that is reset and
            // awaited belongs to Robot_api, while the request goes to the device chosen by type.
            Robot_api.Api_params_returned.Reset();
            (Devices[(int)device.Device_type] as RobotAPI).Robot_get_telemetry();
            if (Robot_api.Api_params_returned.WaitOne(max_waiting_time))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// BIT Send
        /// </summary>
        /// <param name="device">Robot\Fingertip</param>
        /// <param name="test_type">Test Tpye</param>
        /// <param name="test_id">Test ID</param>
        /// <param name="param_to_change">Dictionary With The Params: key = eeprom param ID\ value = new value to save</param>
        /// <param name="wait_for_ack">Wait For Acknowledge</param>
        /// <param name="max_waiting_time">Max Waiting Time</param>
        public static void Bit_send(GlobalVariables.TestDeviceType device, byte test_type, int test_id, Dictionary<int, string> param_to_change = null, bool wait_for_ack = false, int max_waiting_time = SHORT_TIME_FOR_ROBOT_RESPONSE)
        {
            // Clears the pass flag and both error lists before the start request, so results from
            // an earlier BIT do not carry over. The start always waits for an acknowledgement with
            // the long timeout.
            Testing.Bit_test_pass = false;
            Bit_errors_messages = new List<string>();
            Bit_test_errors_bit = new List<int>();
            (Devices[(int)device.Device_type] as RobotAPI).Robot_start_bit(test_type, test_id, param_to_change, true, LONG_TIME_FOR_ROBOT_RESPONSE, 3);
        }

        /// <summary>
        /// Start Bit Test
        /// </summary>
        /// <param name="test_type">Test Type</param>
        /// <param name="test_name">A Test Name Exists In The BIT From Excel</param>
        /// <param name="param_to_change">Change Robot Params Before Starting The Test In Dictionary Of String</param>
        public static void Start_bit_test(byte test_type, string test_name, Dictionary<int, string> param_to_change = null)
        {
            // Name-based start. It sets BIT mode, so Test_result_handler skips the diagnostic
            // handler, and clears the collected errors. Unlike the id-based overload, it does not
            // set Wait_for_bit_result.
            Is_bit_test = true;
            Bit_errors_messages = new List<string>();
            Bit_test_errors_bit = new List<int>();
            Robot_api.Robot_start_bit(test_type, test_name, param_to_change, true, LONG_TIME_FOR_ROBOT_RESPONSE, 3);
        }

        /// <summary>
        /// Start Bit Test
        /// </summary>
        /// <param name="test_type"> Test Type </param>
        /// <param name="test_id"> Test ID It Gets The Values From The BITType Enum From Excel </param>
        /// <param name="param_to_change"> Change Robot Params Before Starting The Test In Dictionary Of String </param>
        public static void Start_bit_test(byte test_type, int test_id, Dictionary<int, string> param_to_change = null)
        {
            // Id-based start. It also raises Wait_for_bit_result, which
            // Stop_test_by_system_failure clears.
            Is_bit_test = true;
            Wait_for_bit_result = true;
            Bit_errors_messages = new List<string>();
            Bit_test_errors_bit = new List<int>();
            Robot_api.Robot_start_bit(test_type, test_id, param_to_change, true, LONG_TIME_FOR_ROBOT_RESPONSE, 3);
        }

        /// <summary>
        /// Get Telemetry And Return The Specified Value In The Telemetry_message
        /// </summary>
        /// <param name="device"> Device Type </param>
        /// <param name="index"> Index From  parameters </param>
        /// <returns> </returns>
        public static long Get_telemetry_result(GlobalVariables.TestDeviceType device, int index)
        {
            // Reads the telemetry value the device last stored at index, with the slot for the
            // message kind found by enum name. Nothing is requested here, so Telemetry_send is
            // what fetches fresh data.
            return (Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId", "Telemetry")].api_parameters[index].parameter;
        }

        /// <summary>
        /// Get Miscellaneous Result
        /// </summary>
        /// <param name="device">  </param>
        /// <param name="index"> Index From  parameters </param>
        public static long Get_miscellaneous_result(GlobalVariables.TestDeviceType device, int index)
        {
            // Same stored-value read, taken from the Miscellaneous response slot.
            return (Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId", "Miscellaneous")].api_parameters[index].parameter;
        }

        /// <summary>
        /// Get A2d Result
        /// </summary>
        /// <param name="device">  </param>
        /// <param name="index"> Index From  parameters </param>
        public static long Get_A2d_result(GlobalVariables.TestDeviceType device, int index)
        {
            // Same stored-value read, taken from the A2d response slot.
            return (Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId", "A2d")].api_parameters[index].parameter;
        }

        /// <summary>
        /// Get Eeprom Param Result
        /// </summary>
        /// <param name="device">  </param>
        /// <param name="index"> Index From  parameters </param>
        public static long Get_eeprom_param_result(GlobalVariables.TestDeviceType device, int index)
        {
            // Same read from the Eeprom_param_get slot. Eeprom_param_get waits until that reply is
            // received.
            return (Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId", "Eeprom_param_get")].api_parameters[index].parameter;
        }

        /// <summary>
        /// Get Default Eeprom Param Result
        /// </summary>
        /// <param name="device">  </param>
        /// <param name="index"> Index From  parameters </param>
        public static long Get_default_eeprom_param_result(GlobalVariables.TestDeviceType device, int index)
        {
            // Same read from the slot for the default EEPROM parameter reply.
            return (Devices[(int)device.Device_type] as RobotAPI).Response_info[Get_index_of_enum_value("ApiMessageId", "Eeprom_param_get_default")].api_parameters[index].parameter;
        }

        /// <summary>
        /// Get Ack Result
        /// </summary>
        /// <param name="device">  </param>
        /// <param name="index"> Index From  parameters </param>
        public static long Get_ack_result(GlobalVariables.TestDeviceType device, int index)
        {
            return 0;
        }
        #endregion

        #region From User Interface
        /// <summary>
        /// User Response Ready
        /// </summary>
        /// <param name="user_selected_button"></param>
        public static void User_response_ready(GlobalVariables.DialogsUserButton user_selected_button)
        {
            // Forwards the dialog button the user pressed to Testing.
            Testing.User_response_ready(user_selected_button);
        }
        #endregion

        #region On Robot Answers And Events Functions
        /// <summary>
        /// Test Result Handler
        /// </summary>
        public static void Test_result_handler(GlobalVariables.BIT bit)
        {
            // Every BIT result goes to Bit_result_handler. Outside BIT mode, that is after
            // Start_test, it also goes to the diagnostic handler.
            Testing.Bit_result_handler(bit);
            if (!Is_bit_test)
                Testing.Diagnostic_bit_result_handler(bit);
        }

        /// <summary>
        /// Test Update Message
        /// </summary>
        public static async void Test_update_message(BITUserMessage user_message)
        {
            // Because this is async void, callers cannot await it, and an exception raised after
            // the await does not reach the caller.
            await Testing.Send_test_message_event(user_message.Message, user_message.Image_path, user_message.OK_button_text, user_message.Cancel_button_text);
        }
        #endregion

        #region Management Application Function
        /// <summary>
        /// Get BIT
        /// </summary>
        /// <param name="bit_id"></param>
        public static List<BIT> Get_bit(int? bit_id = null, RobotType robot_type = RobotType.None, BITType bit_type = BITType.Normal)
        {
            // When no robot type is given, the current Robot_api's type is used. A null bit_id
            // returns every BIT of that robot and BIT type, and a value narrows the result to that
            // id. The result is a new list, empty when nothing matches.
            if (robot_type == RobotType.None)
                robot_type = Robot_api.Robot_type;
            if (bit_id == null)
                return BIT_table.FindAll(bit => bit.Robot_type == robot_type && bit.Bit_type == bit_type);
            else
                return BIT_table.FindAll(bit => bit.Robot_type == robot_type && bit.Bit_id == bit_id && bit.Bit_type == bit_type);
        }

        /// <summary>
        /// Stop Test By System Failure
        /// </summary>
        /// <param name="system_failure">System Failure</param>
        public static void Stop_test_by_system_failure(string system_failure)
        {
            // The failure text is kept only when an error list exists, while Wait_for_bit_result
            // is cleared in both cases.
            if (Bit_errors_messages != null)
                Bit_errors_messages.Add(system_failure);
            Wait_for_bit_result = false;
        }

        /// <summary>
        /// Cancel Diagnostic Process
        /// </summary>
        /// <param name="send_stop_to_robot"></param>
        /// <remarks>testing.cs</remarks>
        /// If The User Chooses To Cancel, The Command Is Sent To The Robot
        public static void Cancel_diagnostic_process(bool send_stop_to_robot = true, bool test_canceled = true)
        {
            try
            {
                // Testing.Test_canceled is set before any robot command, so it is already set if
                // sending fails below.
                Testing.Test_canceled = test_canceled;
                // In programmer mode, periodic communication is turned back on before the stop
                // press is sent.
                if (Robot_api.Communication_device.Software_programmer_mode)
                    Robot_enable_periodic_communication(true);
                if (send_stop_to_robot)
                {
                    byte button_index;
                    // The stop is sent as a simulated button press. Each robot type uses its own
                    // enum entry, found by name, and any other type falls back to index 50.
                    switch (Robot_info.Robot_type)
                    {
                        case GlobalVariables.RobotType.RC_robot:
                            button_index = (byte)Get_index_of_enum_value("FakeButtonPressType", "button_stop_cancel");
                            break;
                        case GlobalVariables.RobotType.RS_robot:
                            button_index = (byte)Get_index_of_enum_value("MenuButtonsIndex", "button_cancel");
                            break;
                        case GlobalVariables.RobotType.RX_robot:
                        case GlobalVariables.RobotType.RK_robot:
                        case GlobalVariables.RobotType.RT_robot:
                            button_index = (byte)Get_index_of_enum_value("FakeButtonPressType", "button_stop");
                            break;
                        default:
                            button_index = 50;
                            break;
                    }
                    Robot_fake_button_press(button_index);

                    // RX robots also get an automatic-operation command with parameter 0, sent
                    // after a 400 ms pause.
                    if (Robot_info.Robot_type == GlobalVariables.RobotType.RX_robot)
                    {
                        Thread.Sleep(400);
                        Robot_api.Robot_automatic_operation(new List<byte>() { 0 });
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is reported through Catch_exception with this method's name instead
                // of being thrown.
                Catch_exception(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Insert A New Test
        /// </summary>
        /// <param name="tests"> A List Of Tests </param>
        /// <param name="client_id"> Client ID </param>
        /// <param name="project_id"> Project ID </param>
        public static void Insert_new_test(List<Test> tests, int client_id, int project_id)
        {
            // Passes the tests together with the client and project ids to the build-test
            // stored-procedure helper.
            Run_build_test_stored_procedure(tests, client_id, project_id);
        }

        /// <summary>
        /// Get Valid Sql Row Value
        /// </summary>
        private static string Get_valid_sql_row_value(object value)
        {
            // Formats a value for use in SQL text. Null or empty becomes the unquoted word NULL,
            // and single quotes are added only where missing. Example: abc gives 'abc', 'abc gives
            // 'abc', and 'abc' is left as is.
            string val = string.Empty;
            if (value == null || value.ToString() == string.Empty)
                return "NULL";
            if (!value.ToString().StartsWith("'"))
                val += "'";
            val += value.ToString();
            if (!val.EndsWith("'"))
                val += "'";
            return val;
        }

        /// <summary>
        /// Production Procedure End
        /// </summary>
        /// <param name="production_procedures"></param>
        public static void Production_procedure_end(ProductionProcedures production_procedures)
        {
            // The wait flag is cleared before Testing is told that the procedure ended.
            Wait_for_production_procedure_result = false;
            Testing.Production_procedure_end(production_procedures);
        }

        /// <summary>
        /// Get Bit Error Ids
        /// </summary>
        /// <param name="bit"></param>
        /// <param name="error_number"></param>
        /// <returns></returns>
        public static List<IDMessage> Get_bit_error_ids(BIT bit, int? error_number = null)
        {
            // Picks the error messages whose bit is set in error_number, with bit i selecting
            // Error_messages[i]. Example: 5 (binary 101) with three messages returns the first and
            // the third. A null error_number returns the BIT's own list rather than a copy, and a
            // null message list gives an empty list.
            List<IDMessage> ids = new List<IDMessage>();
            long Power = 1;
            int number_of_messages = 32;
            if (bit.Error_messages == null)
                return ids;
            if (error_number == null)
                return bit.Error_messages;
            for (int i = 0; i < bit.Error_messages.Count; i++)
            {
                if ((error_number & Power) != 0)
                {
                    ids.Add(bit.Error_messages[i]);
                }
                // Power moves to the next bit on each pass. The loop runs once per message, so
                // bits beyond the list length are ignored.
                Power <<= 1;
            }
            return ids;
        }

        #region User Config - Settings
        /// <summary>
        /// Check For User Setting Exist
        /// </summary>
        private static void Check_for_user_setting_exist()
        {
            // Gives each setting found null a default and saves it at once, then copies the
            // settings into global flags. Any exception in this block deletes the user config and
            // is reported. The settings dump in the second block runs in every case.
            string last_com_port = string.Empty;
            try
            {
                if (Server.Properties.Settings.Default.update_version_baud_rate == null)
                {
                    Server.Properties.Settings.Default.update_version_baud_rate = "19200";
                    Server.Properties.Settings.Default.Save();
                }
                if (Server.Properties.Settings.Default.Last_used_com_ports == null)
                {
                    Server.Properties.Settings.Default.Last_used_com_ports = new StringCollection();
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }

                // An empty port list gets the first port name the current device reports, or COM1
                // when there is no device or no port. Index 0 is therefore present when it is read
                // below.
                if (Server.Properties.Settings.Default.Last_used_com_ports.Count == 0)
                {
                    if (Robot_api != null && Robot_api.Communication_device.Get_ports_name().Count > 0)
                        Server.Properties.Settings.Default.Last_used_com_ports.Add(Robot_api.Communication_device.Get_ports_name()[0].ToString());
                    else
                        Server.Properties.Settings.Default.Last_used_com_ports.Add("COM1");
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                last_com_port = Server.Properties.Settings.Default.Last_used_com_ports[0];
                // The most recently used port is added to the search list.
                Search_robot_com_ports.Add(last_com_port);
                // From here each setting that is still null gets its own default and is saved and
                // upgraded on its own.
                if (Server.Properties.Settings.Default["Dealer_logo_image_path"] == null)
                {
                    Server.Properties.Settings.Default.Dealer_logo_image_path = "";
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Remote_access_session_id"] == null)
                {
                    Server.Properties.Settings.Default.Remote_access_session_id = 0;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Remote_access_staion_name"] == null)
                {
                    Server.Properties.Settings.Default.Remote_access_staion_name = "";
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Remote_access_robot_serial_number"] == null)
                {
                    Server.Properties.Settings.Default.Remote_access_robot_serial_number = "";
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Enable_excel_file"] == null)
                {
                    Server.Properties.Settings.Default.Enable_excel_file = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["debug_auto_start_enable"] == null)
                {
                    Server.Properties.Settings.Default.debug_auto_start_enable = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Robot_sleep_mode_enable"] == null)
                {
                    Server.Properties.Settings.Default.Robot_sleep_mode_enable = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Debug_window_show_raw_data"] == null)
                {
                    Server.Properties.Settings.Default.Debug_window_show_raw_data = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Debug_window_show_selection"] == null)
                {
                    Server.Properties.Settings.Default.Debug_window_show_selection = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Debug_window_show_graph"] == null)
                {
                    Server.Properties.Settings.Default.Debug_window_show_graph = true;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Selected_language"] == null)
                {
                    // Enum values are stored as ints; for an int-based enum, GetHashCode returns
                    // the underlying integer.
                    Server.Properties.Settings.Default.Selected_language = GlobalVariables.LanguagesType.English.GetHashCode();
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Com0com_driver_install"] == null)
                {
                    Server.Properties.Settings.Default.Com0com_driver_install = false;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["Ble_dongle_driver_install"] == null)
                {
                    Server.Properties.Settings.Default.Ble_dongle_driver_install = false;
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                if (Server.Properties.Settings.Default["User_connection_type"] == null)
                {
                    Server.Properties.Settings.Default.User_connection_type = GlobalVariables.ConnectionType.Serial_port.GetHashCode();
                    Server.Properties.Settings.Default.Save();
                    Server.Properties.Settings.Default.Upgrade();
                }
                // For a BLE connection, Kill_ble_java_script_process runs first. If the batch file
                // exists, it is started with a hidden window, and WaitForExit blocks this method
                // until the batch file finishes.
                if ((int)Server.Properties.Settings.Default["User_connection_type"] == GlobalVariables.ConnectionType.Ble.GetHashCode())
                {
                    Kill_ble_java_script_process();
                    if (File.Exists(@"C:/RenbeLio/Robotools/Project/Files/Robotools Ble/synodor_ble_service.bat"))
                    {
                        var process = new Process();
                        var startinfo = new ProcessStartInfo();
                        startinfo.WindowStyle = ProcessWindowStyle.Hidden;
                        startinfo.FileName = @"C:/RenbeLio/Robotools/Project/Files/Robotools Ble/synodor_ble_service.bat";
                        process.StartInfo = startinfo;
                        process.Start();
                        process.WaitForExit();
                    }
                }
                #region Management
                GlobalVariables.Selected_language = (GlobalVariables.LanguagesType)Server.Properties.Settings.Default.Selected_language;
                // Excel output stays off in debug mode whatever the stored setting says.
                Enable_excel_file = !Get_debug_mode() && Server.Properties.Settings.Default.Enable_excel_file;
                Debug_auto_start_enable = Server.Properties.Settings.Default.debug_auto_start_enable;
                Robot_sleep_mode_enable = Server.Properties.Settings.Default.Robot_sleep_mode_enable;
                Debug_show_params_window = Server.Properties.Settings.Default.Debug_window_show_params;
                Debug_show_raw_data_window = Server.Properties.Settings.Default.Debug_window_show_raw_data;
                Debug_show_selection_window = Server.Properties.Settings.Default.Debug_window_show_selection;
                Debug_show_graph_window = Server.Properties.Settings.Default.Debug_window_show_graph;
                #endregion
            }
            catch (Exception ex)
            {
                // On failure the user config is deleted and then the exception is reported.
                delete_user_config();
                Catch_exception(ex, MethodInfo.GetCurrentMethod().Name);
            }
            try
            {
                // Builds a text dump of every setting as name: value lines. A collection-valued
                // setting prints its name on one line and its items on the next, joined with no
                // separator.
                string user_settings = string.Empty;

                foreach (System.Configuration.SettingsProperty currentProperty in Server.Properties.Settings.Default.Properties)
                {
                    var collection = Server.Properties.Settings.Default[currentProperty.Name] as System.Collections.ICollection;
                    if (collection != null)
                    {
                        user_settings += currentProperty.Name + ":";
                        user_settings += Environment.NewLine;
                        foreach (var item in collection)
                        {
                            user_settings += item;
                        }
                        user_settings += Environment.NewLine;
                    }
                    else
                    {
                        user_settings += currentProperty.Name + ": " + Server.Properties.Settings.Default[currentProperty.Name]?.ToString();
                        user_settings += Environment.NewLine;
                    }
                }
                // Falls back to a fixed folder when no local folder path has been set.
                if (Application_local_folder_path == null)
                    Application_local_folder_path = @"C:\RenbeLio\Robotools\Project\Files\";
                // Deleting the file before appending leaves only this dump, headed by a time stamp
                // in the HH.mm.ss.ffff - dd format. Any failure in this block is ignored.
                File.Delete(Application_local_folder_path + @"Logs\User Settings.txt");
                File.AppendAllText(Application_local_folder_path + @"Logs\User Settings.txt", DateTime.Now.ToString("HH.mm.ss.ffff - dd") + Environment.NewLine + user_settings);
            }
            catch (Exception ex)
            {
            }

        }

        /// <summary>
        /// Get Server Settings Info
        /// </summary>
        private static GlobalVariables.ServerSettingsInfo Get_server_settings_info()
        {
            // On failure the user config is deleted and an empty ServerSettingsInfo is returned.
            try
            {
                ServerSettingsInfo settings = new ServerSettingsInfo();
                // The port names are copied through an array into a new list, so changing the
                // returned list does not change the stored StringCollection.
                string[] com_ports = new string[Server.Properties.Settings.Default.Last_used_com_ports.Count];
                settings.update_version_baud_rate = Server.Properties.Settings.Default.update_version_baud_rate;
                Server.Properties.Settings.Default.Last_used_com_ports.CopyTo(com_ports, 0);
                settings.Last_used_com_ports = com_ports.ToList();
                settings.distance_format_feet = Server.Properties.Settings.Default.distance_format_feet;
                settings.time_format_twelve_hours = Server.Properties.Settings.Default.time_format_twelve_hours;
                return settings;
            }
            catch (Exception ex)
            {
                delete_user_config();
                return new ServerSettingsInfo();
            }
        }


        /// <summary>
        /// Get Server Settings
        /// </summary>
        /// <returns></returns>
        public static ServerSettingsInfo Get_server_settings()
        {
            // Returns the copy held in memory, without rereading the settings store.
            return GlobalVariables.Server_settings;
        }

        /// <summary>
        /// Set Server Settings Info
        /// </summary>
        /// <param name="new_settings"></param>
        private static void Set_server_settings_info(ServerSettingsInfo new_settings)
        {
            Server.Properties.Settings.Default.update_version_baud_rate = new_settings.update_version_baud_rate;
            // The port list is rebuilt as a StringCollection, the type the setting holds, and all
            // fields are saved together.
            StringCollection saving_array = new StringCollection();
            saving_array.AddRange(new_settings.Last_used_com_ports.ToArray());
            Server.Properties.Settings.Default.Last_used_com_ports = saving_array;
            Server.Properties.Settings.Default.distance_format_feet = new_settings.distance_format_feet;
            Server.Properties.Settings.Default.time_format_twelve_hours = new_settings.time_format_twelve_hours;
            Server.Properties.Settings.Default.Dealer_logo_image_path = new_settings.Dealer_logo_image_path;
            Server.Properties.Settings.Default.Save();
            Server.Properties.Settings.Default.Upgrade();
        }

        /// <summary>
        /// Set Server Settings
        /// </summary>
        /// <param name="new_settings"></param>
        public static void Set_server_settings(ServerSettingsInfo new_settings)
        {
            // The global copy is replaced first and then saved, so Get_server_settings returns the
            // new values even if saving throws.
            GlobalVariables.Server_settings = new_settings;

            Set_server_settings_info(GlobalVariables.Server_settings);
        }
        #endregion



        #endregion
    }
}
