/*
 * Runs the Manager's background work as a state machine and keeps the shared robot, device and
 * network state it depends on. Run_background_thread_states steps through the
 * BackgroundThreadState values in order. For each one it repeats that state's work for as long as
 * Backgrownd_thread_state_is_vaild allows, and that method also spends a per-state retry budget
 * held in Backgrownd_thread_state_max_retry. Many states drain shared queues, such as translation
 * keys, files to download and debug rows, or wait on flags such as Stm_files_exist or
 * Network_connection. Check_network_connection sets those connection flags and picks the shared
 * Database_api. The three Backup_To_SQLExpress methods mirror one queued remote SQL item per call
 * into a LocalDB file. Set_robot_type, Robot_lost_connection, Add_new_device and Release_device
 * keep Robot_api, Robot_info and the Devices array, indexed by DeviceType, in step with the
 * connected hardware.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.IO;
using System.IO.Ports;
using static Server.GlobalVariables;
using System.IO.Compression;
using Microsoft.Win32;
using System.Xml.Linq;
using System.Threading;
using Server.Events;
using System.Windows.Forms;
using Server.API;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static partial class Manager
    {
        /// <summary>
        /// Handles only the first queued remote table per call and then dequeues it, so a caller
        /// drains the queue by calling repeatedly. The local copy is rebuilt when the LocalDB file
        /// is new or when the local table is older than the remote Last_modify.
        /// </summary>
        private static void Backup_To_SQLExpress_tables()
        {
            // The LocalDB file is named after the remote catalog: a catalog named Main maps to
            // Main.mdf inside Application_local_db_tamplates_folder.
            string sql_local_path = System.IO.Path.Combine(Application_local_db_tamplates_folder, Remote_sql_server_tables_to_backup.First().Database_initial_catalog + ".mdf");

            DatabaseAPI database_api = new SqlAPI(true) { Database_path = sql_local_path, Database_initial_catalog = @"(LocalDB)\MSSQLLocalDB" };   // Instance of sqlExpress

            bool create_new_db_flag = false;

            // A freshly created database has no tables, so create_new_db_flag forces the rebuild
            // below even if the timestamp comparison would say the copy is current.
            if (!File.Exists(sql_local_path))       // output file donesn't exist, create it
            {
                create_new_db_flag = true;
                database_api.Create_new_database(Remote_sql_server_tables_to_backup.First().Database_initial_catalog, Application_local_db_tamplates_folder);
            }


            string table_name = Remote_sql_server_tables_to_backup.First().Table_name;

            DateTime Local_db_last_modify_time = database_api.Get_last_updated_date_time(table_name, DataBaseItemType.TABLE);

            Add_line_to_log_file("Local Db Test", "Table name - " + table_name + ", local db last update - " + Local_db_last_modify_time.ToString() + ", remote db last update - "
            + Remote_sql_server_tables_to_backup.First().Last_modify.ToString());

            // Example: a local time of 10:00 against a remote Last_modify of 10:05 triggers a
            // rebuild; equal times leave the local table as it is.
            if ((Local_db_last_modify_time < Remote_sql_server_tables_to_backup.First().Last_modify) || create_new_db_flag)
            {
                // The table is dropped and recreated rather than altered, so the local schema
                // follows the remote one.
                database_api.Delete_table(table_name);
                // The shared Database_api, which is the remote connection chosen by
                // Check_network_connection, is pointed at this item's catalog and then passed to
                // Create_table as the source.
                Database_api.Database_initial_catalog = Remote_sql_server_tables_to_backup.First().Database_initial_catalog;
                database_api.Create_table(Database_api, table_name, DataBaseItemType.TABLE, !Remote_sql_server_tables_to_backup.First().Update);

                if (Remote_sql_server_tables_to_backup.First().Update)
                {
                    database_api.Backup_sql_table_to_local_db(Remote_sql_server_tables_to_backup.First().Table, table_name, true);
                    // The progress event reports the queue count before removal, so the item being
                    // copied is still counted; with 3 items queued it reports 3, then 2, then 1.
                    Publish(new ServerPropertiesEvent(Test_list, Software_version_table, null, null, Work_offline, true, Remote_sql_server_tables_to_backup.Count, null, true));
                }
            }
            // The item is dequeued whether or not it was rebuilt. If an earlier step throws,
            // removal is skipped and the next call retries the same item.
            Remote_sql_server_tables_to_backup.Remove(Remote_sql_server_tables_to_backup.First());
        }

        /// <summary>
        /// Works like Backup_To_SQLExpress_tables, but for user-defined table types: the timestamp
        /// lookup and Create_table use USER_DEFINED_TYPE, and the final Create_table flag is fixed
        /// at false.
        /// </summary>
        private static void Backup_To_SQLExpress_User_defined_tables()
        {
            string sql_local_path = System.IO.Path.Combine(Application_local_db_tamplates_folder, Remote_sql_server_user_defined_tables_to_backup.First().Database_initial_catalog + ".mdf");

            DatabaseAPI database_api = new SqlAPI(true) { Database_path = sql_local_path, Database_initial_catalog = @"(LocalDB)\MSSQLLocalDB" };   // Instance of sqlExpress

            bool create_new_db_flag = false;

            if (!File.Exists(sql_local_path))       // output file donesn't exist, create it
            {
                create_new_db_flag = true;
                database_api.Create_new_database(Remote_sql_server_user_defined_tables_to_backup.First().Database_initial_catalog, Application_local_db_tamplates_folder);
            }

            // "@" characters are stripped from the remote name, and the stripped name is used for
            // the local lookup, drop and create.
            string table_name = Remote_sql_server_user_defined_tables_to_backup.First().Table_name.Replace("@", "");

            DateTime Local_db_last_modify_time = database_api.Get_last_updated_date_time(table_name, DataBaseItemType.USER_DEFINED_TYPE);

            Add_line_to_log_file("Local Db Test", "Table name - " + table_name + ", local db last update - " + Local_db_last_modify_time.ToString() + ", remote db last update - "
            + Remote_sql_server_user_defined_tables_to_backup.First().Last_modify.ToString());


            if ((Local_db_last_modify_time < Remote_sql_server_user_defined_tables_to_backup.First().Last_modify) || create_new_db_flag)
            {
                database_api.Delete_table(table_name);
                Database_api.Database_initial_catalog = Remote_sql_server_user_defined_tables_to_backup.First().Database_initial_catalog;
                database_api.Create_table(Database_api, table_name, DataBaseItemType.USER_DEFINED_TYPE, false);

                if (Remote_sql_server_user_defined_tables_to_backup.First().Update)
                {
                    database_api.Backup_sql_table_to_local_db(Remote_sql_server_user_defined_tables_to_backup.First().Table, table_name, true);
                    Publish(new ServerPropertiesEvent(Test_list, Software_version_table, null, null, Work_offline, true, Remote_sql_server_user_defined_tables_to_backup.Count, null, true));
                }
            }
            Remote_sql_server_user_defined_tables_to_backup.Remove(Remote_sql_server_user_defined_tables_to_backup.First());
        }

        /// <summary>
        /// Mirrors one queued stored procedure per call. Only the definition is recreated, with no
        /// data copy and no progress event, so the Update flag is not consulted here.
        /// </summary>
        private static void Backup_To_SQLExpress_stored_procedures()
        {
            string sql_local_path = System.IO.Path.Combine(Application_local_db_tamplates_folder, Remote_sql_server_stored_procedures_to_backup.First().Database_initial_catalog + ".mdf");

            DatabaseAPI database_api = new SqlAPI(true) { Database_path = sql_local_path, Database_initial_catalog = @"(LocalDB)\MSSQLLocalDB" };   // Instance of sqlExpress

            bool create_new_db_flag = false;

            if (!File.Exists(sql_local_path))       // output file donesn't exist, create it
            {
                create_new_db_flag = true;
                database_api.Create_new_database(Remote_sql_server_stored_procedures_to_backup.First().Database_initial_catalog, Application_local_db_tamplates_folder);
            }

            string table_name = Remote_sql_server_stored_procedures_to_backup.First().Table_name;

            DateTime Local_db_last_modify_time = database_api.Get_last_updated_date_time(table_name, DataBaseItemType.STORED_PROCEDURE);

            Add_line_to_log_file("Local Db Test", "Table name - " + table_name + ", local db last update - " + Local_db_last_modify_time.ToString() + ", remote db last update - "
            + Remote_sql_server_stored_procedures_to_backup.First().Last_modify.ToString());


            if ((Local_db_last_modify_time < Remote_sql_server_stored_procedures_to_backup.First().Last_modify) || create_new_db_flag)
            {
                database_api.Delete_table(table_name);
                Database_api.Database_initial_catalog = Remote_sql_server_stored_procedures_to_backup.First().Database_initial_catalog;
                database_api.Create_table(Database_api, table_name, DataBaseItemType.STORED_PROCEDURE, false);
            }
            // As with the other backup methods, the item leaves the queue only when no step above
            // threw.
            Remote_sql_server_stored_procedures_to_backup.Remove(Remote_sql_server_stored_procedures_to_backup.First());
        }

        //***********************************************************************
        // Function name:	    Backgrownd_thread_state_is_vaild
        //
        // Description:	        This function checks if all the conditions are true for the requested state
        // Parameters:          requsted_state - the state to check
        // Return:		        True if the state should run, else false
        //***********************************************************************
        private static bool Backgrownd_thread_state_is_vaild(BackgroundThreadState requsted_state)
        {
            bool ret_val = false;

            // Zero means the current state used up its budget. The method resets the budget to 10
            // and refuses, which ends Run_background_thread_states' while loop for that state, and
            // the next state then gets a fresh budget when first entered.
            if (Backgrownd_thread_state_max_retry == 0)
            {
                Backgrownd_thread_state_max_retry = 10;
                return false;
            }

            switch (requsted_state)
            {
                case BackgroundThreadState.Start:
                    break;

                case BackgroundThreadState.Search_robot_configuration:
                    if (Robot_info.Is_connected && !Robot_info.Robot_configuration_recived)
                    {
                        // Each state follows the same rule: the first call after a state change
                        // sets its budget, and each repeat decrements it. With 20, the first call
                        // sets 20, the next 20 calls count down to 0 while still returning true,
                        // and the 22nd call hits the zero check, so the work runs at most 21
                        // times.
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 20;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    break;

                case BackgroundThreadState.Get_settings:
                    if (Robot_get_setting_enable && Robot_info.Is_connected)
                    {
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 10;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    break;

                case BackgroundThreadState.Renew_network_connection:
                    if (!Network_connection && (Renew_communication_retry < RENEW_COMMUNICATION_RETRY_MAX))
                    {
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 10;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    break;

                case BackgroundThreadState.Insert_new_traslations:
                    if (Network_connection && (New_translation_keys.Count > 0))
                    {
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 10;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    break;

                case BackgroundThreadState.Download_files_from_ftp_server:
                    // The robot response time constant doubles as the retry budget for downloads.
                    if (Remote_files_server_connection && Remote_server_files_to_download.Count() > 0)
                    {
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = LONG_TIME_FOR_ROBOT_RESPONSE;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    // Publishes connection status each time this state is checked and refused,
                    // including the check that follows the last queued download.
                    Publish(new ServerPropertiesEvent(Test_list, Software_version_table, string.Empty, Network_connection, Work_offline, false));
                    break;

                case BackgroundThreadState.Extract_zip_tamlates:
                    // Template extraction applies only to the Robotools client; for any other
                    // client the state is skipped.
                    if (Client_type != ClientType.Robotools)
                        break;

                    Local_db_tamplates_exist = true;

                    // Each zip entry's full name is compared with the bare file names found
                    // anywhere under the Local DB folder. One missing entry marks the templates as
                    // absent and makes this state run, and after extraction the next check reopens
                    // the zip and normally finds every name present.
                    using (ZipArchive archive = ZipFile.Open(Application_local_folder_path + "Local DB Tamplate.zip", ZipArchiveMode.Read))
                    {
                        foreach (var entry in archive.Entries)
                        {
                            if (!Directory.GetFiles(Application_local_folder_path + @"Local DB\", "*", SearchOption.AllDirectories).Select(file => Path.GetFileName(file)).Contains(entry.FullName))
                            {
                                Local_db_tamplates_exist = false;
                                break;
                            }
                        }
                    }

                    if (!Local_db_tamplates_exist)
                    {
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 50;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }

                    break;

                case BackgroundThreadState.Update_remote_sql_data:
                    break;

                case BackgroundThreadState.Update_loacl_db:
                    // A local DB refresh is wanted only for Robotools with a reachable remote SQL
                    // server and at least one of the three backup queues non-empty.
                    if (Remote_sql_server_connection && (Remote_sql_server_tables_to_backup.Count() > 0 || Remote_sql_server_user_defined_tables_to_backup.Count() > 0
                        || Remote_sql_server_stored_procedures_to_backup.Count() > 0) && Client_type == ClientType.Robotools)
                    {
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 50;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    break;

                case BackgroundThreadState.Download_stm_files:
                    // Run_background_thread_states sets Stm_files_exist after downloading, which
                    // makes this check refuse on the next loop.
                    if (!Stm_files_exist)
                    {
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 10;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    break;

                case BackgroundThreadState.Install_ble_drivers:
                    try
                    {
                        // Driver installation states apply only to the Dev user type set through
                        // Set_user_type.
                        if (User_type != UserType.Dev)
                            break;

                        // When neither install flag is set, opening COM101 probes whether the
                        // virtual port exists; if it opens, the port is present and the state is
                        // skipped.
                        if (!Properties.Settings.Default.Com0com_driver_install && !Ble_dongle_driver_install)
                        {
                            SerialPort serial_port = new SerialPort("COM101");
                            if (!serial_port.IsOpen)
                            {
                                serial_port.Open();
                                serial_port.Close();
                            }
                        }
                        else
                        {
                            // When a flag is set, the method waits two seconds, clears the com0com
                            // flag and skips the state for this pass.
                            Thread.Sleep(2000);
                            Set_Com0com_driver_install_flag(false);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only the missing-COM101 error makes the install state run; any other
                        // exception is swallowed and the state is skipped.
                        if (ex.Message == "The port 'COM101' does not exist.")
                        {
                            if (Background_thread_state != requsted_state)
                                Backgrownd_thread_state_max_retry = 10;
                            else
                                Backgrownd_thread_state_max_retry--;

                            return true;
                        }
                    }
                    break;

                case BackgroundThreadState.Install_dongle_drivers:
                    if (User_type != UserType.Dev)
                        break;

                    // Lists the Windows signed PnP drivers through WMI to see whether the dongle's
                    // driver is already present.
                    ManagementObjectSearcher Searcher = new ManagementObjectSearcher("Select * from Win32_PnPSignedDriver");
                    ManagementObjectCollection Collection = Searcher.Get();

                    if (!Properties.Settings.Default.Ble_dongle_driver_install)
                    {
                        foreach (ManagementObject signed_driver in Collection)
                        {
                            // Finding a device named "CSR8510 A10" records the driver as installed
                            // and skips installation; if the loop finds none, the state runs.
                            if ((signed_driver["DeviceName"] != null) && (signed_driver["DeviceName"].ToString() == "CSR8510 A10"))
                            {
                                Set_ble_dongle_driver_flag(true);
                                return false;
                            }
                        }

                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 10;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    break;

                case BackgroundThreadState.Save_debug_param:
                    // Runs while Excel output is enabled and debug rows are waiting; each run
                    // writes one row.
                    if (Enable_excel_file && Debug_selection_data_to_save != null && Debug_selection_data_to_save.Count() > 0)
                    {
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 10;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    break;

                case BackgroundThreadState.Build_api_message:
                    // For the Robotest client, API messages are built only while the Api_messages
                    // list is empty.
                    if (Client_type == ClientType.Robotest && Api_messages.Count == 0)
                    {
                        if (Background_thread_state != requsted_state)
                            Backgrownd_thread_state_max_retry = 10;
                        else
                            Backgrownd_thread_state_max_retry--;

                        return true;
                    }
                    break;

                case BackgroundThreadState.Finish:
                    // Run_background_thread_states stops before Finish, so this branch is reached
                    // only by other callers.
                    Backgrownd_thread_state_max_retry = 20;
                    return true;

                default:
                    break;
            }
            return ret_val;
        }

        //***********************************************************************
        // Function name:	    Run_background_thread_states
        //
        // Description:	        Runs the work of each background state while Backgrownd_thread_state_is_vaild allows it
        //***********************************************************************
        private static void Run_background_thread_states()
        {
            // Enum.GetValues returns the values sorted by their underlying numbers, so states run
            // in that order within one pass.
            foreach (BackgroundThreadState state in Enum.GetValues(typeof(BackgroundThreadState)))
            {
                // Finish ends the pass, so any state valued after it is never run here.
                if (state == BackgroundThreadState.Finish)
                    break;
                // An exception ends only the current state. It is logged with the state name, and
                // the pass moves on to the next state.
                try
                {
                    while (Backgrownd_thread_state_is_vaild(state))
                    {
                        // Recording the state before doing the work lets the next validity check
                        // see a repeat and decrement the budget instead of resetting it.
                        Background_thread_state = state;
                        switch (state)
                        {
                            case BackgroundThreadState.Search_robot_configuration:
                                Get_robot_configuration();
                                break;
                            case BackgroundThreadState.Get_settings:
                                Get_robot_settings();
                                break;
                            case BackgroundThreadState.Renew_network_connection:
                                // The retry counter grows on every attempt, so the state stops
                                // once it reaches RENEW_COMMUNICATION_RETRY_MAX. A successful
                                // check sets Network_connection, which also ends the loop.
                                Renew_communication_retry++;
                                if (Check_network_connection())
                                    Check_for_new_files_to_download(Client_type);
                                break;
                            case BackgroundThreadState.Insert_new_traslations:
                                // The key leaves the queue before insertion, so a key whose insert
                                // throws is not retried.
                                var new_key = New_translation_keys[0];
                                New_translation_keys.RemoveAt(0);
                                Insert_new_traslations(new_key);
                                break;
                            case BackgroundThreadState.Download_files_from_ftp_server:
                                // The download is dequeued first and waited on synchronously, so
                                // the background thread blocks until the file is fetched.
                                var file = Remote_server_files_to_download.First();
                                Remote_server_files_to_download.Remove(file.Key);
                                File_download_http(file.Key, file.Value).Wait();
                                break;
                            case BackgroundThreadState.Extract_zip_tamlates:
                                // Extraction runs at most until the next validity check finds
                                // every zip entry on disk, or until the budget of 50 runs out.
                                Extract_zip_file(Application_local_folder_path + "Local DB Tamplate.zip", Application_local_folder_path + @"Local DB\");
                                break;
                            case BackgroundThreadState.Download_stm_files:
                                string stm_folder_path = Ftp_server_folder_path + "STM Software Programmer/";
                                // Every file listed in the remote programmer folder is copied to
                                // the local programmer folder, and the flag is then set so the
                                // state is not entered again.
                                foreach (FtpFileInfoType stm_file in new FtpAPI("<user-name>", "<password>").Get_all_files(stm_folder_path))
                                    Download_file_from_ftp(stm_folder_path + stm_file.Path.Trim('/'), @"C:\RenbeLio\STM Software Programmer\");
                                Stm_files_exist = true;
                                break;
                            case BackgroundThreadState.Install_ble_drivers:
                                Extract_ble_zip();
                                Install_com0com_driver();
                                break;
                            case BackgroundThreadState.Install_dongle_drivers:
                                Install_ble_dongle_driver();
                                break;
                            case BackgroundThreadState.Save_debug_param:
                                // The row is removed only after it is written, so a row that
                                // throws stays first and is retried on the next pass.
                                var debug_row = Debug_selection_data_to_save[0];
                                Add_debug_row_to_excel(debug_row);
                                Debug_selection_data_to_save.RemoveAt(0);
                                break;
                            case BackgroundThreadState.Build_api_message:
                                Get_api_messges();
                                break;
                            default:
                                // States that have no work case but are still allowed to run, such
                                // as Update_loacl_db, wait 100 ms per check until their budget
                                // runs out.
                                Thread.Sleep(100);
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Catch_exception(ex, "Run_background_thread_states", 0, state.ToString());
                }
            }
            // Resetting to Start makes the first state of the next pass count as a new entry and
            // get a fresh budget.
            Background_thread_state = BackgroundThreadState.Start;
        }

        /// <summary>
        /// The stored user type gates the Dev-only driver installation states.
        /// </summary>
        public static void Set_user_type(UserType user_type)
        {
            User_type = user_type;
        }

        //***********************************************************************
        // Function name:	    Robot_lost_connection
        //
        // Description:	        
        // Parameters:          None
        // Return:		        None
        //***********************************************************************
        public static void Robot_lost_connection()
        {
            // connection stays true while no robot has answered; it flips to false on the first
            // answer.
            bool connection = true;
            robot_lost_connection = 0;

            // HTTP-connected robots get 300 as the probe time instead of 150.
            int robot_check_connection_time = 150;

            if (Robot_api.Get_robot_connection_type() == ConnectionType.Http_client)
                robot_check_connection_time = 300;

            // Probes up to MAX_LOST_CONNECTION_TO_ROBOT rounds. A round stops the loop as soon as
            // Robot_get_type reports any type other than None.
            while ((robot_lost_connection < MAX_LOST_CONNECTION_TO_ROBOT) & connection)
            {
                robot_lost_connection++;
                Add_line_to_log_file("Robot Lost Connection", "index - " + robot_lost_connection.ToString() + ", check connection time -" + Robot_Check_connection_time.ToString());

                if (!Get_robot_debug_enable())
                {
                    if (Robot_get_type(true, robot_check_connection_time) != RobotType.None)
                    {
                        connection = false;
                    }
                }
                else
                {
                    // With robot debug enabled, each round tries up to three probes 30 ms apart
                    // before counting as a failure.
                    for (int i = 0; i < 3; i++)
                    {
                        if (Robot_get_type(true, robot_check_connection_time) != RobotType.None)
                        {
                            connection = false;
                            break;
                        }
                        Thread.Sleep(30);
                    }
                }
            }

            // Only when every round failed is the robot marked as gone.
            if (connection)
                Set_robot_type(RobotType.None);
        }

        #region robot setting
        /// <summary>
        /// Switches the active robot. For a real type it takes that type's API instance, opens its
        /// device, reads the first EEPROM strings and reloads robot data if the robot changed. For
        /// None it marks the robot disconnected and re-enables searching.
        /// </summary>
        private static void Set_robot_type(RobotType robot_type, string port_name = null)
        {
            bool robot_change = false;
            bool robot_connection_state_changed = false;
            // Each robot type gets its API through the type's Instance method, using the
            // connection type already stored for the robot slot. None leaves Robot_api unchanged.
            switch (robot_type)
            {
                case RobotType.RS_robot:
                    Robot_api = RsAPI.Instance(Devices[(int)DeviceType.Robot].Connection_type, port_name);

                    break;

                case RobotType.RC_robot:
                    Robot_api = RcAPI.Instance(Devices[(int)DeviceType.Robot].Connection_type, port_name);

                    break;

                case RobotType.RX_robot:
                    Robot_api = RxAPI.Instance(Devices[(int)DeviceType.Robot].Connection_type, port_name);

                    break;

                case RobotType.RK_robot:
                    Robot_api = RkAPI.Instance(Devices[(int)DeviceType.Robot].Connection_type, port_name);

                    break;

                case RobotType.RT_robot:
                    Robot_api = RtAPI.Instance(Devices[(int)DeviceType.Robot].Connection_type, port_name);

                    break;

                case RobotType.None:
                    break;
            }

            // Compared before Robot_info is updated below, so this records whether the type
            // differs from the stored one.
            if (robot_type != Robot_info.Robot_type )
            {
                robot_connection_state_changed = true;
            }

            if (robot_type == RobotType.None)
            {
                Robot_info.Robot_type = RobotType.None;
                Robot_info.Is_connected = false;
                Search_robot_enable = true;

                // Publishes an empty EEPROM response so listeners clear robot data.
                Publish(new EepromParametersResponseEvent(null, null, false, false, true));
            }
            else
            {
                // The API being replaced is kept so its device can be closed in the remote case
                // below.
                RobotAPI previous_api = Devices[(int)DeviceType.Robot] as RobotAPI;
                Devices[(int)DeviceType.Robot] = Robot_api;
                Robot_info.Robot_type = robot_type;
                Robot_info.Is_connected = true;
                if (!Robot_api.Communication_device.Is_open())
                {
                    // a robot API made for a remote robot opens the session Remote_access saved, once the previous robot API's device is closed
                    if (Devices[(int)DeviceType.Robot].Connection_type == ConnectionType.Http_client)
                    {
                        // The previous device is closed only when it belongs to a different API
                        // object; the null-conditional skips this when the slot held no RobotAPI.
                        if (previous_api != Robot_api) previous_api?.Communication_device.Close("Set_robot_type");
                        Robot_api.Communication_device.Update_port_parameters(Properties.Settings.Default.Remote_access_robot_serial_number,
                            Properties.Settings.Default.Remote_access_staion_name, Properties.Settings.Default.Remote_access_session_id, false);
                    }
                    // The device is opened only when it is not already open.
                    Robot_api.Communication_device.Open(5, false);
                }

                Add_line_to_log_file("GET First EEprom String.", "Start");
                // Reading the first EEPROM strings fills Robot_info, including the mainboard
                // serial used below. It tries up to 20 times with a 50 ms pause and a log line
                // after each failure.
                for (int i = 0; i < 20; i++)
                {
                    if (Get_robot_eeprom_strings(0, 3, LONG_TIME_FOR_ROBOT_RESPONSE))
                    {
                        break;
                    }
                    else
                    {
                        Thread.Sleep(50);
                        Add_line_to_log_file("GET First EEprom String Failed.", i.ToString());
                    }
                }

                // A change is recorded on the first connection, when no serial is remembered, or
                // when the serial just read differs from the remembered one.
                if ((last_mainboard_serial == null) || ((last_mainboard_serial != Robot_info.Mainboard_serial_number) && (robot_type != RobotType.None))
                    || ((robot_type != Robot_info.Robot_type) && (robot_type != RobotType.None) && (Robot_info.Robot_type != RobotType.None)))
                {
                    robot_change = true;
                }

                // The connection check is restarted unless it is already enabled at the default
                // connected-robot interval.
                if (!Robot_connection_enable || !(Robot_Check_connection_time == ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME))
                    Robot_check_connection(true, -1);
                robot_lost_connection = 0;
                Search_robot_enable = false;
                // A changed robot has its configuration, notifications, settings and debug Excel
                // parameters reloaded.
                if (robot_change)
                {
                    Robot_info.Robot_configuration_recived = Find_robot_configuration();
                    Clear_notification();
                    Check_for_notifications();
                    Robot_enable_get_settings();
                    Init_debug_excel_param();

                    // A failure while updating the last-used communication setting is ignored, so
                    // it cannot undo the connection set up above.
                    try
                    {
                        Update_setting_last_com();
                    }
                    catch (System.Exception)
                    { }
                }
                // Remembering the serial makes a reconnect of the same board skip the reload next
                // time.
                last_mainboard_serial = Robot_info.Mainboard_serial_number;
            }

            // Listeners hear about a connection change when the type changed or a different board
            // was detected.
            if (robot_connection_state_changed || robot_change)
            {
                Publish(new ConnectedRobotChangeEvent(Robot_info.Robot_type, Devices[(int)DeviceType.Robot].Connection_type));
            }

            Add_line_to_log_file("Set Robot Type", "Robot type - " + Robot_info.Robot_type.ToString() + ", robot connection state changed - " + robot_connection_state_changed.ToString() + ", robot_change - " + robot_change.ToString());
        }
        #endregion

        #region system setting
        /// <summary>
        /// Registers the client application. It stores its identity, enables periodic robot
        /// communication and signals Client_up_pause_event so code waiting on it can continue.
        /// </summary>
        public static void Client_up(ClientType client_type, string app_name, string version, int project_id)
        {
            App_name = app_name;
            App_version = version;
            Set_client_type(client_type);
            Project_id = project_id;

            Robot_enable_periodic_communication(true, 0);
            Client_up_pause_event.Set();

            Add_line_to_log_file(App_name + ": " + client_type.ToString() + " Version -", version);
        }
        #endregion

        /// <summary>
        /// Tests every configured server and records the results in the shared connection flags. It
        /// picks Database_api from the first reachable remote SQL server, falling back to a local
        /// Access or LocalDB database, and returns whether the full network is available.
        /// </summary>
        public static bool Check_network_connection()
        {
            // Every flag starts false, so each call reflects only what this test finds.
            Network_connection = false;
            Remote_files_server_connection = false;
            Remote_sql_server_connection = false;
            Local_sql_server_connection = false;
            Priotity_connection = false;
            Work_offline = false;
            string sql_server_address = string.Empty;
            string message = string.Empty;
            Database_api = new SqlAPI(false);

            // The FTP timeout counter grows by one per call and stops once it passes
            // MAX_FTP_CONNECTION_TIMEOUT.
            if (Check_ftp_connection_timeout <= MAX_FTP_CONNECTION_TIMEOUT)              
                Check_ftp_connection_timeout++;

            try
            {
                // The first HTTP server that answers becomes Http_server_folder_path. When no HTTP
                // servers are configured, the file server counts as reachable without a test.
                if (Http_server_dns_list != null && Http_server_dns_list.Count > 0)
                {
                    Http_server_folder_path = string.Empty;
                    foreach (HttpParamType Http_dns_path in Http_server_dns_list)
                    {
                        if (Check_http_connection(Http_dns_path.Dns_path, Http_dns_path.User_name, Http_dns_path.Password))
                        {
                            Http_server_folder_path = Http_dns_path.Dns_path;
                            message += Http_dns_path.Message;
                            Remote_files_server_connection = true;
                            break;
                        }
                    }

                    if (!Remote_files_server_connection)
                        message += "Remote server HTTP connection test fail.\r\n";
                }
                else
                    Remote_files_server_connection = true;

                Ftp_server_folder_path = string.Empty;

                // FTP servers are tested even after HTTP succeeded. The first one that answers
                // sets Ftp_server_folder_path, and the failure message is added only when neither
                // HTTP nor FTP gave a connection.
                foreach (FtpParamType Ftp_dns_path in Ftp_server_dns_list)
                {
                    if (Check_ftp_connection(Ftp_dns_path.Dns_path, Ftp_dns_path.User_name, Ftp_dns_path.Password))     // Stop the loop if connection work
                    {
                        Ftp_server_folder_path = Ftp_dns_path.Dns_path;
                        message += Ftp_dns_path.Message;
                        Remote_files_server_connection = true;
                        break;
                    }
                }

                if (!Remote_files_server_connection)
                    message += "Remote server FTP connection test fail.\r\n";
            }
            catch (Exception)
            {
                Remote_files_server_connection = false;
                Network_connection = false;
            }

            try
            {
                foreach (SqlParamType Sql_dns_path in Sql_server_dns_list)
                {
                    if (Check_sql_connection(Sql_dns_path.Dns_path, Sql_dns_path.User_name, Sql_dns_path.Password, Sql_dns_path.Port))
                    {
                        // The database path joins the server address and port directly, and the
                        // catalog is the local default database name.
                        Database_api = new SqlAPI(false)
                        {
                            Database_path = Sql_dns_path.Dns_path + Sql_dns_path.Port,
                            Database_username = Sql_dns_path.User_name,
                            Database_password = Sql_dns_path.Password,
                            Database_initial_catalog = Local_sql_server_path.Default_db
                        };
                        message += Sql_dns_path.Message;
                        Remote_sql_server_connection = true;
                        break;
                    }
                }

                // Without a remote SQL server, the local database is tried;
                // IsWorkingWithSQLExpress chooses between an Access OLE DB file and a LocalDB .mdf
                // in the templates folder.
                if (!Remote_sql_server_connection)
                {
                    message += "SQL server connection test fail.\r\n";

                    if (Check_local_sql_connection(Local_sql_server_path.Dns_path, Local_sql_server_path.User_name, Local_sql_server_path.Password))
                    {
                        Local_sql_server_connection = true;

                        if (!IsWorkingWithSQLExpress)
                        {
                            Database_api = new AccessOleDbAPI
                            {
                                Database_path = Local_sql_server_path.Dns_path,
                                Database_username = Local_sql_server_path.User_name,
                                Database_password = Local_sql_server_path.Password,
                                Database_initial_catalog = Local_sql_server_path.Default_db
                            };
                        }
                        else        // Work with SQL Express
                        {
                            string sql_local_path = Path.Combine(Application_local_db_tamplates_folder, Local_sql_server_path.Default_db + ".mdf");

                            Database_api = new SqlAPI(true)
                            {
                                Database_path = sql_local_path,
                                Database_initial_catalog = @"(LocalDB)\MSSQLLocalDB"
                            };
                        }
                    }
                    else
                        message += "Local SQL connection test fail.\r\n";
                }
            }
            catch (Exception)
            {
                Remote_sql_server_connection = false;
                Network_connection = false;
            }

            try
            {
                // Full network needs both a file server and a remote SQL server. With only a local
                // database the manager works offline and starts the stopwatch used for renewing
                // communication.
                if (Remote_files_server_connection && Remote_sql_server_connection)
                    Network_connection = true;
                else if (Local_sql_server_connection)
                {
                    Work_offline = true;
                    Renew_network_communication_stopwatch.Start();
                }
                // The lists of tables, user-defined types and stored procedures are read from
                // whichever database was chosen, and these lists are what the backup methods work
                // from.
                if (Remote_sql_server_connection || Work_offline)
                {
                    Sql_server_get_tables(Database_api);
                    Sql_server_get_user_defined_tables(Database_api);
                    Sql_server_get_stored_procedures(Database_api);
                }
            }
            catch (Exception e)
            {
                // A failure while reading the database lists cancels both network and offline mode
                // and is published right away.
                Network_connection = false;
                Work_offline = false;
                message += "Get sql table error\r\n";
                Catch_exception(e, "Check_network_connection");
                Publish(new ServerPropertiesEvent(Test_list, Software_version_table, sql_server_address, Network_connection, Work_offline));
            }
            // A failed priority test overrides everything above and forces Network_connection to
            // false.
            if (!Check_priority_connection())
            {
                message += "Priority connection test fail.";
                Network_connection = false;
            }
            else
            {
                message += "Priority connection test success.";
                Priotity_connection = true;
            }

            Add_line_to_log_file("Test Connection", message);
            // The final event carries the combined message from every test.
            Publish(new ServerPropertiesEvent(Test_list, Software_version_table, sql_server_address, Network_connection, Work_offline, null, null, message));

            return Network_connection;
        }
        /// <summary>
        /// Builds the list of ports to search for a robot: distinct and sorted, with the remembered
        /// ports moved to the front in their saved order.
        /// </summary>
        private static void Get_Comport_list()
        {
            Search_robot_com_ports = (new List<string>(Robot_api.Communication_device.Get_ports_name())).Distinct().ToList();
            Search_robot_com_ports.Sort();

            // Move the last used com port to the first place in the list

            if (Properties.Settings.Default.Last_used_com_ports != null)
            {
                // The saved list is walked from its end, and each port found is inserted at index
                // 0, so the first saved port ends up first. Example: ports COM1, COM3, COM5 with
                // saved COM5, COM3 become COM5, COM3, COM1; saved ports that are no longer present
                // are skipped.
                for (int i = Properties.Settings.Default.Last_used_com_ports.Count; i > 0; i--)
                {
                    if (Search_robot_com_ports.Contains(Properties.Settings.Default.Last_used_com_ports[i - 1]))
                    {
                        string temp = Search_robot_com_ports[Search_robot_com_ports.IndexOf(Properties.Settings.Default.Last_used_com_ports[i - 1])];
                        Search_robot_com_ports.Remove(Search_robot_com_ports[Search_robot_com_ports.IndexOf(Properties.Settings.Default.Last_used_com_ports[i - 1])]);
                        Search_robot_com_ports.Insert(0, temp);
                    }
                }
            }
        }

        /// <summary>
        /// Creates a new API object for the given device and stores it in the Devices slot indexed
        /// by the DeviceType value. Unlike Set_robot_type, robots here get a fresh instance rather
        /// than one from the Instance methods.
        /// </summary>
        public static void Add_new_device(DeviceType deviceType, ConnectionType connection_type, RobotType robot_type, string com_port = null)
        {
            switch (deviceType)
            {
                case DeviceType.Robot:
                    // The robot type is stored even for None, and in that case Robot_api keeps its
                    // current object and is written to the slot unchanged.
                    Robot_info.Robot_type = robot_type;
                    switch (robot_type)
                    {
                        case RobotType.None:
                            break;
                        case RobotType.RS_robot:
                            Robot_api = new RsAPI(connection_type, com_port);
                            break;
                        case RobotType.RC_robot:
                            Robot_api = new RcAPI(connection_type, com_port);
                            break;
                        case RobotType.RX_robot:
                            Robot_api = new RxAPI(connection_type, com_port);
                            break;
                        case RobotType.RT_robot:
                            Robot_api = new RtAPI(connection_type, com_port);
                            break;
                        case RobotType.RK_robot:
                            Robot_api = new RkAPI(connection_type, com_port);
                            break;
                        default:
                            break;
                    }
                    Devices[(int)DeviceType.Robot] = Robot_api;
                    break;

                case DeviceType.Docking_station:
                    Docking_station_api = new DockingStationAPI(connection_type, com_port);
                    Docking_station_api.Device_type = deviceType;
                    Devices[(int)DeviceType.Docking_station] = Docking_station_api;

                    break;

                case DeviceType.Ate:
                    Ate_api = new AteAPI(connection_type, com_port);
                    Devices[(int)DeviceType.Ate] = Ate_api;

                    break;

                case DeviceType.Mulitimeter:
                    Multimeter_api = new MultimeterAPI(connection_type, com_port);
                    Devices[(int)DeviceType.Mulitimeter] = Multimeter_api;

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Closes the communication device of whatever is stored in the slot for deviceType,
        /// tagging the close with "Release_device"; an empty slot is left alone.
        /// </summary>
        public static void Release_device(DeviceType deviceType, ConnectionType connection_type)
        {
            if (Devices[(int)deviceType] != null)
                (Devices[(int)deviceType] as RobotAPI).Communication_device.Close("Release_device");
        }
    }
}
