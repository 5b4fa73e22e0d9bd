/*
 * Declares the shared static state of the Manager partial class: timing constants, device API
 * handles, thread pause events, enable flags with their periods and stopwatches, and network,
 * database and debug settings. The static constructor prepares all of it. It starts the connection
 * and background-task threads, then creates the events, stopwatches and collections and loads the
 * default robot timing periods. It also sizes the device table from the DeviceType enum and
 * finally runs the user-settings, folder, dealer and server-settings setup. The public
 * robot-control methods of the class change these flags, periods and events afterwards.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Security.Cryptography;
using System.Net.Mail;
using Server.Events;
using Newtonsoft.Json;

#endregion

namespace Server
{
    /// <summary>
    /// This class is the holds all session data, BL and Initializes the RI
    /// </summary>
    public static partial class Manager
    {
        #region Constants

        /// <summary>
        /// Response timeouts in milliseconds, used with WaitOne in Manager.cs: 200 for analog data,
        /// 500 for telemetry and the eeprom parameter count query, 1000 for each eeprom parameter
        /// block.
        /// </summary>
        public const int TIME_FOR_ROBOT_RESPONSE = 200;
        public const int SHORT_TIME_FOR_ROBOT_RESPONSE = 500;
        public const int LONG_TIME_FOR_ROBOT_RESPONSE = 1000;
        public const int MAX_LOST_CONNECTION_TO_ROBOT = 7;
        /// <summary>
        /// Check-connection periods in milliseconds chosen by Robot_check_connection(-1): 2000
        /// while the robot is connected, whether the link is HTTP remote access or not, and 100
        /// while it is not.
        /// </summary>
        private const int ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME = 2000;
        private const int ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME_REMOTE_ACCESS = 2000;
        private const int ROBOT_CHECK_CONNECTION_ROBOT_DISCONNECTED_DEFAULT_TIME = 100;
        /// <summary>
        /// Default keep-alive period, also divided to form wait times in Manager.cs: 10000 / 50
        /// gives the 200 ms wait per eeprom parameter and 10000 / 10 the 1000 ms wait per eeprom
        /// string.
        /// </summary>
        private const int ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME = 10000;
        /// <summary>
        /// Default periods in milliseconds restored when the matching Robot_* setter receives -1:
        /// 60000 for the sleep-counter reset, 250 for telemetry, 200 for analog data and 5000 for
        /// user messages.
        /// </summary>
        private const int ROBOT_RESET_SLEEP_COUNTER_DEFAULT_TIME = 60000;
        private const int ROBOT_TELEMETRY_DEFAULT_TIME = 250;
        private const int ROBOT_ANALOG_DATA_DEFAULT_TIME = 200;
        private const int ROBOT_GET_MESSAGES_DEFAULT_TIME = 5000;
        private const int MAX_FTP_CONNECTION_TIMEOUT = 5;
        private const int RENEW_COMMUNICATION_RETRY_MAX = 3;
        private const int RENEW_COMMUNICATION_TIME_INTERVAL = 30000;

        #endregion

        #region Fields

        public static GlobalVariables.ClientType Client_type;
        public static int Project_id;
        public static GlobalVariables.UserType User_type;
        private static GlobalVariables.BackgroundThreadState Background_thread_state;
        private static List<GlobalVariables.BackgroundThreadState> Un_handeled_background_thread_state;
        private static int Backgrownd_thread_state_max_retry;
        private static string Start_application_date_time;
        private static List<string> Notification_messages;
        private static List<string> Log_file_messages;
        private static string App_name;
        public static string App_version;
        public static GlobalVariables.DealerInfoType Dealer_info;

        /// <summary>
        /// Indexed by (int)DeviceType. Entries start null after construction, and
        /// Get_connection_type falls back to the saved user setting while the robot entry is null.
        /// </summary>
        public static DeviceTypeAPI[] Devices;
        public static GlobalVariables.TwoKeyDictionary<GlobalVariables.DeviceType, GlobalVariables.RobotType, List<GlobalVariables.ApiMessageCommandType>> Api_messages;
        public static RobotAPI Robot_api;
        public static GlobalVariables.RobotConfigurationInfo Robot_info;
        public static AteAPI Ate_api;
        public static DockingStationAPI Docking_station_api;
        public static MultimeterAPI Multimeter_api;
        public static Stopwatch Debuger_stopwatch;

        private static Thread Connection_handler_thread;
        private static Thread Background_tasks_handler_thread;
        private static ManualResetEvent Robot_connection_thread_pause_event;
        private static ManualResetEvent Robot_background_thread_pause_event;
        private static ManualResetEvent Client_up_pause_event;
        public static AutoResetEvent Close_app_auto_reset_event;
        /// <summary>
        /// Stored together with the pause event state by Robot_enable_periodic_communication, 0
        /// when no time is passed.
        /// </summary>
        public static int Robot_connection_thread_delay_time;

        public static string Ble_selected_device;
        public static bool Ble_dongle_driver_install;
        public static bool Wait_for_user_response;
        public static bool Wait_for_bit_result;
        public static bool Wait_for_production_procedure_result;
        public static bool Bit_time_out_reached;
        public static bool Is_bit_test;
        /// <summary>
        /// Reset to all_ports both here and by every Set_connection_type call.
        /// </summary>
        private static GlobalVariables.SearchRobotComPortMode Saerch_mode;
        public static int Check_ftp_connection_timeout;

        public static List<GlobalVariables.MailConfigurationType> Mails_configuration;
        public static GlobalVariables.MailConfigurationType Selected_mail_configuration;
        public static MailAPI Send_feedback_mail_api;
        public static List<GlobalVariables.RobotoolsTranslateUserType> Robotools_translate_users;

        public static DatabaseAPI Database_api;
        public static string Application_local_folder_path;
        public static string Http_server_folder_path;
        public static string Ftp_server_folder_path;
        private static List<GlobalVariables.DbTablesType> Db_tables_to_backup;
        private static List<GlobalVariables.DbTablesType> Db_store_procedures_to_backup;
        private static List<GlobalVariables.DbTablesType> Db_user_defined_tables_to_backup;
        private static List<GlobalVariables.HttpParamType> Http_server_dns_list;
        private static List<GlobalVariables.FtpParamType> Ftp_server_dns_list;
        private static List<GlobalVariables.SqlParamType> Sql_server_dns_list;
        private static GlobalVariables.SqlParamType Local_sql_server_path;
        private static List<string> Folders_to_download_from_remote_server;
        public static Dictionary<string, string> Remote_server_files_to_download;
        public static bool Stm_files_exist;
        public static bool Local_db_tamplates_exist;

        public static bool Network_connection;
        public static bool Work_offline;
        public static int Renew_communication_retry;
        public static bool Remote_files_server_connection;
        public static bool Remote_sql_server_connection;
        public static bool Local_sql_server_connection;
        public static bool Priotity_connection;
        private static Stopwatch Renew_network_communication_stopwatch;
        public static List<GlobalVariables.LocalDatabaseBackupType> Remote_sql_server_tables_to_backup;
        public static List<GlobalVariables.LocalDatabaseBackupType> Remote_sql_server_stored_procedures_to_backup;
        public static List<GlobalVariables.LocalDatabaseBackupType> Remote_sql_server_user_defined_tables_to_backup;

        private static ExcelAPI Debug_excel;
        private static DataTable Debug_user_selection_table;
        private static Dictionary<string, int> Sheets_name;
        public static List<GlobalVariables.DebugInfoType> Debug_selection_data_to_save;
        public static bool Excel_file_empty;
        public static bool Enable_excel_file;
        public static bool Debug_auto_start_enable;
        public static bool Debug_show_params_window;
        public static bool Debug_show_raw_data_window;
        public static bool Debug_show_selection_window;
        public static bool Debug_show_graph_window;

        private static string software_version_local_full_path;
        public static string last_mainboard_serial;
        private static List<string> Robot_messages;
        private static List<string> Robot_system_failures;
        private static List<string> Robot_stop_resons;

        /// <summary>
        /// Enable flags and their periods in milliseconds. They are changed through the Robot_*
        /// setters, and enabling one of the periodic tasks also starts its stopwatch.
        /// </summary>
        public static bool Search_robot_enable;
        public static bool Robot_connector_keep_alive_enable;
        public static bool Robot_reset_sleep_counter_enable;
        public static bool Robot_connection_enable;
        public static bool Robot_telemetry_enable;
        public static bool Robot_analog_data_enable;
        public static bool Robot_get_eeprom_params_enable;
        public static bool Robot_get_eeprom_strings_enable;
        public static bool Robot_get_setting_enable;
        public static bool Robot_get_debug_enable;
        public static bool Robot_get_messages_enable;
        public static int Robot_Check_connection_time;
        public static int Robot_connector_keep_alive_time;
        public static int Robot_reset_sleep_counter_time;
        public static int Robot_get_messages_time;
        public static int Robot_telemetry_time;
        public static int Robot_analog_data_time;
        public static bool Robot_sleep_mode_enable;
        public static bool Download_ble_files_success;
        private static List<string> Search_robot_com_ports;
        private static int robot_lost_connection;

        /// <summary>
        /// Each is started by its enable setter when the flag is turned on; turning the flag off
        /// does not stop or reset it.
        /// </summary>
        private static Stopwatch check_connection_stopwatch;
        private static Stopwatch keep_alive_connector_connection_stopwatch;
        private static Stopwatch reset_sleep_counter_stopwatch;
        private static Stopwatch telemetry_connection_stopwatch;
        private static Stopwatch analog_reading_connection_stopwatch;
        private static Stopwatch get_robot_messages_stopwatch;

        /// <summary>
        /// Holds the managed ID of the thread that ran the static constructor, which is the thread
        /// that first touched Manager.
        /// </summary>
        public static int main_thread_id;

        #endregion

        #region Constructors

        /// <summary>
        /// Runs once, before the first access to any Manager member, so every field below is set
        /// before a public method can run.
        /// </summary>
        static Manager()
        {
            // Both handler threads are background threads, so they do not keep the process alive
            // once the foreground threads have ended.
            Connection_handler_thread = new Thread(() => Connection_handler()) { IsBackground = true, Name = "Manager connection thread" };
            Connection_handler_thread.Start();

            Background_tasks_handler_thread = new Thread(() => Background_tasks_handler()) { IsBackground = true, Name = "Manager Background thread" };
            Background_tasks_handler_thread.Start();
            
            Client_type = GlobalVariables.ClientType.Robotools;

            App_name = String.Empty;
            // The timestamp uses dots and an underscore instead of spaces and colons, down to
            // ten-thousandths of a second, so it can be placed in a file name.
            Start_application_date_time = DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss.ffff");

            Log_file_messages = new List<string>();


            // Both pause events are built signaled, but the connection event is reset at once. A
            // WaitOne on the connection event blocks until
            // Robot_enable_periodic_communication(true) sets it, while the background event stays
            // open until something resets it. Robot_enable_get_settings sets the background event.
            Robot_connection_thread_pause_event = new ManualResetEvent(true);        
            Robot_background_thread_pause_event = new ManualResetEvent(true);
            Robot_connection_thread_pause_event.Reset(); 

            Client_up_pause_event = new ManualResetEvent(true);
            // Built signaled and reset at once, so the close event starts unsignaled. Being
            // auto-reset, each Set releases one waiter and then closes again.
            Close_app_auto_reset_event = new AutoResetEvent(true);
            Close_app_auto_reset_event.Reset();

            // The client-up event likewise ends up unsignaled, so a WaitOne on it blocks until it
            // is set.
            Client_up_pause_event.Reset();

            check_connection_stopwatch = new Stopwatch();
            keep_alive_connector_connection_stopwatch = new Stopwatch();
            reset_sleep_counter_stopwatch = new Stopwatch();
            telemetry_connection_stopwatch = new Stopwatch();
            analog_reading_connection_stopwatch = new Stopwatch();
            Debuger_stopwatch = new Stopwatch();
            Renew_network_communication_stopwatch = new Stopwatch();
            get_robot_messages_stopwatch = new Stopwatch();

            Stm_files_exist = true;

            Search_robot_enable = false;
            Robot_connector_keep_alive_enable = false;
            Robot_reset_sleep_counter_enable = false;
            Robot_connection_enable = false;
            Robot_get_eeprom_params_enable = false;
            Robot_get_eeprom_strings_enable = false;
            Robot_get_setting_enable = false;
            Robot_get_debug_enable = false;
            Robot_get_messages_enable = false;

            Download_ble_files_success = true;

            Saerch_mode = GlobalVariables.SearchRobotComPortMode.all_ports;


            main_thread_id = Thread.CurrentThread.ManagedThreadId;

            Remote_server_files_to_download = new Dictionary<string, string>();

            Remote_sql_server_tables_to_backup = new List<GlobalVariables.LocalDatabaseBackupType>();
            Remote_sql_server_stored_procedures_to_backup = new List<GlobalVariables.LocalDatabaseBackupType>();
            Remote_sql_server_user_defined_tables_to_backup = new List<GlobalVariables.LocalDatabaseBackupType>();
            Renew_communication_retry = 0;

            // The check period starts at the connected value of 2000 ms even though no robot is
            // connected yet; Robot_check_connection(-1) later switches it to 100 ms while
            // disconnected.
            Robot_Check_connection_time = ROBOT_CHECK_CONNECTION_ROBOT_CONNECTED_DEFAULT_TIME;
            Robot_connector_keep_alive_time = ROBOT_CONNRCTOR_KEEP_ALIVE_DEFAULT_TIME;
            Robot_reset_sleep_counter_time = ROBOT_RESET_SLEEP_COUNTER_DEFAULT_TIME;

            robot_lost_connection = 0;
            last_mainboard_serial = null;
            Clear_notification();

            Excel_file_empty = true; 

            Check_ftp_connection_timeout = 0;
            Api_messages = new GlobalVariables.TwoKeyDictionary<GlobalVariables.DeviceType, GlobalVariables.RobotType, List<GlobalVariables.ApiMessageCommandType>>();

            // Sized as the highest underlying DeviceType value plus one, so every member, even
            // with gaps between values, can be an index. Example: members valued 0, 1 and 3 give a
            // length of 4.
            Devices = new DeviceTypeAPI[Enum.GetValues(typeof(GlobalVariables.DeviceType)).Cast<int>().Max() + 1];

            // Created here so the Robot_info.Is_connected checks in Manager.cs can run before any
            // robot has been found.
            Robot_info = new GlobalVariables.RobotConfigurationInfo();

            Ble_selected_device = String.Empty;

            // User responses are awaited by default, while the BIT and production-procedure waits
            // start off.
            Wait_for_user_response = true;
            Wait_for_bit_result = false;
            Wait_for_production_procedure_result = false;
            Is_bit_test = false;

            Search_robot_com_ports = new List<string>();


            // These setup calls run last, once every field above holds its starting value. The
            // server settings they return are stored in GlobalVariables.
            Check_for_user_setting_exist();

            Validate_local_Folders();

            Load_dealer_info();

            GlobalVariables.Server_settings = Get_server_settings_info();

            GlobalVariables.New_translation_keys = new List<GlobalVariables.TranslationRowType>();
            GlobalVariables.RobotState.Robot_sensors_state = new Dictionary<int, double>();

        }


        #endregion
    }
}
