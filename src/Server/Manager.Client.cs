/*
 * Sets up and runs the client side of the server for one chosen client type, working from shared
 * state in GlobalVariables and Settings.Default. The code picks server lists, local paths and
 * database tables, queues remote files that are newer or missing locally, switches the robot link
 * between serial and remote HTTP access, and decides from the cached version table whether the
 * robot needs a software update. It also saves and reloads robot parameters as CSV files and
 * stores the dealer logo. Set_client_type has to run before the download check and the CSV
 * helpers, because it sets Application_local_folder_path and
 * Folders_to_download_from_remote_server, which they read. Most results go out as events through
 * Publish rather than as return values.
 */
using static Server.GlobalVariables;
using Server.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.IO.Compression;
using Server.Properties;
using System.Text.RegularExpressions;
using System.Management;
using Server.API;
using System.Net.Mail;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// Fills Remote_server_files_to_download, a map from an HTTP source URL to a local Windows
        /// target path, by comparing FTP listings with local files. It does nothing unless
        /// Network_connection is already true. The first pass covers the top-level listing and the
        /// second covers each folder in Folders_to_download_from_remote_server.
        /// </summary>
        private static void Check_for_new_files_to_download(ClientType project_type)
        {
            if (Network_connection)
            {
                FtpAPI ftp_manager = new FtpAPI("<user-name>", "<password>");
                // Create list for saving the remote server files that need to be download
                Remote_server_files_to_download = new Dictionary<string, string>();
                List<FtpFileInfoType> remote_files_info = new List<FtpFileInfoType>();
                try
                {
                    // Top-level listing. Each entry's Path is relative to Ftp_server_folder_path
                    // and uses '/' separators, which are turned into '\' for local paths.
                    remote_files_info = ftp_manager.Get_info_files(Ftp_server_folder_path);
                    foreach (FtpFileInfoType remote_file in remote_files_info)
                    {
                        FileInfo local_file = new FileInfo(Application_local_folder_path + remote_file.Path.Trim('/'));
                        // A remote web.config is never queued, whatever its date or size.
                        if (local_file.Name == "web.config") continue;
                        // A file missing locally is queued straight away with no further checks.
                        if (!File.Exists(Application_local_folder_path + remote_file.Path.Replace('/', '\\')))
                        {
                            Remote_server_files_to_download.Add(Http_server_folder_path + remote_file.Path, 
                                Application_local_folder_path + remote_file.Path.Replace('/', '\\'));
                        }
                        else if (local_file.LastWriteTime < remote_file.Date_time || local_file.Length != remote_file.Size)
                        {
                            local_file.Delete();
                            Remote_server_files_to_download.Add(Http_server_folder_path + remote_file.Path,
                                Application_local_folder_path + remote_file.Path.Replace('/', '\\'));
                            // Replacing the local DB template also empties the extracted Local DB
                            // folder through Delete_all_files, so no files from the old template
                            // stay beside the new one.
                            if (remote_file.Path == "Local DB Tamplate.zip") Delete_all_files(Application_local_folder_path + @"Local DB\");
                        }
                        else if (remote_file.Path == @"Robotools Ble V2.zip" && Directory.Exists(@"C:\RenbeLio\Robotools\Project\Files\Robotools Ble\"))
                        {

                            // Applies only when the zip itself is up to date but its extracted
                            // folder exists. It adds up the byte length of every file under that
                            // folder, subfolders included.
                            long local_dir_size = Directory.GetFiles(@"C:\RenbeLio\Robotools\Project\Files\Robotools Ble\", "*", SearchOption.AllDirectories)
                                .Sum(t => (new FileInfo(t).Length));
                            // If the summed size differs from the fixed expected total, the zip is
                            // queued again even though its own date and size match.
                            if (local_dir_size != 54076648L)
                                Remote_server_files_to_download.Add(Http_server_folder_path + remote_file.Path,
                                Application_local_folder_path + remote_file.Path.Replace('/', '\\'));
                        }
                    }
                    // Folder pass. Get_all_files lists the files under each folder, and their
                    // paths are relative to that folder.
                    foreach (string folder in Folders_to_download_from_remote_server)
                    {
                        remote_files_info = ftp_manager.Get_all_files(Ftp_server_folder_path + folder + "/");
                        foreach (FtpFileInfoType remote_file in remote_files_info)
                        {
                            FileInfo local_file = new FileInfo(Application_local_folder_path + folder + @"\" + remote_file.Path.Trim('/'));
                            // Queues a file when it is missing, older or a different size. Unlike
                            // the top-level pass, the local copy is not deleted here.
                            if ((!File.Exists(Application_local_folder_path + folder + @"\" + remote_file.Path.Trim('/')) || local_file.LastWriteTime < remote_file.Date_time)
                                || local_file.Length != remote_file.Size)
                            {
                                // The URL joins folder and file with '/', while the target path
                                // joins them with '\'. Adding a key that is already in the
                                // dictionary throws and ends up in the catch below.
                                Remote_server_files_to_download.Add(Http_server_folder_path + folder + "/" + remote_file.Path,
                                    Application_local_folder_path + folder + @"\" + remote_file.Path.Replace('/', '\\'));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure here, whether FTP, file system or a duplicate dictionary key,
                    // turns on offline mode and publishes an "FTP connection failed" server
                    // properties event. Entries queued before the failure stay in the dictionary.
                    Network_connection = false;
                    Publish(new ServerPropertiesEvent(Test_list, Software_version_table , "FTP connection failed", Network_connection, Work_offline));
                }
                // Releases the robot background thread after the check, whether it succeeded or
                // failed. When the method is entered offline, this line is never reached.
                Robot_background_thread_pause_event.Set();
            }

        }
        /// <summary>
        /// True only while a debugger is attached to the process.
        /// </summary>
        public static bool Get_debug_mode()
        {
            if (Debugger.IsAttached) return true;
            else return false;
        }
        /// <summary>
        /// Opening the per-user roaming-and-local configuration raises ConfigurationErrorsException
        /// when that file cannot be read. The handler then removes the file named in the exception
        /// and resets the settings to their defaults. When the file opens without error, nothing is
        /// changed.
        /// </summary>
        public static void delete_user_config()
        {
            // Get user config path
            try
            { System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal); }
            // Delete user .config file
            catch (System.Configuration.ConfigurationErrorsException e)
            {
                // e.Filename is the path of the user config file that failed to load.
                File.Delete(e.Filename);
                // Waits for the length of the robot-disconnected check constant before resetting.
                System.Threading.Thread.Sleep(ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME);
                // Restores every application setting to its default value.
                Settings.Default.Reset();
            }
        }
        /// <summary>
        /// Every list, path and server entry is replaced before the switch, so calling this again
        /// for another client type starts from empty rather than adding to the previous type's
        /// entries.
        /// </summary>
        public static void Set_client_type(GlobalVariables.ClientType client_type)
        {
            Client_type = client_type;
            Db_tables_to_backup = new List<GlobalVariables.DbTablesType>();
            Db_store_procedures_to_backup = new List<GlobalVariables.DbTablesType>();
            Db_user_defined_tables_to_backup = new List<GlobalVariables.DbTablesType>();
            Http_server_dns_list = new List<GlobalVariables.HttpParamType>();
            Ftp_server_dns_list = new List<GlobalVariables.FtpParamType>();
            Sql_server_dns_list = new List<GlobalVariables.SqlParamType>();
            // Placeholder local SQL entry with six empty fields. It is kept as is for a client
            // type that matches no case below.
            Local_sql_server_path = new GlobalVariables.SqlParamType("", "", "", "", "", "");
            Folders_to_download_from_remote_server = new List<string>();
            // Stays empty for an unmatched client type. In that case every path built from it
            // elsewhere becomes relative to the working directory.
            Application_local_folder_path = string.Empty;

            switch (client_type)
            {
                case ClientType.Robotools:
                    // Only this client type gets HTTP and FTP servers. The main host comes first,
                    // followed by two backup hosts with the same folder and test message.
                    Http_server_dns_list.Add(new GlobalVariables.HttpParamType("http://fsmain.example/rt/Files/"
                            , "Remote server HTTP connection test success." + Environment.NewLine, "<user-name>", "<password>"));
                    Http_server_dns_list.Add(new GlobalVariables.HttpParamType("http://fsback1.example/rt/Files/"
                            , "Remote server HTTP connection test success." + Environment.NewLine, "<user-name>", "<password>"));
                    Http_server_dns_list.Add(new GlobalVariables.HttpParamType("http://fsback2.example/rt/Files/"
                            , "Remote server HTTP connection test success." + Environment.NewLine, "<user-name>", "<password>"));

                    // FTP entries use port 2120 and the same Files folder layout as the HTTP
                    // entries.
                    Ftp_server_dns_list.Add(new GlobalVariables.FtpParamType(@"ftp://fsmain.example:2120/Files/"
                        , "Remote server FTP connection test success." + Environment.NewLine, "<user-name>", "<password>"));
                    Ftp_server_dns_list.Add(new GlobalVariables.FtpParamType(@"ftp://fsback1.example:2120/Files/"
                        , "Remote server FTP connection test success." + Environment.NewLine, "<user-name>", "<password>"));
                    Ftp_server_dns_list.Add(new GlobalVariables.FtpParamType(@"ftp://fsback2.example:2120/Files/"
                        , "Remote server FTP connection test success." + Environment.NewLine, "<user-name>", "<password>"));

                    // The three SQL entries differ only in host. The instance suffix and database
                    // argument are the same for all three.
                    Sql_server_dns_list.Add(new GlobalVariables.SqlParamType("sqlmain.example"
                        , "SQL server connection test success." + Environment.NewLine, "<user-name>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Sql_server_dns_list.Add(new GlobalVariables.SqlParamType("sqlback1.example"
                        , "SQL server connection test success." + Environment.NewLine, "<user-name>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Sql_server_dns_list.Add(new GlobalVariables.SqlParamType("sqlback2.example"
                        , "SQL server connection test success." + Environment.NewLine, "<user-name>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));

                    // The local database lives in a Local DB folder inside the application's Files
                    // folder. Check_for_new_files_to_download clears that folder when the template
                    // zip changes.
                    Local_sql_server_path = new GlobalVariables.SqlParamType(@"C:\RenbeLio\Robotools\Project\Files\Local DB"
                        , "", "<user-name>", "<password>", "", "SW_ROBOTOOLS");

                    Application_local_folder_path = @"C:\RenbeLio\Robotools\Project\Files\";

                    // These subfolders are mirrored from the remote server by the second pass of
                    // Check_for_new_files_to_download.
                    Folders_to_download_from_remote_server.Add("Test Images");
                    Folders_to_download_from_remote_server.Add("Software Versions");
                    Folders_to_download_from_remote_server.Add("Buttons Icon");

                    // Each DbTablesType takes a database name, an object name, a handler that
                    // receives the loaded DataTable, an optional column list and a flag. Handlers
                    // such as Insert_model_table_to_list turn rows into in-memory lists.
                    Db_tables_to_backup.Add(new DbTablesType("SW_PRODUCT_LINE", "Model", Insert_model_table_to_list, null, true));
                    // Beta and Dev users read the Beta software versions table. All other users
                    // read the release table.
                    if (User_type == UserType.Beta || User_type == UserType.Dev)
                        Db_tables_to_backup.Add(new DbTablesType("SW_ROBOTOOLS", "[Software Versions Beta]", Insert_software_versions_table_to_list, null, true));
                    else
                        Db_tables_to_backup.Add(new DbTablesType("SW_ROBOTOOLS", "[Software Versions]", Insert_software_versions_table_to_list, null, true));
                    // The only entry that passes a column list, here three debug columns.
                    Db_tables_to_backup.Add(new DbTablesType("SW_ROBOTOOLS", "[Debug Parameters]", Insert_debug_info_table_to_list
                        , new List<string> { "Debug Type", "Row Prefix", "Debug Row Number" }, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_ROBOTOOLS", "[Mail Configuration]", Get_mail_configurations, null, false));
                    Db_tables_to_backup.Add(new DbTablesType("SW_DATA_GENERAL", "[Edge End Reasons]", Insert_robot_edge_end_reasons_table_to_list, null, true));
                    // An empty lambda means the table is included in the list but its rows are not
                    // loaded into memory.
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "Client", (DataTable _)=> { }, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "ClientProject", (DataTable _) => { }, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "ClientTest", Insert_client_test_type_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "Test", Insert_tests_type_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "TestDevice", Insert_test_devices_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "TestCommand", Insert_test_commands_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "TestCommandParams", Insert_test_results_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "ClientTestResultDetails", (DataTable _) => { }, null, false));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "ClientTestResult", (DataTable _) => { }, null, false));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "ConnectionType", (DataTable _) => { }, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "BIT", Insert_bit_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_ROBOTOOLS", "[Robot Messages]", Insert_robot_user_messages_table_to_list, null, true));

                    // User-defined table types, listed by their TVP names. Every handler here is a
                    // no-op.
                    Db_user_defined_tables_to_backup.Add(new DbTablesType("SW_TESTING", "@TVP_ClientTestResult", (DataTable _) => { }, null, true));
                    Db_user_defined_tables_to_backup.Add(new DbTablesType("SW_TESTING", "@TVP_ClientTestResultDetails", (DataTable _) => { }, null, true));
                    Db_user_defined_tables_to_backup.Add(new DbTablesType("SW_TESTING", "@TVP_Test", (DataTable _) => { }, null, true));
                    Db_user_defined_tables_to_backup.Add(new DbTablesType("SW_TESTING", "@TVP_TestDevice", (DataTable _) => { }, null, true));
                    Db_user_defined_tables_to_backup.Add(new DbTablesType("SW_TESTING", "@TVP_TestCommand", (DataTable _) => { }, null, true));
                    Db_user_defined_tables_to_backup.Add(new DbTablesType("SW_TESTING", "@TVP_TestCommandParams", (DataTable _) => { }, null, true));

                    // Stored procedures go in their own list. They use the same DbTablesType shape
                    // with no-op handlers.
                    Db_store_procedures_to_backup.Add(new DbTablesType("SW_TESTING", "dbo.usp_BuildTest", (DataTable _) => { }, null, true));
                    Db_store_procedures_to_backup.Add(new DbTablesType("SW_TESTING", "dbo.usp_DeleteTest", (DataTable _) => { }, null, true));
                    Db_store_procedures_to_backup.Add(new DbTablesType("SW_TESTING", "dbo.usp_InsertClientTestResult", (DataTable _) => { }, null, true));
                    Db_store_procedures_to_backup.Add(new DbTablesType("SW_TESTING", "dbo.usp_DuplicateTest", (DataTable _) => { }, null, true));
                    break;
                // This client type has no HTTP or FTP servers and no download folders. Its
                // download pass therefore finds nothing to list.
                case ClientType.Robotest:
                    Sql_server_dns_list.Add(new GlobalVariables.SqlParamType("sqlmain.example"
                        , "SQL connection error" + Environment.NewLine, "<user-name>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTESTS"));
                    Sql_server_dns_list.Add(new GlobalVariables.SqlParamType("sqlback1.example"
                        , "SQL Connection Forword to Backup Line 1" + Environment.NewLine, "<user-name>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Sql_server_dns_list.Add(new GlobalVariables.SqlParamType("sqlback2.example"
                        , "SQL Connection Forword to Backup Line 2" + Environment.NewLine, "<user-name>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));

                    Local_sql_server_path = new GlobalVariables.SqlParamType(@"C:\RenbeLio\Robotests\Project\Files\Local DB"
                        , "", "<user-name>", "<password>", "", "SW_ROBOTESTS");

                    Application_local_folder_path = @"C:\RenbeLio\Robotests\Project\Files\";

                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "ClientTest", Insert_client_test_type_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "Test", Insert_tests_type_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "TestDevice", Insert_test_devices_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "TestCommand", Insert_test_commands_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "TestCommandParams", Insert_test_results_table_to_list, null, true));
                    // This type always reads the release versions table, whatever the user type.
                    Db_tables_to_backup.Add(new DbTablesType("SW_ROBOTOOLS", "[Software Versions]", Insert_software_versions_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_TESTING", "BIT", Insert_bit_table_to_list, null, true));
                    break;

                // This type always reads the Beta versions table, plus the translate users table
                // through Get_robotools_translate_users.
                case ClientType.Devtools:
                    Sql_server_dns_list.Add(new GlobalVariables.SqlParamType("sqlmain.example"
                        , "SQL connection error" + Environment.NewLine, "<user-name>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTESTS"));
                    Sql_server_dns_list.Add(new GlobalVariables.SqlParamType("sqlback1.example"
                        , "SQL Connection Forword to Backup Line 1" + Environment.NewLine, "<user-name>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));
                    Sql_server_dns_list.Add(new GlobalVariables.SqlParamType("sqlback2.example"
                        , "SQL Connection Forword to Backup Line 2" + Environment.NewLine, "<user-name>", "<password>", @"\DMZ-SQL,1010", "SW_ROBOTOOLS"));

                    Local_sql_server_path = new GlobalVariables.SqlParamType(@"C:\RenbeLio\RndTools\Project\Files\Local DB"
                        , "", "<user-name>", "<password>", "", "SW_RNDTOOLS");

                    Db_tables_to_backup.Add(new DbTablesType("SW_ROBOTOOLS", "[Software Versions Beta]", Insert_software_versions_table_to_list, null, true));
                    Db_tables_to_backup.Add(new DbTablesType("SW_ROBOTOOLS", "[Robotools Translate Users]", Get_robotools_translate_users, null, true));

                    Application_local_folder_path = @"C:\RenbeLio\RndTools\Project\Files\";
                    break;
            }
        }
        /// <summary>
        /// Starting remote access stops the robot search, keep-alive and sleep counter, then
        /// reopens the robot link as an HTTP client. Stopping it, or a failed start, goes back to
        /// the serial port and turns those timers on again. Because the method is async void,
        /// callers cannot await it and learn the outcome only from RemoteAccessEvent.
        /// </summary>
        public async static void Remote_access(bool start_connection, string robot_serial, string station_name)
        {
            if (start_connection)
            {
                // Empty serial or station name ends the call before anything is changed. A null
                // value passes this check.
                if (robot_serial == string.Empty || station_name == string.Empty)
                {
                    Show_user_message("Remote Access", "Please enter a vaild robot serial and station name");
                    return;
                }
                // Search and timers are stopped before the port is closed, so nothing tries to
                // talk to the robot while the device is being swapped.
                Search_robot_enable = false;
                Robot_enable_keep_alive(false, -1);
                Robot_reset_sleep_counter(false, -1);
                if (Robot_api.Communication_device.Is_open()) Robot_api.Communication_device.Close("Remote_access");
                // The device table and Robot_api are both updated so they agree on the connection
                // type.
                Devices[(int)DeviceType.Robot].Connection_type = ConnectionType.Http_client;
                Robot_api.Set_Connection_Type(Devices[(int)DeviceType.Robot].Connection_type, null);
                // Gives the old connection time to settle before the new one opens.
                await Task.Delay(LONG_TIME_FOR_ROBOT_RESPONSE);
                // The previous session id is passed in and may be replaced by the one the device
                // reports after it opens.
                int session_id = Settings.Default.Remote_access_session_id;
                Manager.Add_line_to_log_file("Remote Access", "Robot Serial: " + robot_serial + ", station: " + station_name
                    + ", session ID: " + session_id + ", server type: " + (Robot_api.Communication_device as HttpClientDevice).Get_http_server_type());
                Robot_api.Communication_device.Update_port_parameters(robot_serial, station_name, session_id, true);
                // Opens with the arguments 5 and true. A false result sends control to the serial
                // rollback below.
                if (Robot_api.Communication_device.Open(5, true))
                {
                    // Stores serial, the new session id and station in user settings. Save writes
                    // them and Upgrade follows.
                    Settings.Default.Remote_access_robot_serial_number = robot_serial;
                    Settings.Default.Remote_access_session_id = (Robot_api.Communication_device as HttpClientDevice).Get_Session_id();
                    Settings.Default.Remote_access_staion_name = station_name;
                    Settings.Default.Save();
                    Settings.Default.Upgrade();
                    Publish(new RemoteAccessEvent(true, station_name, Settings.Default.Remote_access_session_id, robot_serial));
                    await Task.Delay(SHORT_TIME_FOR_ROBOT_RESPONSE);
                }
                else
                {
                    // Rollback on failure: back to serial with keep-alive and sleep counter on
                    // again. The event carries the old session id.
                    Devices[(int)DeviceType.Robot].Connection_type = ConnectionType.Serial_port;
                    Robot_api.Set_Connection_Type(Devices[(int)DeviceType.Robot].Connection_type, null);
                    Robot_enable_keep_alive(true, -1);
                    Robot_reset_sleep_counter(true, -1);
                    Publish(new RemoteAccessEvent(false, station_name, Settings.Default.Remote_access_session_id, robot_serial));
                }
                // Robot search is turned back on after both success and failure.
                Search_robot_enable = true;
            }
            else
            {
                // Stopping closes the HTTP link, returns to serial, restarts the timers and sets
                // the robot type to None, so the robot is found again from scratch.
                Robot_api.Communication_device.Close("Remote_access");
                Devices[(int)DeviceType.Robot].Connection_type = ConnectionType.Serial_port;
                Robot_api.Set_Connection_Type(Devices[(int)DeviceType.Robot].Connection_type, null);
                Robot_enable_keep_alive(true, -1);
                Robot_reset_sleep_counter(true, -1);
                Set_robot_type(RobotType.None);
                Search_robot_enable = true;
            }
        }
        /// <summary>
        /// Passes the three values through to the HTTP client device. A -1 default is forwarded
        /// unchanged. The cast assumes remote access is active.
        /// </summary>
        public static void Set_incoming_timer_interval(int http_server_type = -1, int robot_get_configuration_wait_time = -1, int pull_data_interval = -1)
        {
            (Robot_api.Communication_device as HttpClientDevice).Set_client_setting(http_server_type, robot_get_configuration_wait_time, pull_data_interval);
        }
        /// <summary>
        /// True when any entry in configurations equals Robot_info.Robot_configuration. A null or
        /// empty list gives false.
        /// </summary>
        public static bool Check_robot_validation(List<int> configurations = null, int? software_version = null, int? software_test_version = null, int? api_version = null)
        {
            bool result = false;
            if (configurations != null)
                foreach (int conf in configurations)
                { if (conf == Robot_info.Robot_configuration) result = true; }
            return result;
        }
        /// <summary>
        /// Works out the update decision and publishes it rather than returning it.
        /// </summary>
        public static void Check_for_software_update(string selected_esb = null)
        {
            Publish(Get_Software_Update_Event(selected_esb));
        }
        /// <summary>
        /// Decides from Software_version_table and Robot_info whether an update is needed, and
        /// which version it is as "release.test". On success it copies the chosen version's
        /// flashing details into Robot_info.
        /// </summary>
        public static SoftwareUpdatesEvent Get_Software_Update_Event(string selected_esb = null)
        {
            // With no version table loaded, the answer is always an error with no update.
            if (Software_version_table == null || Software_version_table.Count == 0)
                return new SoftwareUpdatesEvent(true, false, "there is no Connection to the sql server or local DB", "");

            bool error = true;
            bool software_update = false;
            string software_error_msg = string.Empty;
            string upgrade_version = string.Empty;
            SoftwareVerions software_version_details = new SoftwareVerions();

            // A connected robot is matched by its own IDs. Without a robot, the match uses the ESB
            // chosen by the user.
            if (Robot_info.Is_connected)
            {
                /*              Normal robot are without mainboard version              */
                if (Robot_info.Mainboard_version == (int)MainboardType.Normal)
                {
                    // Normal boards match on release id alone. Only the test id decides whether an
                    // update is due: for example, robot 12.3 against table entry 12.5 gives an
                    // update to "12.5".
                    software_version_details =
                    Software_version_table.Find(current_version => current_version.software_version_release_id == Robot_info.Software_release_id);
                    if (software_version_details == null)
                    { error = true; software_update = false; software_error_msg = "Unknown path"; upgrade_version = string.Empty; }
                    else if (Robot_info.Software_test_id != software_version_details.software_version_test_id)
                    {
                        error = false; software_update = true; software_error_msg = string.Empty; upgrade_version = software_version_details.software_version_release_id.ToString() + "." + software_version_details.software_version_test_id.ToString();
                    }
                    else { error = false; software_update = false; software_error_msg = string.Empty; upgrade_version = string.Empty; }
                }



                /*              New robots are with mainboard version             */
                else
                {
                    // status_string collects the result of reporting mainboard data upstream and
                    // is passed on as the message, even when there is no error.
                    string status_string = string.Empty;
                    if (Network_connection)
                    {
                        // Accepts letters, digits and spaces only. The empty string matches the
                        // pattern, so it is excluded by the explicit empty checks.
                        Regex regex = new Regex("^[a-zA-Z0-9 ]*$");
                        if (Robot_info.Robot_serial_number != string.Empty && regex.IsMatch(Robot_info.Robot_serial_number) && Robot_info.Mainboard_serial_number != string.Empty)
                            status_string = PriorityAPI.Update_priority_mainboard_version(
                           Robot_info.Robot_serial_number, (int)Robot_info.Robot_type,
                           Robot_info.Mainboard_serial_number, Robot_info.Mainboard_version);
                        else if (Robot_info.Robot_serial_number == string.Empty || !regex.IsMatch(Robot_info.Robot_serial_number))
                            status_string += "Invalid Robot Serial Number";
                        else status_string += "Invalid Mainboard Serial Number";
                    }
                    // Newer boards match on robot type plus a mainboard version listed for that
                    // entry. The first match wins.
                    software_version_details = Software_version_table.Find(current_version => current_version.Robot_type == (int)Robot_info.Robot_type && current_version.Mainboard_versions.Contains(Robot_info.Mainboard_version));
                    if (software_version_details == null)
                    { error = true; software_update = false; software_error_msg = "Unsupported Mainboard Version" + Environment.NewLine + status_string; upgrade_version = string.Empty; }
                    else if (Robot_info.Software_test_id == 255 && Robot_info.Software_release_id != software_version_details.software_version_release_id)
                    {
                        error = false; software_update = true; software_error_msg = status_string; upgrade_version = software_version_details.software_version_release_id.ToString() + "." + software_version_details.software_version_test_id.ToString();
                    }
                    else if (Robot_info.Software_release_id != software_version_details.software_version_release_id ||
                        (Robot_info.Software_release_id == software_version_details.software_version_release_id
                        && Robot_info.Software_test_id != 255 && Robot_info.Software_test_id != software_version_details.software_version_test_id))
                    {
                        error = false; software_update = true; software_error_msg = status_string; upgrade_version = software_version_details.software_version_release_id.ToString() + "." + software_version_details.software_version_test_id.ToString();
                    }
                    else { error = false; software_update = false; software_error_msg = status_string; upgrade_version = string.Empty; }
                }
            }
            else
            {
                if (selected_esb != null)
                {
                    // Offline path: takes the first entry whose esb contains the selected value
                    // and always offers it as an update.
                    software_version_details = Software_version_table.Find(current_version => current_version.esb.Contains(selected_esb));
                    if (software_version_details == null)
                    { error = true; software_update = false; software_error_msg = "Invalid ESB"; upgrade_version = string.Empty; }
                    else
                    { error = false; software_update = true; software_error_msg = string.Empty; upgrade_version = software_version_details.software_version_release_id.ToString() + "." + software_version_details.software_version_test_id.ToString(); }
                }
                else
                { error = true; software_update = false; software_error_msg = "Process has failed, Try again."; upgrade_version = string.Empty; }
            }
            // Runs on every non-error result, including when no update is needed, so Robot_info
            // always reflects the matched version entry.
            if (!error)
            {
                Robot_info.Rom_crc = software_version_details.Rom_crc;
                Robot_info.Cpu_memory_size = software_version_details.cpu_memory_size;
                // The download path is the HTTP server folder plus the entry's relative path.
                Robot_info.Software_update_version_path = Http_server_folder_path + software_version_details.Software_version_path;
                Robot_info.Robot_configuration = software_version_details.Configuration;
            }
            return new SoftwareUpdatesEvent(error, software_update, software_error_msg, upgrade_version);
        }
        /// <summary>
        /// Expects at least three "key=value" strings: error flag, update flag and an optional
        /// message. For example, "Error=False" gives false. Only the text between the first and
        /// second '=' is kept, a line without '=' throws, and the upgrade version is always empty.
        /// </summary>
        static SoftwareUpdatesEvent Analize_software_update_result(List<string> result)
        {
            bool error = bool.Parse(result[0].Split('=')[1]);
            bool software_update = bool.Parse(result[1].Split('=')[1]);
            string software_error_msg = string.Empty;
            if (result[2] != string.Empty)
                software_error_msg = result[2].Split('=')[1];
            return new SoftwareUpdatesEvent(error, software_update, software_error_msg, "");
        }
        /// <summary>
        /// Writes the cached EEPROM parameters to Temp as lines of id, name, default and value. It
        /// returns false after logging through Catch_exception if anything throws, for example when
        /// the Temp folder is missing.
        /// </summary>
        public static bool Save_robot_eeprom_to_file()
        {
            try
            {
                // The file name is serial, " - " and a timestamp to the second. A second save
                // within the same second appends to the same file.
                string path = Application_local_folder_path + @"Temp\" + Robot_info.Robot_serial_number + " - " + DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss") + ".csv";
                string csv_str = string.Empty;
                foreach (APIEepromParameterType param in Eeprom_param_values)
                {
                    csv_str += param.Parameter_id + ","
                        + param.Parameter_name + ","
                        + param.Parameter_default_value + ","
                        + param.Parameter_value + Environment.NewLine;
                }
                File.AppendAllText(path, csv_str);
                return true;
            }
            catch (Exception ex)
            { Catch_exception(ex, "Save_robot_eeprom_to_file", 5094, ""); return false; }
        }
        /// <summary>
        /// Writes the user settings to the User Settings folder as lines of index, name and value.
        /// Load_robot_settings reads back columns 0 and 2 of this layout.
        /// </summary>
        public static bool Save_robot_setting()
        {
            try
            {
                string path = Application_local_folder_path + @"User Settings\" + Robot_info.Robot_serial_number + " - " + DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss") + ".csv";
                string csv_str = string.Empty;
                foreach (UserSettingType setting in User_settings_dictionary)
                {
                    csv_str += setting.Param_index + ","
                        + setting.Param_name + ","
                        + setting.Param_value + Environment.NewLine;
                }
                File.AppendAllText(path, csv_str);
                return true;
            }
            catch (Exception ex)
            { Catch_exception(ex, "Save_robot_setting", 5116, ""); return false; }
        }
        /// <summary>
        /// Lists saved setting files for the current robot serial. The value is always the full
        /// path. The key is the timestamp part when get_dates_only is true, or the full file name
        /// without ".csv" otherwise. A missing folder throws here, because there is no catch.
        /// </summary>
        public static Dictionary<string, string> Get_robot_settings_List(bool get_dates_only = true)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            DirectoryInfo info = new DirectoryInfo(Application_local_folder_path + @"User Settings\");
            FileInfo[] Files = info.GetFiles();
            foreach (FileInfo file in Files)
            {
                // Matches by prefix, so an empty serial number matches every file in the folder.
                if (file.Name.StartsWith(Robot_info.Robot_serial_number))
                {
                    if (get_dates_only)
                        result.Add(file.Name.Replace(Robot_info.Robot_serial_number + " - ", "").Replace(".csv", ""), Application_local_folder_path + @"User Settings\" + file.Name);
                    else
                        result.Add(file.Name.Replace(".csv", ""), Application_local_folder_path + @"User Settings\" + file.Name);
                }
            }
            return result;
        }
        /// <param name="path"> null to load the last setting file </param>
        public static void Load_robot_settings(string path = null)
        {
            try
            {
                if (path == null)
                {
                    // Takes the last entry in directory listing order. If no file exists, Last
                    // throws and the catch publishes failure.
                    path = Get_robot_settings_List(true).Last().Value;
                }

                StreamReader sr = new StreamReader(File.OpenRead(path));
                int retry_number = 3;
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // A field that does not parse gives 0 for the index or value, and that 0 is
                    // still sent to the robot.
                    int.TryParse(line.Split(',')[0], out int param_index);
                    int.TryParse(line.Split(',')[2], out int param_value);

                    // Each parameter gets up to three attempts. After the third failure it
                    // publishes failure and stops, leaving the parameters already written on the
                    // robot.
                    for (int i = 1; i <= retry_number; i++)
                    {
                        // A negative parsed value wraps around when cast to uint.
                        if (!Set_robot_eeprom_param(param_index, (uint)param_value, true, LONG_TIME_FOR_ROBOT_RESPONSE))
                        { if (i == retry_number) { Publish(new LoadSettingsResultEvent(false)); return; } }
                        else
                            break;
                    }
                }

                Publish(new LoadSettingsResultEvent(true));
            }
            catch (Exception ex)
            { Catch_exception(ex, "Load_robot_settings", 5179, ""); Publish(new LoadSettingsResultEvent(false)); }
        }
        /// <summary>
        /// All events in this class go through the shared Publisher singleton.
        /// </summary>
        public static void Publish(BaseEventArgs base_event)
        {
            Publisher.Instance.Publish(base_event);
        }
        /// <summary>
        /// Replaces any existing dealer info with a fresh object pointing at the default logo path,
        /// which is relative.
        /// </summary>
        private static void Load_dealer_info()
        {
            Dealer_info = new DealerInfoType();
            Dealer_info.Logo_image_path = @"\Icons\Veltevex Logo.png";
        }
        /// <summary>
        /// Only DealerDetails.Logo is handled. Any other value returns before the settings are
        /// saved.
        /// </summary>
        public static void Set_dealer_info(DealerDetails dealer_detail, string dealer_logo_path)
        {
            switch (dealer_detail)
            {
                case DealerDetails.Logo:
                    {
                        string file_name = Path.GetFileName(dealer_logo_path);
                        // The file name is empty when the path ends in a separator. The logo is
                        // copied into Company Settings only if a file with that name is not
                        // already there.
                        if (file_name != string.Empty && !File.Exists(Application_local_folder_path + @"Company Settings\" + file_name))
                            File.Copy(dealer_logo_path, Application_local_folder_path + @"Company Settings\" + file_name);
                        // Both the live info and the saved setting keep the path the caller gave,
                        // not the path of the copy.
                        Dealer_info.Logo_image_path = dealer_logo_path;
                        Settings.Default.Dealer_logo_image_path = dealer_logo_path;
                        break;
                    }
                default: return;
            }
            Settings.Default.Save();
            Settings.Default.Upgrade();
        }
    }
}
