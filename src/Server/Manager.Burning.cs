/*
 * Handles three jobs for the server: fetching a file over FTP, flashing new firmware onto a
 * connected robot, and exchanging test results with a SQL database through stored procedures.
 * Burning chooses one of three programming paths by robot type. Each path takes over the shared
 * robot communication device: it closes the device before programming and reopens it afterwards.
 * It reports progress and the outcome through published events and log lines. The database methods
 * fill parameter lists and table-valued rows on a SQLTestingTableType. They then run a named
 * procedure through the shared Database_api, which is cast to SqlAPI.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Timers;
using System.Management;

using System.Data;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

using Google.Protobuf;
using Newtonsoft.Json;
using Server.API;
using Server.Events;
using Server.Properties;
using STM_Software_Programmer;
using SW_Version_Programmer;
using static Server.GlobalVariables;
using Timer = System.Threading.Timer;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// Downloads one file into destination_path under its own file name, creating the folder if
        /// needed. It repeats the download until the local size matches the size the FTP server
        /// reports. The counter starts at 0 and rises after each attempt, and the loop runs again
        /// only while it is at most 3. That allows up to four downloads. If the sizes still differ
        /// after the fourth, the method returns without raising an error.
        /// </summary>
        private static void Download_file_from_ftp(string ftp_file_path, string destination_path)
        {
            var count_downlaod_tries = 0;
            var original_file_size = 0;
            int destinaton_file_size = 0;
            var destination_path_file = destination_path + "\\" + Path.GetFileName(ftp_file_path);

            if (!Directory.Exists(destination_path)) Directory.CreateDirectory(destination_path);

            var ftpAPI = new FtpAPI("<FTP_USER>", "<FTP_PASSWORD>");

            // The remote size is read once, before any download, and every attempt is checked
            // against this same value.
            original_file_size = ftpAPI.File_size(ftp_file_path);

            do
            {
                ftpAPI.File_download(ftp_file_path, destination_path_file, true, original_file_size);
                destinaton_file_size = (int) new FileInfo(destination_path + "\\" + Path.GetFileName(ftp_file_path)).Length;
                count_downlaod_tries++;
            } while (destinaton_file_size != original_file_size && count_downlaod_tries <= 3);
        }

        /// <summary>
        /// Baud rates offered to the caller for the serial burning link, as strings in ascending
        /// order.
        /// </summary>
        public static List<string> Get_Baud_rate_List() => new List<string> { "9600", "19200", "38400", "57600", "115200" };

        /// <summary>
        /// Contains no await, so it runs synchronously on the caller's thread, including every
        /// Thread.Sleep, until it returns a completed task. Results reach callers only as
        /// BurningResponseEvent and UserNotificationEvent publications, never as a return value.
        /// </summary>
        private static async Task Burn_new_software_verion(RobotType robot_type, string baud_rate, string path, string com_port = null, bool verify = false)
        {
            // The chosen baud rate is saved to user settings before any port work, so it is kept
            // even if burning later fails.
            Settings.Default.update_version_baud_rate = baud_rate;
            Settings.Default.Save();
            Settings.Default.Upgrade();

            try
            {
                int update_result = 0;
                string[] update_version_data = new string[8];
                // With no port given, the port currently used by the robot link is the one that
                // will be programmed.
                if (com_port == null)
                    com_port = Robot_api.Communication_device.Get_port_name();

                // The robot's port must be released so the external programmer can open it. Close
                // is called once, then retried every 50 ms until it reports success. The wait has
                // no timeout.
                Robot_api.Communication_device.Close("Burn_new_software_verion");
                Thread.Sleep(200);

                // wait until the communication with the robot is closed before burning
                while (!Robot_api.Communication_device.Close("Burn_new_software_verion"))
                {
                    Thread.Sleep(50);
                }
                path.Replace("\\\\", "\\");
                // Argument block handed to the RS/RC and RX/RT programmers, by position: verify
                // flag, image path, port name, two fixed strings, baud rate, CPU memory size as an
                // integer, and a fixed "1". The order must match what those programmers read.
                update_version_data[0] = verify.ToString();
                update_version_data[1] = path;
                update_version_data[2] = com_port;
                update_version_data[3] = "True";
                update_version_data[4] = "COMPort";
                update_version_data[5] = baud_rate;
                update_version_data[6] = ((int)Robot_info.Cpu_memory_size).ToString();
                update_version_data[7] = "1";

                Add_line_to_log_file("Start Burning Process", "Robot Type - " + robot_type.ToString() + ", Burning Path - " + path + ", Com - " + com_port +  ", baud_rate - " + baud_rate);
                switch (robot_type)
                {
                    case RobotType.RS_robot:
                    case RobotType.RC_robot:
                        try
                        {
                            // RS and RC robots: the programmer runs while this thread polls it.
                            // m_result stays 1 while programming is in progress.
                            SW_Version_Programmer.FormMain software_programer = new SW_Version_Programmer.FormMain(update_version_data);
                            software_programer.Start_programming();

                            while (software_programer.m_result == 1)
                            {

                                Thread.Sleep(LONG_TIME_FOR_ROBOT_RESPONSE);
                                var received_pages = software_programer.Get_received_pages_number();
                                var total_pages = software_programer.Get_total_pages_number();
                                // Percent complete from pages received. For example, 30 of 120
                                // pages gives 3000 / 120 = 25.0. Because the division is in
                                // double, a total of zero gives infinity or NaN rather than an
                                // exception.
                                double progress = (double)(received_pages * 100) / total_pages;
                                Publish(new UpdateProgressBarEvent(ProcesState.burn, progress));
                            };

                            //software programmer  end with another status update of burning 
                            Thread.Sleep(SHORT_TIME_FOR_ROBOT_RESPONSE);
                            update_result = software_programer.m_result;

                            // The robot link is reopened before the outcome is reported, so
                            // listeners can talk to the robot again right away.
                            Robot_api.Communication_device.Open(5);
                            Thread.Sleep(300);

                            // A result of 2 is the only success value. Any other result is a
                            // failure, reported with the programmer's own text if it gave one, or
                            // else with the numeric result code.
                            if (update_result == 2)
                            {
                                Publish(new BurningResponseEvent(true, ""));
                                Add_line_to_log_file("Burning Finish Success", "");
                            }
                            else if (software_programer.user_info_str != "")
                            {
                                Add_line_to_log_file("Burning Finish Failed", software_programer.user_info_str);
                                Publish(new BurningResponseEvent(false, software_programer.user_info_str));
                            }
                            else
                            {
                                Add_line_to_log_file("Burning Finish Failed", software_programer.user_info_str);
                                Publish(new BurningResponseEvent(false, update_result.ToString())); //unknoen error
                            }
                        }
                        catch (ThreadAbortException ex)
                        {
                            Add_line_to_log_file("Burning Finish Failed", ex.Message);
                            Publish(new BurningResponseEvent(false, ""));
                            // Periodic robot communication is switched back on only in these
                            // failure handlers, not on the normal path.
                            Robot_enable_periodic_communication(true);
                        }
                        catch (Exception e)
                        {
                            Add_line_to_log_file("Burning Finish Failed", e.Message);
                            Publish(new BurningResponseEvent(false, update_result.ToString()));
                            Robot_enable_periodic_communication(true);
                        }

                        break;
                    case RobotType.RX_robot:
                    case RobotType.RT_robot:
                        // RX and RT robots use a different programmer. It is started with the same
                        // argument block and then run synchronously by
                        // Software_version_program_start.
                        STM_Software_Programmer.FormMain stm_software_programmer = new STM_Software_Programmer.FormMain(null);
                        try 
                        {
                            stm_software_programmer.Start(true, update_version_data);
                        }
                        catch (Exception ex)
                        {
                            update_result = 1;
                        }

                        stm_software_programmer.Software_version_program_start();

                        // The result always comes from m_result after the run, whatever happened
                        // in Start above. As with RS/RC, 2 means success.
                        update_result = stm_software_programmer.m_result;

                        bool connection_ok = false;
                        // Up to five attempts to reopen the robot port, with a pause between
                        // failures. If all five fail, a failure is published but the method does
                        // not return, so the telemetry and result steps below still run.
                        for (int i = 0; i < 5; i++)
                        {
                            if (Robot_api.Communication_device.Open(5))
                            {
                                connection_ok = true;
                                break;
                            }
                            Thread.Sleep(ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME);
                        }
                        if (!connection_ok)
                            Publish(new BurningResponseEvent(false, "Can't Open Comport"));
                        Thread.Sleep(ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME);
                        // Telemetry is requested after the reconnect and a pause, which gives the
                        // newly flashed robot time to start up.
                        Get_robot_telemetry();
                        Thread.Sleep(1500);
                        if (update_result == 2)
                        {
                            bool dummy_response = false;
                            Wait_for_robot_response(false, ROBOT_GET_MESSAGES_DEFAULT_TIME);
                            // Success is confirmed only if the robot answers one of up to three
                            // dummy requests of 300 each. The first answer publishes success and
                            // ends the loop. If none answers, a communication failure is published
                            // instead.
                            for (int i = 0; i < 3; i++)
                            {
                                if (Robot_dummy(300))
                                {
                                    Add_line_to_log_file("Burning Finish Success", "");
                                    dummy_response = true;
                                    Publish(new BurningResponseEvent(true, ""));
                                    break;
                                }
                            }
                            if (!dummy_response)
                                Publish(new BurningResponseEvent(false, "Can't Communicate With The Robot"));
                        }
                        else
                            Publish(new BurningResponseEvent(false, ""));

                        break;
                    case RobotType.RK_robot:
                        // RK robots are programmed from an rks package. Raw .hex or .bin images
                        // are first packed into a temporary package, and force is set so the
                        // programmer writes them even when it would otherwise skip them.
                        bool force = false;
                        var file_byte_data = new List<byte>();
                        // EndsWith here is case-sensitive, so a name such as image.HEX skips this
                        // branch and is rejected below unless its path contains ".rks".
                        if (path.EndsWith(".hex") || path.EndsWith(".bin"))
                        {
                            force = true;
                            var temp_bin_file = String.Empty;
                            var rks_file_name = "rks_temp.rks";
                            List<PackerFile> packer_files = new List<PackerFile>();
                            if (path.Contains(".hex"))
                            {
                                // The hex file is copied into the temp folder and converted there.
                                // The .bin made next to the copy becomes the path that is packed.
                                File.Copy(path, "C:\\RenbeLio\\Robotools\\Project\\Files\\Temp\\" + Path.GetFileName(path), true);
                                path = "C:\\RenbeLio\\Robotools\\Project\\Files\\Temp\\" + Path.GetFileName(path);
                                Packer.Convert_hex_file_to_bin_file(path);
                                temp_bin_file = Path.ChangeExtension(path, null) + ".bin";
                                path = temp_bin_file;
                            }

                            // The package target is chosen by a substring of the full path,
                            // checked in the order controller, monitor, ui. A path that matches
                            // none of them adds no file, and the package is then built with an
                            // empty list.
                            if (path.Contains("controller"))
                                packer_files.Add(new PackerFile(PackerFile.PackerTargetType.Controller, "STM32", path, 0, 134217728, 0, 0, 3));
                            else if (path.Contains("monitor"))
                                packer_files.Add(new PackerFile(PackerFile.PackerTargetType.Monitor, "STM32", path, 0x80000, 134217728, 0, 0, 3));
                            else if (path.Contains("ui"))
                                packer_files.Add(new PackerFile(PackerFile.PackerTargetType.UI_app, "STM32", path, 0, 134217728, 0, 0, 3));

                            // The package is written to a fixed temp file. Its name without the
                            // extension is passed as the package name, and that same file is read
                            // back as the bytes to burn.
                            Packer.Packer_rks_file(packer_files, "C:\\RenbeLio\\Robotools\\Project\\Files\\Temp\\\\" + rks_file_name, rks_file_name.Split('.')[0], "");

                            file_byte_data = File.ReadAllBytes("C:\\RenbeLio\\Robotools\\Project\\Files\\Temp\\\\" + rks_file_name).ToList();
                        }
                        else if (path.Contains(".rks"))
                            file_byte_data = File.ReadAllBytes(path).ToList();
                        else
                        {
                            // Any other file type is rejected. The robot port, closed earlier, is
                            // reopened before returning.
                            Publish(new BurningResponseEvent(false, "You must choose rks file or files contains monitor or controller"));
                            Robot_api.Communication_device.Open(5);
                            return;
                        }


                        //is the robot is connected via serial port or com port(USB is also serial port)
                        if ((!Robot_connection_enable) && (Get_connection_type(DeviceType.Robot) == ConnectionType.Serial_port || Get_connection_type(DeviceType.Robot) == ConnectionType.Usb))
                            Robot_api = new RkAPI(ConnectionType.Serial_port, com_port);
                        else if (!Robot_connection_enable && (Get_connection_type(DeviceType.Robot) == ConnectionType.Ble))
                        {
                            Robot_api = new RkAPI(ConnectionType.Ble, "COM101");
                            Robot_api.Communication_device.Connect(com_port);

                        }
                        // The programmer takes the shared communication device by reference, so it
                        // and Robot_api work through the same link.
                        RkSoftwareProgrammer softwareProgrammer = new RkSoftwareProgrammer(ref Robot_api.Communication_device);


                        // The package header lists the images it holds. An empty list means
                        // nothing can be burned, so the port is reopened and the method stops.
                        var fw_info = Packer.Unpack_fw_info(file_byte_data.ToArray());
                        if (fw_info.Count == 0)
                        {
                            Publish(new BurningResponseEvent(false, "Cannot generate burning file"));
                            Robot_api.Communication_device.Open(5);
                            return;
                        }

                        softwareProgrammer.Communication_device.Open(5);
                        Dictionary<PackerFile.PackerTargetType, RkSoftwareProgrammer.RkSoftwareProgrammerResultType> result_from_rk_software_programmer = new Dictionary<PackerFile.PackerTargetType, RkSoftwareProgrammer.RkSoftwareProgrammerResultType>();

                        Thread.Sleep(ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME);
                        // Order matters here. The robot is stopped and put into programmer mode
                        // over the normal link. Then the device is closed and reopened before DFU
                        // starts.
                        Robot_api.Robot_send_api_message(ApiMessageID.Stop_robot);
                        Thread.Sleep(ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME);
                        Robot_api.Communication_device.Set_programmer_mode(true);

                        softwareProgrammer.Communication_device.Close("Burn_new_software_verion");
                        Thread.Sleep(ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME);
                        softwareProgrammer.Communication_device.Open(5);

                        // If the robot does not enter DFU, programmer mode is cleared and the
                        // method returns. The UserNotificationEvent at the end is not published in
                        // this case.
                        if (!softwareProgrammer.Start_dfu())
                        {
                            Publish(new BurningResponseEvent(false, "there is no response from robot to start burning"));
                            Robot_api.Communication_device.Set_programmer_mode(false);

                            return;
                        }

                        foreach (var fw_file in fw_info)
                        {
                            // Each image is written in turn and its result is stored by target
                            // type. Two images with the same target make Dictionary.Add throw, and
                            // the outer handler then reports the failure.
                            result_from_rk_software_programmer.Add((PackerFile.PackerTargetType)fw_file.target, softwareProgrammer.Download_to_flash_buffer(fw_file, file_byte_data.ToArray(), force));
                        }
                        softwareProgrammer.Finish_dfu();

                        // Result codes 0 and 1 count as acceptable. Any code above 1 is an error.
                        // The message text for either outcome is built from the full results
                        // dictionary.
                        var result = result_from_rk_software_programmer.ToList().FindAll(error => (int)error.Value > 1);

                        if (result.Count > 0)
                        {
                            Publish(new BurningResponseEvent(false, softwareProgrammer.Prepare_user_result_info(result_from_rk_software_programmer)));
                        }
                        else
                            Publish(new BurningResponseEvent(true, softwareProgrammer.Prepare_user_result_info(result_from_rk_software_programmer)));

                        // Programmer mode is cleared after a completed RK run, whether it
                        // succeeded or failed.
                        Robot_api.Communication_device.Set_programmer_mode(false);

                        break;
                }

                // Published after any branch that finishes without returning early.
                Publish(new UserNotificationEvent("", "", "", "", true));
            }
            catch (System.Exception e)
            {
                // Last-resort handler for the whole burn. It reports failure, clears programmer
                // mode on the current Robot_api, and passes the exception on to the shared
                // handler.
                Publish(new BurningResponseEvent(false, ""));
                Add_line_to_log_file("Burning Finish Failed", "");
                Robot_api.Communication_device.Set_programmer_mode(false);
                Catch_exception(e, nameof(Burn_new_software_verion));
            }
        }

        /// <summary>
        /// Runs dbo.usp_GetTestResults only when a remote SQL connection is set, and does nothing
        /// otherwise. The five listed names are the result sets read back through a MARS call. A
        /// null client_test_result_id is passed on as is.
        /// </summary>
        public static void Run_get_test_results_stored_procedure(int test_id, RobotType robot_type,
            ClientType client_type = ClientType.None, int? client_test_result_id = null)
        {
            if (Remote_sql_server_connection)
            {
                try
                {
                    // None means the caller gave no client, so this application's own client type
                    // is used.
                    if (client_type == ClientType.None)
                        client_type = Client_type;
                    
                    // The catalog is changed on the shared Database_api, which also affects later
                    // calls through it.
                    Database_api.Database_initial_catalog = "SW_TESTING";
                    var dataset_type = new SQLTestingTableType();
                    dataset_type.Proc_parameters.Add("@TestID", test_id);
                    dataset_type.Proc_parameters.Add("@RobotType", (int)robot_type);
                    dataset_type.Proc_parameters.Add("@ClientID", (int)client_type);
                    dataset_type.Proc_parameters.Add("@ClientTestResultID", client_test_result_id);
                    dataset_type.Stored_proc_output_param = new List<string>()
                    { "ClientTestResult", "ClientTestResultDetails", "TestCommandParams", "TestCommand", "Test" };

                    var result = ((SqlAPI)Database_api).Run_mars_stored_procedure("dbo.usp_GetTestResults",
                        dataset_type.Proc_parameters, dataset_type.Stored_proc_output_param);

                }
                catch (Exception e)
                {

                }
            }
        }

        /// <summary>
        /// Saves a batch of finished tests with one call to dbo.usp_InsertClientTestResult. Each
        /// test becomes one summary row, and each parameter of each performed command becomes one
        /// detail row. Both tables go as table-valued parameters.
        /// </summary>
        public static void Run_insert_client_test_result_stored_procedure(List<Test> tests)
        {
            if (Remote_sql_server_connection || GlobalVariables.IsWorkingWithSQLExpress)
            {
                try
                {
                    // On SQL Express the catalog already set on Database_api is used. Otherwise
                    // the catalog is switched to SW_TESTING first.
                    if (!GlobalVariables.IsWorkingWithSQLExpress) //sql configuration 
                    {
                        Database_api.Database_initial_catalog = "SW_TESTING";
                    }
                    var dataset_type = new SQLTestingTableType();
                    dataset_type.Proc_parameters.Add("@ClientID", (int)Client_type);
                    dataset_type.Stored_proc_output_param = new List<string>()
                    { "@ClientTestResultID", "@ClientTestResultDetailID" };

                    DataRow dtRow, dtRowDetail;
                    foreach (var test in tests)
                    {
                        dtRow = dataset_type.TVP_client_test_result.NewRow();
                        dtRow["TestID"] = test.Test_id;
                        // The timestamp is local time, stored as text with milliseconds after a
                        // colon, for example 2000-01-01 13:05:09:042.
                        dtRow["ResultDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff");
                        dtRow["Result"] = test.Test_state;
                        dtRow["ClientVersion"] = App_version;
                        dtRow["StationName"] = test.Station_name;
                        // The stored value is the robot device's connection type as an integer.
                        // GetHashCode of an enum gives its underlying value. A test with no robot
                        // device stores 0.
                        dtRow["ConnectionType"] = test.Devices.Find(device => device.Device_type == DeviceType.Robot) == null ?
                            0 : test.Devices.Find(device => device.Device_type == DeviceType.Robot).Connection_type.GetHashCode();
                        dtRow["AmbientTemperature"] = test.Ambient_temperature;
                        dtRow["BatteryVoltage"] = test.Battery_voltage;
                        dtRow["RobotType"] = (int)test.Robot_type;
                        dtRow["RobotModelID"] = test.Robot_info.Model_id;
                        dtRow["RobotBrandID"] = test.Robot_info.Brand_id;
                        dtRow["RobotConfiguration"] = test.Robot_info.Robot_configuration;
                        dtRow["RobotSerialNumber"] = test.Robot_info.Robot_serial_number;
                        dtRow["MainboardSerial"] = test.Robot_info.Mainboard_serial_number;
                        dtRow["SoftwareVersionRelease"] = test.Robot_info.Software_release_id;
                        dtRow["SoftwareVersionTest"] = test.Robot_info.Software_test_id;
                        dtRow["MonitorSoftwareVersionRelease"] = test.Robot_info.Monitor_release_id;
                        dtRow["MonitorSoftwareVersionTest"] = test.Robot_info.Monitor_test_id;
                        dtRow["UISoftwareVersion"] = test.Robot_info.UI_software_id;
                        dtRow["BLESoftwareVersion"] = test.Robot_info.BLE_software_id;
                        dataset_type.TVP_client_test_result.Rows.Add(dtRow);

                        // Only commands marked as performed produce detail rows. A performed
                        // command with no parameters produces none.
                        var test_commands_that_made = test.Test_commands.FindAll(comm => comm.Command_performed);
                        foreach (var command in test_commands_that_made)
                        {
                            foreach (var testCommandParam in command.Test_param_list)
                            {
                                dtRowDetail = dataset_type.TVP_client_test_result_details.NewRow();
                                dtRowDetail["TestCommandParamsID"] = testCommandParam.TestCommandParamID;
                                var measured_result = new TestMeasuredResultJSONType();
                                // The JSON is compact, and the custom resolver writes dictionaries
                                // as arrays. This shapes the text stored in MeasuredResultJSON.
                                var json_settings = new JsonSerializerSettings()
                                {
                                    Formatting = Newtonsoft.Json.Formatting.None,
                                    ContractResolver = new GlobalVariables.DictionaryAsArrayResolver()
                                };
                                // BIT commands store the BIT table entry that matches the message
                                // type and robot type, with its input and output parameters. All
                                // other commands store the command name, result name and measured
                                // value, which becomes an empty string when no value exists.
                                if (command.Command_function == CommandFunctions.Api && Get_api_message_id(command.Api_message_id, command.Device_type.Device_type) == "Bit")
                                {
                                    var found_bit = BIT_table.Find(bit => bit.Bit_id == command.Api_message_type && bit.Robot_type == test.Robot_type);
                                    measured_result.IsBIT = true;
                                    measured_result.input_params = found_bit.Input_parameters;
                                    measured_result.Output_params = found_bit.Output_parameters;
                                }
                                else
                                {
                                    measured_result.IsBIT = false;
                                    measured_result.Command_name = command.Command_name;
                                    measured_result.Measured_result = testCommandParam.Result_values == null ? string.Empty : testCommandParam.Result_values.ToString();
                                    measured_result.Result_name = testCommandParam.Result_name;
                                }

                                string JSONresult = JsonConvert.SerializeObject(measured_result, json_settings);
                                dtRowDetail["MeasuredResultJSON"] = JSONresult;

                                dataset_type.TVP_client_test_result_details.Rows.Add(dtRowDetail);
                            }

                        }
                    }
                    // The two tables are attached only after every test is processed, so a single
                    // procedure call inserts the whole batch.
                    dataset_type.Proc_parameters.Add("@TVP_ClientTestResult", dataset_type.TVP_client_test_result);
                    dataset_type.Proc_parameters.Add("@TVP_ClientTestResultDetails", dataset_type.TVP_client_test_result_details);
                    var result = ((SqlAPI)Database_api).Run_stored_procedure("dbo.usp_InsertClientTestResult",
                       dataset_type.Proc_parameters, dataset_type.Stored_proc_output_param);

                }
                catch (Exception e)
                {
                    // Any failure while building rows or running the procedure is passed to the
                    // shared exception handler, and nothing is inserted by this method.
                    Catch_exception(e, "Run_insert_client_test_result_stored_procedure");
                }
            }
        }
    }
}
