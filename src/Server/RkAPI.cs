/*
 * Extends RobotAPI with the robot-specific layer for one robot type: a lazily created shared
 * instance, fixed byte offsets for fields in incoming telemetry, BIT, A2D and EEPROM packets, and
 * column headers for two log tables. Construction and every later Instance call run
 * Init_parameters, which rebuilds the global name-to-id lookups from enums and appends one
 * response slot per API message id to the base class's Response_info. Incoming A2D packets are
 * decoded into the parameter list of the A2D slot in Response_info. Static fields hold state such
 * as the SD card command, the file list and the last BIT state.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Threading;
using System.Data;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Management;
using System.Net.NetworkInformation;
using Google.Protobuf;
using System.Linq;

namespace Server
{
    public partial class RkAPI : RobotAPI
    {
        #region BIT definitions
        // BIT members
        private static volatile RkAPI instance;
        public static List<GlobalVariables.ApiMessageCommandType> ApiMessages;
        /// <summary>
        /// Starts at IDLE and is static, so its value is shared across every RkAPI instance and
        /// survives Init_parameters, which does not reset it.
        /// </summary>
        public static GlobalVariables.SdCardCommand Sd_card_command = GlobalVariables.SdCardCommand.IDLE;
        /// <summary>
        /// Starts as true; like the other static SD card fields it is not touched by
        /// Init_parameters.
        /// </summary>
        public static bool Sd_card_proccess_end = true;
        public static string Selected_file_name;
        public static List<GlobalVariables.SdFileType> Sd_files;
        // BIT timers
        private static System.Timers.Timer Bit_result_recived_timer;
        /// <summary>
        /// Used as the starting value of Bit_result_recive_counter, which Init_parameters resets to
        /// 5 each time it runs.
        /// </summary>
        private const int BIT_RESULT_REQEST_COUNT = 5;
        private int Bit_result_recive_counter;
        public static int Last_bit_state;
        public static int Last_bit_user_message;

        // Outgoing BIT
        public const int BIT_STATE_IDLE = 0;
        /// <summary>
        /// BIT state codes form the consecutive range 0 to 4, starting from BIT_STATE_IDLE = 0.
        /// </summary>
        public const int BIT_STATE_IN_PROGRESS = 1;
        public const int BIT_STATE_WAIT_FOR_USER = 2;
        public const int BIT_STATE_SUCCESS = 3;
        public const int BIT_STATE_FAILURE = 4;
        // End of outgoing BIT
        #endregion BIT definitions

        public override string[] Operation_events_log_table_columns { get { return operation_events_log_table_columns; } }
        /// <summary>
        /// Both overrides return the instance's array itself, so a caller that changes an element
        /// changes the headers seen by every later caller.
        /// </summary>
        public override string[] Battery_run_time_log_table_columns { get { return battery_run_time_log_table_columns; } }

        private System.Diagnostics.Stopwatch stop_watch = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Eight column headers for the operation events log, returned through
        /// Operation_events_log_table_columns.
        /// </summary>
        string[] operation_events_log_table_columns = {
            "Index", "Operation Date", "Operation Day Count", "Operation Time",
            "Operation Stop Reason", "Operation Stop Count", "Operation type", "Operation zone"
        };

        /// <summary>
        /// Six column headers for the battery run time log, returned through
        /// Battery_run_time_log_table_columns.
        /// </summary>
        string[] battery_run_time_log_table_columns = {
                    "Index", "Date", "Day Count", "Time", "Battery Voltage", "Operation Time"
                 };

        /// <summary>
        /// Byte offsets into an incoming BIT packet. The gaps between offsets give field widths:
        /// the user message id at 13 spans two bytes before 15, and the error bitmap at 15 spans
        /// four bytes before the input parameter count at 19; parameters begin at byte 21.
        /// </summary>
        private const int BIT_OUTGOING_BIT_ID_INDEX = 8;
        private const int BIT_OUTGOING_BIT_TYPE_INDEX = 9;
        private const int BIT_OUTGOING_BIT_STATE_INDEX = 10;
        private const int BIT_OUTGOING_BIT_STAGE_INDEX = 11;
        private const int BIT_OUTGOING_BIT_FAIL_STAGE_INDEX = 12;
        private const int BIT_OUTGOING_USER_MESSAGE_ID_INDEX = 13;
        private const int BIT_OUTGOING_ERROR_BITMAP_INDEX = 15;
        private const int BIT_OUTGOING_INPUT_PARAM_COUNT_INDEX = 19;
        private const int BIT_OUTGOING_OUTPUT_PARAM_COUNT_INDEX = 20;
        private const int BIT_OUTGOING_PARAM_START_INDEX = 21;

        /// <summary>
        /// The A2D payload starts at byte 8 with a one-byte reading count, followed by 2-byte
        /// readings from byte 9. Reading i starts at 9 + 2*i; for example, reading 2 occupies bytes
        /// 13 and 14.
        /// </summary>
        public const int API_MSG_TYPE_A2D_INDEX_A2D_READING_NUMBER = 8;
        public const int API_MSG_TYPE_A2D_INDEX_A2D_READINGS = 9;
        /// <summary>
        /// The EEPROM get reply carries its value at byte 8, the same first payload offset used by
        /// the A2D and telemetry layouts.
        /// </summary>
        public const int API_MSG_TYPE_EEPROM_PARAM_GET_INDEX_PARAM_VALUE = 8;

        /// <summary>
        /// Byte offsets into the telemetry packet, with the payload starting at byte 8. Widths
        /// follow from the spacing: the front left lift reading at 9 and the front right at 11 take
        /// two bytes each, while the accumulated odometer distance at 57 takes four bytes before
        /// the left ticks at 61.
        /// </summary>
        private const int API_MSG_TYPE_RK_TELEMETRY_LIFT_STATE = 8;
        private const int API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_LEFT = 9;
        private const int API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_RIGHT = 11;
        private const int API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_REAR = 13;
        private const int API_MSG_TYPE_RK_TELEMETRY_REMOTE_CONTROL_BUTTONS = 15;
        private const int API_MSG_TYPE_RK_TELEMETRY_ROBOT_BUTTONS = 19;
        private const int API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_CONFIGURATION = 20;
        private const int API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_RELEASE_ID = 21;
        private const int API_MSG_TYPE_RK_TELEMETRY_HARDWARE_VERSION_ID = 23;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_PWM = 24;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_PWM = 25;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_CURRENT = 26;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_CURRENT = 28;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_SPEED = 30;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_SPEED = 31;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_OVERCURRENT = 32;
        private const int API_MSG_TYPE_RK_TELEMETRY_MOW_PWM = 33;
        private const int API_MSG_TYPE_RK_TELEMETRY_MOW_CURRENT = 34;
        private const int API_MSG_TYPE_RK_TELEMETRY_MOW_OVERCURRENT = 36;
        private const int API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_X = 37;
        private const int API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Y = 39;
        private const int API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Z = 41;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_STATE = 43;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AMPLITUDE = 44;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AMPLITUDE = 45;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_LEFT = 46;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_RIGHT = 48;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_SIGNAL_DETECT = 50;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_IN_OUT_COUNT = 51;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_IN_OUT_COUNT = 53;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ROBOT_HEADING_DIRECTION = 55;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ACCUMULATE_DISTANCE = 57;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_LEFT_TICKS = 61;
        private const int API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_RIGHT_TICKS = 65;
        private const int API_MSG_TYPE_RK_TELEMETRY_BATTERY_VOLT = 69;
        private const int API_MSG_TYPE_RK_TELEMETRY_BATTERY_CURRENT = 71;
        private const int API_MSG_TYPE_RK_TELEMETRY_BATTERY_STATE = 73;
        private const int API_MSG_TYPE_RK_TELEMETRY_CHARGE_VOLT = 74;
        private const int API_MSG_TYPE_RK_TELEMETRY_CHARGE_CURRENT = 76;
        private const int API_MSG_TYPE_RK_TELEMETRY_CHARGE_PWM = 78;
        private const int API_MSG_TYPE_RK_TELEMETRY_CHARGE_STAGE = 79;
        private const int API_MSG_TYPE_RK_TELEMETRY_TILT_STATE = 80;
        private const int API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_VERTICAL = 81;
        private const int API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_HORIZONTAL = 83;
        private const int API_MSG_TYPE_RK_TELEMETRY_SLOPE_STATE = 85;
        private const int API_MSG_TYPE_RK_TELEMETRY_SYSTEM_SWITCH_STATE = 86;
        private const int API_MSG_TYPE_RK_TELEMETRY_MAINBOARD_TEMPERATURE = 87;
        private const int API_MSG_TYPE_RK_TELEMETRY_BUMPER_STATE = 88;
        private const int API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION = 89;
        private const int API_MSG_TYPE_RK_TELEMETRY_SYSTEM_SWITCH_VOLTAGE = 90;
        private const int API_MSG_TYPE_RK_TELEMETRY_SYSTEM_TIME = 92;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AGC_VOLTAGE = 93;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AGC_VOLTAGE = 94;
        private const int API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_TEST_ID = 95;
        private const int API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION = 96;
        private const int API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION_TEST_ID = 97;
        private const int API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_RTC_TIME = 98;
        /// <summary>
        /// The RTC time at 98 and the date at 102 each span four bytes, ending where the model id
        /// begins at 106.
        /// </summary>
        private const int API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_DATE = 102;
        private const int API_MSG_TYPE_RK_TELEMETRY_ROBOT_MODEL_ID = 106;
        private const int API_MSG_TYPE_RK_TELEMETRY_BLUETOOTH_SOFTWARE_VERSION = 107;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_LINEAR_AMPLITUDE = 108;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_LINEAR_AMPLITUDE = 112;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_FREQUENCY_MAGNITUDE = 116;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_FREQUENCY_MAGNITUDE = 118;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE = 120;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE = 122;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_PHASE_SHIFT = 124;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_PHASE_SHIFT = 126;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_SENSOR_GAIN = 128;
        private const int API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_SENSOR_GAIN = 130;
        private const int API_MSG_TYPE_RK_TELEMETRY_BUMPER_X_READING = 132;
        private const int API_MSG_TYPE_RK_TELEMETRY_BUMPER_Y_READING = 134;
        private const int API_MSG_TYPE_RK_TELEMETRY_BUMPER_Z_READING = 136;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_STATE = 138;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_AMPLITUDE = 139;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_AMPLITUDE = 140;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_LINEAR_AMPLITUDE = 141;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_LINEAR_AMPLITUDE = 145;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_LEFT = 149;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_RIGHT = 151;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_SIGNAL_DETECT = 153;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_IN_OUT_COUNT = 154;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_IN_OUT_COUNT = 156;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_FREQUENCY_MAGNITUDE = 158;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_FREQUENCY_MAGNITUDE = 160;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE = 162;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE = 164;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_PHASE_SHIFT = 166;
        private const int API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_PHASE_SHIFT = 168;
        private const int API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_LEFT = 170;
        private const int API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_RIGHT = 172;
        private const int API_MSG_TYPE_RK_TELEMETRY_FRONT_WHEEL_ODOMETER_TICKS = 174;
        private const int API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_TEMPERATURE_RIGHT = 178;
        private const int API_MSG_TYPE_RK_TELEMETRY_MOW_RIGHT_THERMISTOR_DISCONNECT = 180;
        private const int API_MSG_TYPE_RK_TELEMETRY_LIFT_PRESS_STATE = 182;
        private const int API_MSG_TYPE_RK_TELEMETRY_BATTERY_CAPACITY = 183;
        private const int API_MSG_TYPE_RK_TELEMETRY_BATTERY_PERCENT = 185;
        private const int API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_REAR_LEFT = 186;
        private const int API_MSG_TYPE_RK_TELEMETRY_BATTERY_MAX_ERROR = 188;
        private const int API_MSG_TYPE_RK_TELEMETRY_BATTERY_WORKING_SOC = 189;
        private const int API_MSG_TYPE_RK_TELEMETRY_BATTERY_WORKING_CAPACITY = 191;
        private const int API_MSG_TYPE_RK_TELEMETRY_BATTERY_WORKING_TEMPERATURE = 193;
        /// <summary>
        /// The last field, at 193, is two bytes wide and so ends at 195, the value given to the
        /// data size constant; the message size constant is one more, at 196.
        /// </summary>
        private const int API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE = 195;
        private const int API_MSG_TYPE_RK_TELEMETRY_MSG_SIZE = 196;

        /// <summary>
        /// Uses double-checked locking on the volatile instance so only the first caller constructs
        /// it. Any later call skips the lock and re-runs Init_parameters and Set_Connection_Type
        /// with the new arguments. This rebuilds the global lookups and switches the connection on
        /// the existing object instead of creating a new one.
        /// </summary>
        public static RkAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new RkAPI(connection_type, com_port);
                    }
                }
            }
            else
            {
                instance.Init_parameters();
                instance.Set_Connection_Type(connection_type, com_port);
            }

            return instance;
        }

        /// <summary>
        /// Fixes the device type as Robot and the robot type as RK_robot for the base class. It
        /// also assigns instance = this, so constructing directly replaces the object that Instance
        /// returns.
        /// </summary>
        public RkAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) 
            : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RK_robot, com_port)
        {
            instance = this;
            Init_parameters();
        }

        /// <summary>
        /// Replaces each global lookup with a new empty collection before filling it, so contents
        /// added earlier are discarded. Each lookup maps an enum member's name to its integer
        /// value. Dictionary.Add throws if two members of one enum share a value, because both turn
        /// into the same name through ToString.
        /// </summary>
        private void Init_parameters()
        {
            GlobalVariables.Telemetry_data_dictionary = new Dictionary<String, int>();
            GlobalVariables.Eeprom_string_dictionary = new Dictionary<String, int>();
            GlobalVariables.Analog_data_dictionary = new Dictionary<String, int>();
            GlobalVariables.Eeprom_param_values = new List<GlobalVariables.APIEepromParameterType>();
            GlobalVariables.User_settings_dictionary = new List<GlobalVariables.UserSettingType>();

            // Creates a fresh 5000 ms timer on each call, wired to Robot_get_bit_results and left
            // disabled until something enables it.
            Bit_result_recived_timer = new System.Timers.Timer(5000);
            Bit_result_recived_timer.Elapsed += new ElapsedEventHandler(Robot_get_bit_results);
            Bit_result_recived_timer.Enabled = false;
            Bit_result_recive_counter = BIT_RESULT_REQEST_COUNT;

            Thread.Sleep(10);    // Wail for Response_info to be created in the base class

            // Appends one ResponseInfoType for every id from 0 up to the largest ApiMessageId
            // value, including ids no enum member uses. If that largest value were 40, for
            // example, 41 entries would be added. Indexing Response_info by message id only lines
            // up when the list was empty before this loop.
            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max(); i++)
            {
                var api_message_info = new GlobalVariables.ResponseInfoType();
                api_message_info.api_message_id = i;
                Response_info.Add(api_message_info);
            }

            // Init Telemetry_data_dictionary
            foreach (TelemetryIndex id in Enum.GetValues(typeof(TelemetryIndex)))
            {
                GlobalVariables.Telemetry_data_dictionary.Add(id.ToString(), (int)id);
            }

            // Init Eeprom_string_dictionary
            foreach (EepromStringId id in Enum.GetValues(typeof(EepromStringId)))
            {
                GlobalVariables.Eeprom_string_dictionary.Add(id.ToString(), (int)id);
            }

            // Init Analog_data_dictionary
            foreach (A2dIndex id in Enum.GetValues(typeof(A2dIndex)))
            {
                GlobalVariables.Analog_data_dictionary.Add(id.ToString(), (int)id);
            }

            // Init Eeprom_param_values
            foreach (EepromParameterId id in Enum.GetValues(typeof(EepromParameterId)))
            {                
                // The EEPROM parameter list is filled in the order Enum.GetValues returns, which
                // is ascending by value. Each entry carries both the member's name and its numeric
                // id.
                GlobalVariables.Eeprom_param_values.Add(new GlobalVariables.APIEepromParameterType(id.ToString(), (int)id));
            }

        }

        #region Incoming packet methods
        /// <summary>
        /// Reads the reading count from byte 8 and copies each 2-byte reading, starting at byte 9,
        /// into the matching api_parameters entry of the A2D response slot. A count of 0 changes
        /// nothing. The slot's api_parameters must already hold at least as many entries as the
        /// count says.
        /// </summary>
        public override void Analyze_incoming_a2d_message(byte[] incoming_packet, int message_size, int packet_type, int message_id,
            int indication_byte_1, int indication_byte_2)
        {
            int reading_number = incoming_packet[API_MSG_TYPE_A2D_INDEX_A2D_READING_NUMBER];

            for (int i = 0; i < reading_number; i++)
            {
                // The slot index comes from Manager.Get_api_message_id("A2d", Robot) and is looked
                // up again on every iteration. Reading i is converted from bytes 9 + 2*i and 10 +
                // 2*i.
                Response_info[Manager.Get_api_message_id("A2d", GlobalVariables.DeviceType.Robot)].
                    api_parameters[i].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_A2D_INDEX_A2D_READINGS + i * 2);
            }
        }
        #endregion Incomong packet methods
    }
}
