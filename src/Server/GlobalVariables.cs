/*
 * Holds the server's shared state as static fields and defines the enums, constants and data
 * classes that the rest of the program passes around: robot configuration, API messages and their
 * parameters, test definitions, built-in test records, debug and translation rows, and connection
 * settings. Nothing here assigns the static tables, so most of them are null until code fills
 * them. Most nested classes carry only fields. A few have behavior: OutgoingPacketsQueue pairs a
 * locked list with an auto-reset event for passing packets between threads, SQLTestingTableType
 * builds its DataTables from name and type pairs, and DictionaryAsArrayResolver changes how
 * Json.NET writes dictionaries. TranslationRowType and TwoKeyDictionary define which keys count as
 * equal.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Threading;

namespace Server
{
    public static partial class GlobalVariables
    {
        /// <summary>
        /// Static reference fields get no value unless one is given, so every table declared here
        /// except Operation_stop_reason_type_name and Zone_name is null until assigned and must be
        /// filled before it is read.
        /// </summary>
        public static Dictionary<string, int> Analog_data_dictionary;
        public static Dictionary<string, int> Telemetry_data_dictionary;
        public static Dictionary<string, int> Eeprom_string_dictionary;
        public static List<APIEepromParameterType> Eeprom_param_values;
        public static List<UserSettingType> User_settings_dictionary;
        /// <summary>
        /// Starts at 0, and Received_all_robot_settings starts at false; these are the language
        /// defaults for static int and bool fields.
        /// </summary>
        public static int Number_of_eeproms_in_robot;
        public static bool Received_all_robot_settings;
        public static List<DebugInfoType> Debug_info_Table;
        public static List<SoftwareVerions> Software_version_table;
        public static ServerSettingsInfo Server_settings;
        public static List<TranslationRowType> New_translation_keys;
        /// <summary>
        /// Keys match through TranslationRowType.Equals, so a lookup only needs a row with the same
        /// Source_string and Controller_name. The probe row's font fields, width and Index are
        /// ignored.
        /// </summary>
        public static Dictionary<TranslationRowType, string> Languages_dictionary;
        /// <summary>
        /// Defaults to English, the enum's zero value, until assigned.
        /// </summary>
        public static LanguagesType Selected_language;
        public static List<StopReasonType> Stop_reasons;
        public static List<Test> Test_list;
        public static bool IsWorkingWithSQLExpress;
        public static List<BIT> BIT_table;
        public static List<string> Bit_errors_messages;
        public static List<string> Bit_warnings_messages;
        public static List<int> Bit_test_errors_bit;
        public static List<RobotEdgeEndReasonType> Robot_edge_end_reasons;
        public static List<ClientTestType> Client_test_type_table;
        public static List<RobotModel> Robot_models_table;
        public static List<RobotUserMessageType> Robot_user_messages;
        /// <summary>
        /// Starts as an empty array, not null, so Length is 0 and a loop over it runs no times
        /// before it is filled.
        /// </summary>
        public static string[] Operation_stop_reason_type_name = new string[0];
        /// <summary>
        /// Entries follow the order of the Zones enum, so (int)Zones.Subzone_2, which is 4, picks
        /// "Subzone 2". A zone added to one list must be added at the same position in the other to
        /// keep them matched.
        /// </summary>
        public static string[] Zone_name = { "Main Zone", "Zone A", "Zone B", "Subzone 1", "Subzone 2", "Subzone 3", "Subzone 4" };

        /// <summary>
        /// Values are fixed explicitly, so reordering members does not change the number a member
        /// casts to. No_connection is 0 and is therefore the value of any ConnectionType field that
        /// was never set.
        /// </summary>
        public enum ConnectionType
        {
            No_connection = 0,
            Serial_port = 1,
            Ble = 2,
            Usb = 3,
            Http_client = 4
        }

        /// <summary>
        /// Robot is 0, so the Device_type of a TestDeviceType that was never set reads as Robot.
        /// </summary>
        public enum DeviceType
        {
            Robot = 0,
            Ate = 1,
            Docking_station = 2,
            Mulitimeter = 3,
            Version_2_0 = 4,
            Version_1_0 = 5,
            Reduced_interface = 6
        }

        /// <summary>
        /// The model members run from 1 to 5 and the version members from 0x81 to 0x84, so the two
        /// groups never share a number. None, 0, is what an unset Robot_type field holds.
        /// </summary>
        public enum RobotType
        {
            None = 0,
            RS_robot = 1,
            RC_robot = 2,
            RX_robot = 3,
            RT_robot = 4,
            RK_robot = 5,
            Version_1_0 = 0x81,
            Version_2_0 = 0x82,
            Version_2_1 = 0x83,
            New_Version_1_0 = 0x84
        }

        /// <summary>
        /// Only None has an explicit value, and the rest follow as 1, 2 and 3 in declaration order.
        /// Inserting a member in the middle shifts the number of every member after it.
        /// </summary>
        public enum ClientType
        {
            None = 0,
            Robotools,
            Robotest,
            Devtools
        }

        /// <summary>
        /// Starts at 1, so the default 0 of a UserType field matches no member.
        /// </summary>
        public enum UserType
        {
            Dev = 1,
            Beta = 2
        }

        /// <summary>
        /// Members are numbered from 0 at Start up to Finish in declaration order. Inserting one
        /// renumbers everything after it, which matters wherever the value is compared as a number
        /// or stored.
        /// </summary>
        public enum BackgroundThreadState
        {
            Start = 0,
            Search_robot_configuration,
            Get_settings,
            Renew_network_connection,
            Insert_new_traslations,
            Download_files_from_ftp_server,
            Extract_zip_tamlates,
            Update_remote_sql_data,
            Update_loacl_db,
            Download_stm_files,
            Install_ble_drivers,
            Install_dongle_drivers,
            Save_debug_param,
            Build_api_message,
            Finish
        }

        public enum SearchRobotComPortMode
        {
            all_ports,
            singel_port
        }

        /// <summary>
        /// Values are explicit and not contiguous. A number between them, such as 17, still casts
        /// to a MiscellaneousType without error; it just has no name.
        /// </summary>
        public enum MiscellaneousType
        {
            bluetooth_mainboard_serial_number = 15,
            bluetooth_device_name = 16,
            audio_test = 59,
            DebugKeyOff_On = 73,
            final_test_beep = 80
        }

        public enum EepromParameterId
        {
            API_EEPROM_PARAM_ID_ENABLE_GSM,
            API_EEPROM_PARAM_ID_SOFTWARE_VERSION
        }

        public enum EepromStringId
        {
            API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER,
            API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER
        }

        public enum ApiMessageIdType
        {
            rom_memory_test
        }

        /// <summary>
        /// A const value is copied into each place that uses it when that code is compiled. A
        /// changed value therefore takes effect only in code rebuilt against it, and the same holds
        /// for the other consts here.
        /// </summary>
        public static class ApiMessageID
        {
            public const int Stop_robot = 36;
        }

        public static class Robot_share_parameters
        {
            public const int COM_INCOMING_BUFFER_BYTES_NUMBER_MAX = 1024;
        }

        public enum ProcesState
        {
            in_process,
            finish,
            burn,
            file_download
        }

        public enum BackupToServerStatus
        {
            not_checking_for_sql_server_saved_tests_results,
            check_for_sql_server_saved_tests_results,
            is_checking_for_backup_test_results
        }

        public enum BackupDBEngine
        {
            stopped,
            resumed
        }

        /// <summary>
        /// Unknown is 0, so Test_state on a new Test and Command_state on a new TestCommand stay
        /// Unknown until they are set.
        /// </summary>
        public enum TestState
        {
            Unknown,
            InProgress,
            Pass,
            Fail,
            Finish_Success,
            Finish_Fail,
            Canceled
        }

        /// <summary>
        /// None is 0 and is the value of an unset Ok_button_text or Cancel_button_text.
        /// </summary>
        public enum DialogsUserButton
        {
            None = 0,
            Ok,
            Cancel
        }

        /// <summary>
        /// Starts at 1, so an unset Bit_type holds 0, which is neither Normal nor Failure.
        /// </summary>
        public enum BITType
        {
            Normal = 1,
            Failure = 2
        }

        public enum LanguagesType
        {
            English,
            German,
            Danish,
            French,
            Italian,
            Norwegian,
            Swedish,
            Dutch
        }

        public enum MainboardType
        {
            Normal = 0
        }

        public enum DealerDetails
        {
            Logo
        }

        public enum RobotMessageType
        {
            Robot,
            User_message,
            System_failure,
            Stop_reason
        }

        /// <summary>
        /// Declares no members, so a field of this type holds 0 unless a cast stores some other
        /// number; RobotCpuMemorySize below behaves the same way.
        /// </summary>
        public enum MailFeedbackType
        {

        }

        public enum RobotCpuMemorySize
        {

        }

        public enum CommandFunctions
        {
            Sub_test,
            User_message,
            User_question,
            Api,
            Save_configuration_parameter,
            Production_procedures
        }

        /// <summary>
        /// Between_Thresholds is 0, so it is the Result_function of any TestCommandParam that never
        /// set one.
        /// </summary>
        public enum TestResultFunctions
        {
            Between_Thresholds = 0,
            Equal_to_value
        }

        /// <summary>
        /// Added_value is 1, so an unset Analize_function holds 0 and matches no member.
        /// </summary>
        public enum ResultAnalizeFunction
        {
            Added_value = 1
        }

        public enum ProductionProceduresType
        {
            Set_robot_params
        }

        /// <summary>
        /// The codes are explicit and run from 0x1F to 0x24, one apart. None of them is 0, so a
        /// zero value casts to no named packet type.
        /// </summary>
        public enum Packet_types
        {
            Process_successful = 0x1F,
            Process_failed = 0x20,
            Ack = 0x21,
            Ack_ble = 0x22,
            Debug_text = 0x23,
            Debug_binary = 0x24
        }

        /// <summary>
        /// Members are 1, 2 and 4, and 0 is not among them, so an unset field of this type has no
        /// name.
        /// </summary>
        public enum Bin_param_type
        {
            i8 = 1,
            i16 = 2,
            i32 = 4
        }

        /// <summary>
        /// IDLE is 0 and is the value of an unset SdCardCommand.
        /// </summary>
        public enum SdCardCommand
        {
            IDLE = 0,
            Get_files_name = 1,
            Get_file_content = 2,
            Delete_file = 3,
            Delete_all_files = 4
        }

        public enum RobotStopReasonType
        {
            All_reasons_was_finished = 0
        }

        public enum MoreDataIndicationType
        {
            Complete_information = 1
        }

        public enum RomMemoryManageType
        {
            Get_crc_results = 0
        }

        /// <summary>
        /// Sunday is 0 and Saturday is 6, which fits the seven slots of
        /// LawnOptionsInfo.inactive_days. System.DayOfWeek numbers the days the same way, so a cast
        /// between the two keeps the day.
        /// </summary>
        public enum Days
        {
            Sunday = 0,
            Monday,
            Tuesday,
            Wednesday,
            Thursday,
            Friday,
            Saturday
        }

        /// <summary>
        /// Seven members, numbered 0 to 6, which is the same count as
        /// LawnOptionsInfo.program_zones_enabled and Zone_name.
        /// </summary>
        public enum Zones
        {
            Main_Zone = 0,
            Zone_A,
            Zone_B,
            Subzone_1,
            Subzone_2,
            Subzone_3,
            Subzone_4
        }

        public enum Networking_message_id
        {
            Eeprom_string_get = 9,
            Robot_miscellaneous_driver = 22
        }

        public static class RobotState
        {
            /// <summary>
            /// Null until assigned, like the outer static tables.
            /// </summary>
            public static Dictionary<int, double> Robot_sensors_state;
        }

        /// <summary>
        /// A plain holder of what is known about one robot, and each Test creates its own through
        /// Robot_info. Is_connected and Robot_configuration_recived start false, and Robot_type
        /// starts at None.
        /// </summary>
        public class RobotConfigurationInfo
        {
            public bool Is_connected;
            public bool Robot_configuration_recived;
            public RobotType Robot_type;
            public int Robot_configuration;
            public int Robot_ID;
            public string Robot_serial_number;
            public string Mainboard_serial_number;
            public int Mainboard_version;
            public string Mainboard_version_name;
            public int Software_configuration_id;
            public int Software_release_id;
            public int Software_test_id;
            public string Software_update_version_path;
            /// <summary>
            /// Nullable, so null means no CRC is held, which differs from a CRC of 0.
            /// SoftwareVerions.Rom_crc is a plain int, and a lifted == between the two is false
            /// whenever this one is null.
            /// </summary>
            public int? Rom_crc;
            public RobotCpuMemorySize Cpu_memory_size;
            public int Model_id;
            public int Brand_id;
            public int Monitor_release_id;
            public int Monitor_test_id;
            public int UI_software_id;
            public int BLE_software_id;
            public int Api_version;
            public int Wire_signal_type;
            public bool Local_db_healthy;
        }

        public class ResponseInfoType
        {
            public int api_message_id;
            /// <summary>
            /// The property is get-only, so the list instance cannot be swapped, but its items can
            /// still be changed, added or removed. The constructor fills it before any caller sees
            /// it.
            /// </summary>
            public List<ApiParameterType> api_parameters { get; } = new List<ApiParameterType>();
            /// <summary>
            /// Two bytes at creation. The field is public and writable, so a different array can
            /// still replace it.
            /// </summary>
            public byte[] packet_id = new byte[2];

            // Decoders index the parameters by EEPROM parameter id (up to about 550) without adding.
            public ResponseInfoType()
            {
                // Each slot gets its own ApiParameterType, so writing api_parameters[5].parameter
                // changes only slot 5. Indexes 0 to 1023 are valid, and 1024 or above throws
                // ArgumentOutOfRangeException.
                for (int i = 0; i < 1024; i++)
                    api_parameters.Add(new ApiParameterType());
            }
        }

        public class ApiParameterType
        {
            public long parameter;
            public string parameter_string;
        }

        /// <summary>
        /// The constructor sets only the name and id. Parameter_value and Parameter_default_value
        /// stay 0 until assigned.
        /// </summary>
        public class APIEepromParameterType
        {
            public int Parameter_id;
            public string Parameter_name;
            public int Parameter_value;
            public int Parameter_default_value;
            public APIEepromParameterType(string parameter_name, int parameter_id)
            {
                Parameter_name = parameter_name;
                Parameter_id = parameter_id;
            }
        }

        public class UserSettingType
        {
            public int Param_index;
            public string Param_name;
            public int Param_value;
        }

        /// <summary>
        /// Each entry carries a Robot_type as well as an id, so one Stop_reason_id can hold a
        /// different User_message for each robot type, and a lookup needs both values.
        /// </summary>
        public class StopReasonType
        {
            public RobotType Robot_type;
            public int Stop_reason_id;
            public string User_message;
        }

        public class RobotUserMessageType
        {
            public RobotMessageType Message_type;
            public RobotType Robot_type;
            public int Message_id;
            public string Message;
        }

        public class RobotEdgeEndReasonType
        {
            public int Id;
            public string Edge_end_reason;
        }

        /// <summary>
        /// robot_type is a plain int, while RobotConfigurationInfo.Robot_type is a RobotType, so
        /// matching the two needs a cast.
        /// </summary>
        public class RobotModel
        {
            public int robot_type;
            public int model_id;
            public string model_name;
            public string product_line_name;
        }

        /// <summary>
        /// Robot_type is an int here too, not a RobotType. Mainboard_versions and esb are null
        /// until assigned.
        /// </summary>
        public class SoftwareVerions
        {
            public int Robot_type;
            public int Configuration;
            public List<int> Mainboard_versions;
            public int software_version_release_id;
            public int software_version_test_id;
            public List<string> esb;
            public string comments;
            public int Rom_crc;
            public RobotCpuMemorySize cpu_memory_size;
            public string Software_version_path;
        }

        /// <summary>
        /// Each instance gets its own two bool arrays, each with seven false entries. The four
        /// TimeSpan fields start at TimeSpan.Zero.
        /// </summary>
        public class LawnOptionsInfo
        {
            public bool program_enable;
            public bool show_program_enable;
            public bool incative_time1_enable;
            public bool incative_time2_enable;
            public bool[] inactive_days = new bool[7];
            public TimeSpan inactive_hour_from_1;
            public TimeSpan inactive_hour_to_1;
            public TimeSpan inactive_hour_from_2;
            public TimeSpan inactive_hour_to_2;
            public bool[] program_zones_enabled = new bool[7];
        }

        public class LawnOptionsAlternativeInfo
        {
        }

        /// <summary>
        /// The constructor sets only Is_directory. Size stays 0, Datetime stays DateTime.MinValue,
        /// and Name and Content stay null until filled.
        /// </summary>
        public class SdFileType
        {
            public int Id;
            public long Size;
            public string Name;
            public DateTime Datetime;
            public string Content;
            public bool Is_directory;
            public SdFileType(bool is_directory)
            {
                Is_directory = is_directory;
            }
        }

        /// <summary>
        /// Commands form a tree through Sub_commands. The optional lists default to null rather
        /// than to empty lists, so code that walks Index_names, Parameters or Sub_commands has to
        /// treat null as none.
        /// </summary>
        public class ApiMessageCommandType
        {
            public string Name;
            public int Id;
            public List<string> Index_names;
            public List<ApiMessageParameterType> Parameters;
            public List<ApiMessageCommandType> Sub_commands;
            public ApiMessageCommandType(string name, int id, List<string> index_names = null, List<ApiMessageParameterType> parameters = null, List<ApiMessageCommandType> sub_commands = null)
            {
                Name = name;
                Id = id;
                Index_names = index_names;
                Parameters = parameters;
                Sub_commands = sub_commands;
            }
        }

        /// <summary>
        /// Min_value is an int but Max_value is a long, so a maximum above int.MaxValue, such as
        /// 4294967295, can be held while the minimum stays in int range.
        /// </summary>
        public class ApiMessageParameterType
        {
            public string Name;
            public ParameterType Type;
            public ParameterOptions Options;
            public List<string> Value_names;
            public List<int> Values;
            public int Default_value;
            public int Min_value;
            public long Max_value;
            // The value the user picked.
            public int Calculated_value;
            public ApiMessageParameterType(string name, ParameterType type, ParameterOptions options, List<string> value_names = null, List<int> values = null, int default_value = 0, int min_value = 0, long max_value = 0)
            {
                Name = name;
                Type = type;
                Options = options;
                Value_names = value_names;
                Values = values;
                Default_value = default_value;
                Min_value = min_value;
                Max_value = max_value;
                // Starting Calculated_value at the default means a parameter that is never touched
                // still reads as its default; for example, a default_value of 3 gives a
                // Calculated_value of 3.
                Calculated_value = default_value;
            }

            public enum ParameterType
            {
                Byte,
                Short,
                Long
            }

            public enum ParameterOptions
            {
                Value,
                List,
                Bitmap,
                Bool,
                TimeSpan,
                Table
            }
        }

        /// <summary>
        /// Both lists start empty rather than null, so a result with no ranges can be read without
        /// a null check.
        /// </summary>
        public class DBComplexStringParse
        {
            public List<int> range1 = new List<int>();
            public List<int> range2 = new List<int>();
        }

        /// <summary>
        /// Keys are Tuple instances, which compare both parts with their default equality, so two
        /// separately built (1, "a") pairs find the same entry.
        /// </summary>
        public class TwoKeyDictionary<TKey1, TKey2, TValue>
        {
            private readonly Dictionary<Tuple<TKey1, TKey2>, TValue> items = new Dictionary<Tuple<TKey1, TKey2>, TValue>();
            public int Count { get { return items.Count; } }
            public void Add(TKey1 key1, TKey2 key2, TValue value)
            {
                // This writes through the indexer instead of Dictionary.Add, so adding a pair that
                // already exists replaces its value instead of throwing. For example, Add(1, "a",
                // x) followed by Add(1, "a", y) leaves Count at 1, and TryGetValue then returns y.
                items[Tuple.Create(key1, key2)] = value;
            }
            public bool TryGetValue(TKey1 key1, TKey2 key2, out TValue value)
            {
                // When the pair is missing, this returns false and sets value to default(TValue).
                return items.TryGetValue(Tuple.Create(key1, key2), out value);
            }
        }

        /// <summary>
        /// Producers call Enqueue, which appends an item under the lock and signals the event. A
        /// consumer can wait on the event, pick an index with Index_get_by_priority, test it with
        /// Item_is_timeout and take the item with Dequeue.
        /// </summary>
        public class OutgoingPacketsQueue
        {
            // A packet that waited longer than this is dropped instead of sent.
            public const int ITEM_TIMEOUT_MS = 5000;
            /// <summary>
            /// An AutoResetEvent releases one waiting thread per Set and then resets itself, and
            /// several Sets with no thread waiting leave only one signal. A waiter should therefore
            /// keep taking items until Count is 0, rather than taking one item per wake-up.
            /// </summary>
            public EventWaitHandle m_outgoing_communication_auto_reset_event = new AutoResetEvent(false);
            /// <summary>
            /// Every access, including Count, locks this list, which is also the lock object. The
            /// field is private, so no outside code can take the same lock.
            /// </summary>
            private readonly List<OutgoingPacketsQueueItem> items = new List<OutgoingPacketsQueueItem>();
            public int Count { get { lock (items) return items.Count; } }
            public int Index_get_by_priority()
            {
                // Picks index 0, the oldest item, whenever the list has items, and -1 when it is
                // empty. The lock is released on return, so another thread may dequeue before the
                // caller uses the index.
                lock (items) return items.Count > 0 ? 0 : -1;
            }
            public bool Item_is_timeout(int index)
            {
                // Out-of-range indexes, including the -1 of an empty queue, return false instead
                // of throwing. Age is measured with DateTime.Now: an item enqueued at 10:00:00.000
                // and checked at 10:00:05.001 is 5001 ms old and times out, while at exactly 5000
                // ms it does not.
                lock (items)
                    return index >= 0 && index < items.Count && (DateTime.Now - items[index].Enqueue_time).TotalMilliseconds > ITEM_TIMEOUT_MS;
            }
            public OutgoingPacketsQueueItem Dequeue(int index)
            {
                lock (items)
                {
                    // The range is checked again under the lock, so a stale index yields null
                    // instead of an exception, and callers must handle that null.
                    if (index < 0 || index >= items.Count) return null;
                    var item = items[index];
                    // RemoveAt shifts the later items down, so index 0 again holds the oldest item
                    // that remains.
                    items.RemoveAt(index);
                    return item;
                }
            }
            /// <summary>
            /// communication is stored as given. The method never assigns to it, so the caller's
            /// variable is left unchanged.
            /// </summary>
            public void Enqueue(byte[] packet, ref object communication)
            {
                lock (items)
                    items.Add(new OutgoingPacketsQueueItem { Values = packet, Communication = communication, Enqueue_time = DateTime.Now });
                // Set runs after the lock is released. By the time the signal arrives the item is
                // already in the list, and a woken consumer does not have to wait for the producer
                // to leave the lock.
                m_outgoing_communication_auto_reset_event.Set();
            }

            public class OutgoingPacketsQueueItem
            {
                public byte[] Values;
                public object Communication;
                public DateTime Enqueue_time;
            }
        }

        public class DebugInfoType
        {
            public RobotType Robot_type;
            public int Debug_id;
            public string Debug_name;
            public int Debug_row_number;
            public int Debug_row_param_count;
            public int Debug_row_count;
            public string Debug_string;
            public string Time_stamp;
            public string Row_prefix;
            public string Debug_gruop_name;
            /// <summary>
            /// Starts empty rather than null, so rows can be added straight away.
            /// </summary>
            public List<DebugParametersType> Debug_data = new List<DebugParametersType>();

            public class DebugParametersType
            {
                public string Name;
                public string Value;
                public bool Show_param;
                public bool Is_duplicated;
            }
        }

        /// <summary>
        /// This type and GraphValueType cannot change once built, because their properties are
        /// get-only and are set only in the constructors.
        /// </summary>
        public class DebugGraphParameterType
        {
            public string Name { get; }
            public GraphValueType Value { get; }
            public DebugGraphParameterType(string name, GraphValueType value)
            {
                Name = name;
                Value = value;
            }

            public class GraphValueType
            {
                public DateTime Time { get; }
                public double Value { get; }
                public GraphValueType(DateTime time, double value)
                {
                    Time = time;
                    Value = value;
                }
            }
        }

        public class DebugFileDataType
        {
            public string Debug_name;
            public List<DebugFileParamType> Debug_parameters = new List<DebugFileParamType>();
        }

        public class DebugFileParamType
        {
            public string Name;
            public string Row_id;
            public int Param_id;
            /// <summary>
            /// Starts empty, so the values for a parameter can be appended without a null check.
            /// </summary>
            public List<DebugFileParamvaluesType> Values = new List<DebugFileParamvaluesType>();
        }

        public class DebugFileParamvaluesType
        {
            public DateTime Timestamp;
            public string Value_string;
            public double Value;
        }

        public class DateTimeStringPair
        {
            public DateTime DateTime;
            public string String;
            public DateTimeStringPair(DateTime date_time, string text)
            {
                DateTime = date_time;
                String = text;
            }
        }

        public class ServerSettingsInfo
        {
            public string update_version_baud_rate;
            public List<string> Last_used_com_ports;
            public bool distance_format_feet;
            public bool time_format_twelve_hours;
            public string Dealer_logo_image_path;
        }

        public class DealerInfoType
        {
            public string Logo_image_path;
        }

        public class MailConfigurationType
        {
            public string Application_type;
            public MailFeedbackType Feedback_type;
            public string Source_mail;
            public string User_name;
            public string Password;
            public string Smtp;
            public int Port;
            public int Max_size;
            public List<string> Mail_adresses;
        }

        public class RobotoolsTranslateUserType
        {
            public string User_name;
            public string Password;
            public string Admin_name;
            public bool Active;
            public bool Translate_tab;
            public bool Version_managemant_tab;
            public bool Admin_managment;
            public bool German;
            public bool Danish;
            public bool French;
            public bool Italian;
            public bool Norwegian;
            public bool Swedish;
            public bool Dutch;
            public bool English_validation;
            public bool Language_option;
            public bool Export_to_excel;
            public bool Controller_column;
            public bool Delete_rows;
            public bool First_validation;
        }

        public class TranslationRowType
        {
            public string Source_string;
            public string Controller_name;
            public double Max_witdh;
            public string Font_weight;
            public string Font_family;
            public string Font_style;
            public string Font_stretch;
            public double Font_size;
            public int Index;
            public TranslationRowType(string source_string, string controller_name, double max_witdh, string font_weight, string font_family, string font_style, string font_stretch, double font_size, int index)
            {
                Source_string = source_string;
                Controller_name = controller_name;
                Max_witdh = max_witdh;
                Font_weight = font_weight;
                Font_family = font_family;
                Font_style = font_style;
                Font_stretch = font_stretch;
                Font_size = font_size;
                Index = index;
            }

            // A row is the same key when its text and its control are the same.
            public override bool Equals(object obj)
            {
                // Font fields, Max_witdh and Index are ignored, so two rows that differ only in
                // Font_size count as one key. Both compared fields are public and writable, and
                // changing them on a row already used as a dictionary key leaves that entry
                // unreachable by lookup.
                return obj is TranslationRowType other && other.Source_string == Source_string && other.Controller_name == Controller_name;
            }

            public override int GetHashCode()
            {
                return ((Source_string ?? "") + "\u0001" + (Controller_name ?? "")).GetHashCode();
            }
        }

        public class DbTablesType
        {
            public string Db_name;
            public string Table_name;
            public Action<DataTable> Save_table_function;
            public List<string> Column_name_for_sorting;
            public bool Update;
            public DbTablesType(string db_name, string table_name, Action<DataTable> save_table_function, List<string> column_name_for_sorting, bool update)
            {
                Db_name = db_name;
                Table_name = table_name;
                Save_table_function = save_table_function;
                Column_name_for_sorting = column_name_for_sorting;
                Update = update;
            }
        }

        public class HttpParamType
        {
            public string Dns_path;
            public string Message;
            public string User_name;
            public string Password;
            public HttpParamType(string dns_path, string message, string user_name, string password)
            {
                Dns_path = dns_path;
                Message = message;
                User_name = user_name;
                Password = password;
            }
        }

        public class FtpParamType
        {
            public string Dns_path;
            public string Message;
            public string User_name;
            public string Password;
            public FtpParamType(string dns_path, string message, string user_name, string password)
            {
                Dns_path = dns_path;
                Message = message;
                User_name = user_name;
                Password = password;
            }
        }

        public class SqlParamType
        {
            public string Dns_path;
            public string Message;
            public string User_name;
            public string Password;
            /// <summary>
            /// Port is held as text like the other fields, so it has to be parsed wherever a number
            /// is required.
            /// </summary>
            public string Port;
            public string Default_db;
            public SqlParamType(string dns_path, string message, string user_name, string password, string port, string default_db)
            {
                Dns_path = dns_path;
                Message = message;
                User_name = user_name;
                Password = password;
                Port = port;
                Default_db = default_db;
            }
        }

        public class LocalDatabaseBackupType
        {
            public string Database_initial_catalog;
            public string Table_name;
            public DataTable Table;
            public DateTime Last_modify;
            public bool Update;
            public LocalDatabaseBackupType(string database_initial_catalog, string table_name, DataTable table, DateTime last_modify, bool update)
            {
                Database_initial_catalog = database_initial_catalog;
                Table_name = table_name;
                // The field holds the same DataTable object that was passed in, so later changes
                // to that table are visible through this entry.
                Table = table;
                Last_modify = last_modify;
                Update = update;
            }
        }

        public class FtpFileInfoType
        {
            public string Path;
            public DateTime Date_time;
            public long Size;
            public FtpFileInfoType(string path, DateTime date_time, long size)
            {
                Path = path;
                Date_time = date_time;
                Size = size;
            }
        }

        public class ClientTestType
        {
            public ClientType Client_id;
            public int Project_id;
            public int Test_id;
        }

        /// <summary>
        /// Each Test owns new Test_commands, Devices and Test_tree lists and its own
        /// RobotConfigurationInfo, so two tests never share them by default. Robot_configuration
        /// and Current_command stay null until set.
        /// </summary>
        public class Test
        {
            public int Test_id;
            public string Test_name;
            public TestState Test_state;
            public TestCommand Current_command;
            public List<TestCommand> Test_commands = new List<TestCommand>();
            public List<TestDeviceType> Devices = new List<TestDeviceType>();
            public RobotConfigurationInfo Robot_info = new RobotConfigurationInfo();
            public RobotType Robot_type;
            /// <summary>
            /// A list of ints here, while the RobotConfiguration column of TVP_test is a string, so
            /// the list has to be turned into text to fill that column.
            /// </summary>
            public List<int> Robot_configuration;
            public string Station_name;
            public int Ambient_temperature;
            public int Battery_voltage;
            public int Required_loops;
            public TimeSpan Required_time;
            public string Button_text;
            public string Button_image_path;
            public string Test_message;
            public string Test_image_path;
            public string Test_description;
            public string When_to_run;
            public bool Show_in_tests;
            public bool Show_in_calibrations;
            public bool Show_in_bit_test;
            public bool Show_in_bit_calibration;
            public int Indication_id;
            public bool Show_on_release_version;
            public bool Show_on_beta_version;
            public bool Show_on_dev_version;
            public bool Show_on_debug_mode;
            public List<TestTreeType> Test_tree = new List<TestTreeType>();
        }

        public class TestDeviceType
        {
            public DeviceType Device_type;
            public ConnectionType Connection_type;
            public int Test_device_id;
            public int Test_id;
            public RobotType Robot_type;
            public string Device_name;
            public string Default_com;
        }

        public class TestCommand
        {
            public int Test_id;
            public int Command_id;
            public int Loop_id;
            public int Device_id;
            public int Delay;
            public int Max_communication_retry;
            public int Api_message_id;
            public int Api_message_type;
            public int Internal_test_id;
            public int Internal_command_id;
            public int Pass_next_command;
            /// <summary>
            /// Pass_next_command is an int and this field is a string. TVP_test_command keeps the
            /// same split, with PassNextCommand as int and FailNextCommand as string.
            /// </summary>
            public string Fail_next_command;
            public byte Sub_api_message_type;
            public bool Command_performed;
            public bool Wait_for_result;
            public bool Is_cancel_button_stop_test;
            public TestState Command_state;
            public TestState Internal_test_result;
            public CommandFunctions Command_function;
            public string Command_name;
            public string Parameters;
            public string User_message;
            public string Image_path;
            public string Pass_user_message;
            public string Pass_Image_Path;
            public string Fail_user_message;
            public string Fail_Image_Path;
            public DialogsUserButton Ok_button_text;
            public DialogsUserButton Cancel_button_text;
            /// <summary>
            /// Holds a TestDeviceType object rather than the DeviceType enum, and it is null until
            /// set.
            /// </summary>
            public TestDeviceType Device_type;
            public List<TestCommandParam> Test_param_list = new List<TestCommandParam>();
        }

        public class TestCommandParam
        {
            public int TestCommandParamID;
            public int Test_id;
            public int Command_id;
            public int Loop_id;
            public int Result_index;
            /// <summary>
            /// Declared dynamic, so member access on it is bound at run time, and a wrong member
            /// fails only when that line runs.
            /// </summary>
            public dynamic Result_values;
            public string Response_time;
            public string Result_name;
            public string Input_mask;
            /// <summary>
            /// These four nullable bounds use null for no value. A DataRow does not accept a plain
            /// null, so filling a TVP_test_command_params row needs DBNull.Value instead.
            /// </summary>
            public int? Min_expected_value;
            public int? Max_expected_value;
            public int? Required_value_min;
            public int? Required_value_max;
            public int Sampling_time;
            public int Sampling_number;
            public int Sampling_delay;
            public int? Sampling_timeout;
            public int Max_retry;
            /// <summary>
            /// Starts empty. The ExpectedValues column of TVP_test_command_params is a string, so
            /// the list has to be written out as text to fill it.
            /// </summary>
            public List<int> Expected_values = new List<int>();
            public ResultAnalizeFunction Analize_function;
            public TestResultFunctions Result_function;
            /// <summary>
            /// Null until assigned, unlike Expected_values.
            /// </summary>
            public List<int> BIT_output_values;
        }

        public class TestTreeType
        {
            public int Test_id { get; }
            public int Command_id { get; }
            public int Result_index { get; }
            public TestState State { get; }
            public string Test_name { get; }
            public string Command_name { get; }
            public string Result_name { get; }
            public string Result_value { get; }
            public string Min_value { get; }
            public string Max_value { get; }
            /// <summary>
            /// Every other member is get-only and fixed by the constructor. Response_time is a
            /// public field, so it can still be set after construction.
            /// </summary>
            public string Response_time;
            public TestTreeType(int test_id, int command_id, int result_index, TestState state, string test_name, string command_name, string result_name, string result_value, string min_value, string max_value)
            {
                Test_id = test_id;
                Command_id = command_id;
                Result_index = result_index;
                State = state;
                Test_name = test_name;
                Command_name = command_name;
                Result_name = result_name;
                Result_value = result_value;
                Min_value = min_value;
                Max_value = max_value;
            }
        }

        /// <summary>
        /// By default Json.NET writes public fields under their declared names, so input_params and
        /// Output_params keep their different casing in the output.
        /// </summary>
        public class TestMeasuredResultJSONType
        {
            public bool IsBIT;
            public List<NameValue> input_params;
            public List<NameValue> Output_params;
            public string Command_name;
            public string Measured_result;
            public string Result_name;
        }

        // Writes every dictionary as an array of key/value pairs, so that object keys survive a JSON round trip.
        public class DictionaryAsArrayResolver : Newtonsoft.Json.Serialization.DefaultContractResolver
        {
            /// <summary>
            /// The type itself is checked along with its interfaces because GetInterfaces on
            /// IDictionary&lt;,&gt; does not list IDictionary&lt;,&gt; itself. Matching types get
            /// an array contract whose items are KeyValuePair entries, and every other type falls
            /// back to the default contract.
            /// </summary>
            protected override Newtonsoft.Json.Serialization.JsonContract CreateContract(Type objectType)
            {
                if (objectType.GetInterfaces().Concat(new[] { objectType }).Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>)))
                    return CreateArrayContract(objectType);
                return base.CreateContract(objectType);
            }
        }

        public class SQLTestingTableType
        {
            /// <summary>
            /// Starts empty, while Stored_proc_output_param stays null until assigned. Each
            /// instance also builds its own empty DataTables, so rows added to one instance never
            /// appear in another's.
            /// </summary>
            public Dictionary<string, object> Proc_parameters = new Dictionary<string, object>();
            public List<string> Stored_proc_output_param;
            // Table-valued parameters: SQL Server maps their columns by position, so the order is the table type's.
            public DataTable TVP_client_test_result = Table("TestID", typeof(int), "ResultDate", typeof(string), "Result", typeof(int),
                "ClientVersion", typeof(string), "StationName", typeof(string), "ConnectionType", typeof(int), "AmbientTemperature", typeof(int),
                "BatteryVoltage", typeof(int), "RobotType", typeof(int), "RobotModelID", typeof(int), "RobotBrandID", typeof(int),
                "RobotConfiguration", typeof(int), "RobotSerialNumber", typeof(string), "MainboardSerial", typeof(string),
                "SoftwareVersionRelease", typeof(int), "SoftwareVersionTest", typeof(int), "MonitorSoftwareVersionRelease", typeof(int),
                "MonitorSoftwareVersionTest", typeof(int), "UISoftwareVersion", typeof(int), "BLESoftwareVersion", typeof(int));
            /// <summary>
            /// Only two columns, so each row is an int and a string.
            /// </summary>
            public DataTable TVP_client_test_result_details = Table("TestCommandParamsID", typeof(int), "MeasuredResultJSON", typeof(string));
            public DataTable TVP_test = Table("TestName", typeof(string), "RobotType", typeof(int), "RobotConfiguration", typeof(string),
                "RequiredLoops", typeof(int), "RequiredTime", typeof(TimeSpan), "ButtonText", typeof(string), "ButtonImagePath", typeof(string),
                "TestMessage", typeof(string), "TestImagePath", typeof(string), "IsTest", typeof(bool), "IsCalibration", typeof(bool),
                "IsBITTests", typeof(bool), "IsBITCalibration", typeof(bool), "IndicationID", typeof(int), "TestDescription", typeof(string),
                "WhenToRun", typeof(string), "SoftwareReleaseID", typeof(int), "SoftwareTestID", typeof(int), "MainboardID", typeof(int),
                "APIVersionID", typeof(int));
            public DataTable TVP_test_device = Table("TestDeviceID", typeof(int), "DeviceType", typeof(int), "RobotType", typeof(int),
                "DeviceName", typeof(string), "DefaultCOM", typeof(string), "ConnectionTypeID", typeof(int));
            public DataTable TVP_test_command = Table("CommandID", typeof(int), "LoopID", typeof(int), "TestDeviceID", typeof(int),
                "CommandFunctionID", typeof(int), "CommandName", typeof(string), "APIMessageID", typeof(int), "APIMessageType", typeof(int),
                "SubAPIMessageType", typeof(int), "WaitForResult", typeof(bool), "CommandParameters", typeof(string), "UserMessage", typeof(string),
                "ImagePath", typeof(string), "PassNextCommand", typeof(int), "FailNextCommand", typeof(string), "PassUserMessage", typeof(string),
                "FailUserMessage", typeof(string), "PassImagePath", typeof(string), "FailImagePath", typeof(string), "OkButtonText", typeof(string),
                "CancelButtonText", typeof(string), "InternalCommandID", typeof(int), "InternalTestID", typeof(int),
                "MaxCommunicationRetry", typeof(int), "CommandDelay", typeof(int), "IsCancelButtonStopTest", typeof(bool));
            public DataTable TVP_test_command_params = Table("CommandID", typeof(int), "ParamIndex", typeof(int), "ParamName", typeof(string),
                "MinExpectedValue", typeof(int), "MaxExpectedValue", typeof(int), "AnalizeFunction", typeof(int), "SamplingTime", typeof(int),
                "SamplingNumber", typeof(int), "SamplingDelay", typeof(int), "SamplingTimeout", typeof(int), "RequiredValueMin", typeof(int),
                "RequiredValueMax", typeof(int), "ExpectedValues", typeof(string), "InputMask", typeof(string), "MaxRetry", typeof(int));

            /// <summary>
            /// Reads its arguments as name and type pairs: Table("A", typeof(int), "B",
            /// typeof(string)) adds column A of type int at i = 0 and column B of type string at i
            /// = 2. The count must be even, with strings and Types alternating. An odd count reads
            /// past the end and throws IndexOutOfRangeException, a misplaced item fails its cast
            /// with InvalidCastException, and a repeated name throws DuplicateNameException.
            /// </summary>
            private static DataTable Table(params object[] columns)
            {
                var table = new DataTable();
                for (int i = 0; i < columns.Length; i += 2)
                    table.Columns.Add((string)columns[i], (Type)columns[i + 1]);
                return table;
            }
        }

        /// <summary>
        /// Every list and dictionary here is null until assigned. Bit_type reads 0, which matches
        /// no BITType member, until it is set.
        /// </summary>
        public class BIT
        {
            public int Test_id;
            public int Bit_id;
            public string Bit_name;
            public BITType Bit_type;
            public RobotType Robot_type;
            public List<int> Robot_configuration;
            public bool Test_pass;
            public bool Is_smart_test;
            public int Bit_error;
            public int Bit_warnings;
            public List<NameValue> Input_parameters;
            public List<NameValue> Output_parameters;
            public Dictionary<int, string> Params_to_change;
            public List<IDMessage> Error_messages;
            public List<BITUserMessage> User_messages;
            public int Software_release_id;
            public int Software_test_id;
            public int Mainboard_id;
            public int Api_version_id;
        }

        public class NameValue
        {
            public string Name;
            public int Value;
            public NameValue(string name, int value)
            {
                Name = name;
                Value = value;
            }
        }

        public class IDMessage
        {
            public int ID;
            public string Message;
        }

        public class BITUserMessage
        {
            public int Message_id;
            public string Message;
            public string Image_path;
            public DialogsUserButton OK_button_text;
            public DialogsUserButton Cancel_button_text;
        }

        public class ProductionProcedures
        {
            public ProductionProceduresType Production_procedures_type;
            public string user_message;
            public string result;
        }

        public class PackerFile
        {
            public PackerTargetType Target;
            public string Mcu;
            public string Bin_file;
            public int Fbuff_offset;
            public int Target_offset;
            public int Version_major;
            public int Version_minor;
            public int Version_patch;
            public PackerFile(PackerTargetType target, string mcu, string bin_file, int fbuff_offset, int target_offset, int version_major, int version_minor, int version_patch)
            {
                Target = target;
                Mcu = mcu;
                Bin_file = bin_file;
                Fbuff_offset = fbuff_offset;
                Target_offset = target_offset;
                Version_major = version_major;
                Version_minor = version_minor;
                Version_patch = version_patch;
            }

            /// <summary>
            /// Controller is 0, the value of an unset PackerTargetType.
            /// </summary>
            public enum PackerTargetType
            {
                Controller = 0,
                Monitor = 1,
                UI_loader = 2,
                UI_app = 3
            }
        }
    }

    /// <summary>
    /// Declared at namespace level, outside GlobalVariables, so code names it as RESPONSE_TYPE
    /// without the class prefix. Its only member is 2, and 0 has no name.
    /// </summary>
    public enum RESPONSE_TYPE
    {
        TELEMETRY_INFO = 2
    }
}
