/*
 * Holds the single RcAPI object and the lookup data it uses. Instance creates that object on first
 * use, or re-points its connection on later calls. It rebuilds the global EEPROM string and
 * parameter tables from the enums here whenever the robot type recorded in Manager is not RC. The
 * constructor hands the RC device and robot types to the base class and adds one response slot to
 * Response_info for each number from 0 up to the highest ApiMessageId. The enums fix the numbers
 * the robot uses for messages, miscellaneous sub-types, EEPROM parameters and strings, built-in
 * tests and calibrations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public partial class RcAPI
    {
        /// <summary>
        /// Volatile so that the unlocked null check in Instance sees a fully published reference
        /// once another thread has assigned it under the lock.
        /// </summary>
        private static volatile RcAPI instance;

        /// <summary>
        /// Returns the field itself rather than a copy, so changing an element changes the headings
        /// seen by every caller.
        /// </summary>
        public override string[] Lawn_options_table_columns { get { return lawn_options_table_columns; } }

        /// <summary>
        /// Eleven headings; apart from Zone and State, their names match groups of
        /// EepromParameterId members (AREA, LEVEL, MOW_CYCLE_INTERVAL, YES_NO_OPTION, OPTION_1,
        /// NUMBER_1, NUMBER_2, ENABLE_PROGRAM, OPTION_2).
        /// </summary>
        string[] lawn_options_table_columns = {
            "Zone", "State", "Area", "Level", "Mow Cycle Interval", "Yes/No Option", "Option 1", "Number 1", "Number 2", "Program", "Option 2"
        };

        /// <summary>
        /// Both properties hand out the shared static arrays, indexed by area in square meters, so
        /// both have 10001 entries.
        /// </summary>
        public override string[] Zone_area_name_in_meters { get { return zone_area_name_in_meters; } }
        public override string[] Zone_area_name_in_feet { get { return zone_area_name_in_feet; } }

        // A zone's area as the robot keeps it, in square meters up to 10000 (Convert_area_robot_to_pc shows a larger one as the first)
        static readonly string[] zone_area_name_in_meters = Enumerable.Range(0, 10001).Select(area => area + " m²").ToArray();
        /// <summary>
        /// Index is still square meters; each is multiplied by 10.7639 ft² per m² and rounded to a
        /// whole number, e.g. index 1 gives 10.7639, shown as "11 ft²", and index 100 gives
        /// 1076.39, shown as "1076 ft²".
        /// </summary>
        static readonly string[] zone_area_name_in_feet = Enumerable.Range(0, 10001).Select(area => Math.Round(area * 10.7639) + " ft²").ToArray();
        /// <summary>
        /// Taken only while the first instance is being created; later calls to Instance do not
        /// lock.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Callers get the shared object here; the connection arguments are used to construct it
        /// the first time and are applied through Set_Connection_Type on later calls.
        /// </summary>
        public static RcAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    // Checked again under the lock because another thread may have created the
                    // instance between the first check and taking the lock.
                    if (instance == null)
                    {
                        instance = new RcAPI(connection_type, com_port);
                    }
                }
            }
            else
            {
                // Not called after creation in the branch above, since the constructor already
                // passes the connection type and port to the base class.
                instance.Set_Connection_Type(connection_type, com_port);
            }

            if (Manager.Robot_info.Robot_type != GlobalVariables.RobotType.RC_robot) // the same robot found again keeps what was read from it
            {
                // Maps each EepromStringId name to its number, e.g.
                // "API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER" to 1; it replaces any dictionary held
                // before.
                GlobalVariables.Eeprom_string_dictionary = Enum.GetValues(typeof(EepromStringId)).Cast<EepromStringId>().ToDictionary(id => id.ToString(), id => (int)id);
                // Enum.GetValues returns members sorted by value, not in declaration order, so
                // this list starts with API_EEPROM_PARAM_ID_ENABLE_ZONE_A (6) and ends with the
                // schedule entry for subzone 4 (515).
                GlobalVariables.Eeprom_param_values = Enum.GetValues(typeof(EepromParameterId)).Cast<EepromParameterId>().Select(id => new GlobalVariables.APIEepromParameterType(id.ToString(), (int)id)).ToList();
            }
            // Returned on every call, whether it was created here or only reconfigured.
            return instance;
        }

        /// <summary>
        /// Fixes the device as a robot of type RC_robot for the base class; only the connection
        /// type and port come from the caller.
        /// </summary>
        public RcAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) 
            : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RC_robot, com_port)
        {
            // Set here as well, so an RcAPI built directly with new also becomes the object that
            // Instance returns.
            instance = this;

            // Inclusive upper bound: the highest id is rom_memory_test = 34, so 35 entries are
            // added, numbered 0 to 34. Each entry's api_message_id equals its loop index, e.g.
            // entry 9 is Eeprom_string_get, the slot the string decoder reads.
            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max(); i++)
            {
                GlobalVariables.ResponseInfoType response_info_i = new GlobalVariables.ResponseInfoType();
                response_info_i.api_message_id = i;
                Response_info.Add(response_info_i);
            }
        }

        /// <summary>
        /// Same numbering as RsAPI.ApiMessageId: message names are resolved through the robot device class
        /// </summary>
        public enum ApiMessageId
        {
            /// <summary>
            /// Later members number on from 1 without gaps: Miscellaneous is 22 and rom_memory_test
            /// is 34. Number 0 has no member, yet it still gets a response slot.
            /// </summary>
            A2d=1,
            Telemetry,
            Bit,
            Acknowledge,
            Dummy,
            Eeprom_param_get,
            Eeprom_param_set,
            Factory_default,
            Eeprom_string_get,
            Menu_place_set,
            Fake_button_press,
            Eeprom_param_get_default,
            Final_test_enable,
            Reset,
            Robot_configuration,
            Sleep,
            Charge_prepare,
            Charge_exit,
            Mow_motor,
            Drive_navigation,
            Automatic_operation,
            Miscellaneous,
            eeprom_string_set,
            drive_motor,
            eeprom_params_get,
            remote_control,
            user_message,
            special_information,
            external_data,
            eeprom_default_params_get,
            eeprom_params_set,
            eeprom_params_get_1,
            robot_operation_information_get,
            rom_memory_test
        }

        /// <summary>
        /// RK's sub-type numbering plus final_test_beep
        /// </summary>
        public enum MiscellaneousType
        {
            /// <summary>
            /// Numbers are explicit and leave gaps (5, 6, 8, 20, 22, 24, 25, 31, 55, 58), so
            /// casting one of these gives a value with no name.
            /// </summary>
            Ds_near_by = 1,
            Vb_on_off = 2,
            eeprom_param_id_number = 3,
            mainboard_current_consumption = 4,
            drive_configuration = 7,
            bluetooth_operation_mode_set = 9,
            zone_remove = 10,
            robot_state = 11,
            anti_theft_lock_deactivate = 12,
            weekly_program = 13,
            user_message_clear = 14,
            bluetooth_mainboard_serial_number = 15,
            bluetooth_device_name = 16,
            bluetooth_test = 17,
            zones_information = 18,
            marker_information = 19,
            bluetooth_final_test = 21,
            menu_main_menu_display = 23,
            bluetooth_robot_device_info = 26,
            bluetooth_robot_mac_address = 27,
            connector_communication_keep_alive = 28,
            eeprom_params_check_default = 29,
            charge_disable = 30,
            rom_memory_partition_crc = 32,
            menu_place_id_get = 33,
            inactive_time_set = 34,
            inactive_time_set_default = 35,
            charge_test = 36,
            bumper_fake_event = 37,
            gsm_on_off = 38,
            misc_information = 39,
            coprocessor_set_baud_rate = 40,
            coprocessor_set_wire_settings = 41,
            coprocessor_get_wire_settings = 42,
            coprocessor_get_wire_version = 43,
            coprocessor_set_wire_debug_mode = 44,
            coprocessor_set_wire_signal_type = 45,
            coprocessor_signal_type_control_on_off = 46,
            coprocessor_set_periodic_wire_data_message = 47,
            coprocessor_get_short_wire_data = 48,
            coprocessor_get_all_wire_data = 49,
            bluetooth_learn_remote_control = 50,
            send_free_text = 51,
            bit_stop_test = 52,
            get_status = 53,
            get_wire_history_frequencies_table = 54,
            coprocessor_wire_get_short_wire_data = 56,
            power_suply_2_on_off = 57,
            audio_test = 59,
            spiral_scan_mode = 60,
            weekly_program_set = 61,
            bit_dump_output_array = 62,
            perform_kill_switch = 63,
            turn_on_buzzer = 64,
            gsm_uart_test = 65,
            mobile_app_remote_com_enable = 66,
            get_last_operation_data = 67,
            system_economic_mode = 68,
            robozone_set_signal_type = 69,
            robozone_get_parameters = 70,
            reset_sleep_counter = 71,
            set_subzone_entry_point_distance = 72,
            enable_disable_debug = 73,
            reset_uart = 74,
            development = 75,
            coprocessor_sensors_mode_control = 76,
            sd_card_manage = 77,
            enable_disable_usb_debug = 78,
            Get_bit_results = 79,
            final_test_beep = 80,
        }

        public enum MiscellaneousEepromParameterType
        {
            /// <summary>
            /// Only these two numbers are defined here; any other value cast to this type has no
            /// name.
            /// </summary>
            eeprom_param_number = 1,
            eeprom_string_number = 2
        }

        /// <summary>
        /// The parameters the robot's EEPROM list keeps (Instance). Besides the debug bitmap, those that the lawn-options
        /// table and info read (RcAPI.Commands.cs), named after the column or info field that shows them, in RkAPI's zone layout
        /// (MAIN, A, B, then the main zone's subzones 1 to 4)
        /// </summary>
        public enum EepromParameterId
        {
            /// <summary>
            /// Ids are listed by table column, not by number, so the values jump around; code must
            /// use the member names, not positions or offsets.
            /// </summary>
            API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP = 55,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN = 199,
            API_EEPROM_PARAM_ID_AREA_ZONE_A = 200,
            API_EEPROM_PARAM_ID_AREA_ZONE_B = 201,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_1 = 202,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_2 = 203,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_3 = 204,
            API_EEPROM_PARAM_ID_AREA_ZONE_MAIN_SUBZONE_4 = 205,
            API_EEPROM_PARAM_ID_LEVEL_ZONE_MAIN = 226,
            API_EEPROM_PARAM_ID_LEVEL_ZONE_A = 227,
            API_EEPROM_PARAM_ID_LEVEL_ZONE_B = 228,
            API_EEPROM_PARAM_ID_LEVEL_ZONE_MAIN_SUBZONE_1 = 229,
            API_EEPROM_PARAM_ID_LEVEL_ZONE_MAIN_SUBZONE_2 = 230,
            API_EEPROM_PARAM_ID_LEVEL_ZONE_MAIN_SUBZONE_3 = 231,
            API_EEPROM_PARAM_ID_LEVEL_ZONE_MAIN_SUBZONE_4 = 232,
            /// <summary>
            /// Mow cycle interval, yes/no option and option 2 have ids only for MAIN, A and B, with
            /// no subzone entries.
            /// </summary>
            API_EEPROM_PARAM_ID_MOW_CYCLE_INTERVAL_ZONE_MAIN = 147,
            API_EEPROM_PARAM_ID_MOW_CYCLE_INTERVAL_ZONE_A = 148,
            API_EEPROM_PARAM_ID_MOW_CYCLE_INTERVAL_ZONE_B = 149,
            API_EEPROM_PARAM_ID_YES_NO_OPTION_ZONE_MAIN = 291,
            API_EEPROM_PARAM_ID_YES_NO_OPTION_ZONE_A = 292,
            API_EEPROM_PARAM_ID_YES_NO_OPTION_ZONE_B = 293,
            API_EEPROM_PARAM_ID_OPTION_1_ZONE_MAIN = 305,
            API_EEPROM_PARAM_ID_OPTION_1_ZONE_A = 306,
            API_EEPROM_PARAM_ID_OPTION_1_ZONE_B = 307,
            API_EEPROM_PARAM_ID_OPTION_1_ZONE_MAIN_SUBZONE_1 = 449,
            API_EEPROM_PARAM_ID_OPTION_1_ZONE_MAIN_SUBZONE_2 = 450,
            API_EEPROM_PARAM_ID_OPTION_1_ZONE_MAIN_SUBZONE_3 = 451,
            API_EEPROM_PARAM_ID_OPTION_1_ZONE_MAIN_SUBZONE_4 = 452,
            /// <summary>
            /// NUMBER_1 for MAIN (272) does not sit next to the A, B and subzone ids (408 to 413),
            /// so its ids cannot be found by adding to the MAIN id.
            /// </summary>
            API_EEPROM_PARAM_ID_NUMBER_1_ZONE_MAIN = 272,
            API_EEPROM_PARAM_ID_NUMBER_1_ZONE_A = 408,
            API_EEPROM_PARAM_ID_NUMBER_1_ZONE_B = 409,
            API_EEPROM_PARAM_ID_NUMBER_1_ZONE_MAIN_SUBZONE_1 = 410,
            API_EEPROM_PARAM_ID_NUMBER_1_ZONE_MAIN_SUBZONE_2 = 411,
            API_EEPROM_PARAM_ID_NUMBER_1_ZONE_MAIN_SUBZONE_3 = 412,
            API_EEPROM_PARAM_ID_NUMBER_1_ZONE_MAIN_SUBZONE_4 = 413,
            API_EEPROM_PARAM_ID_NUMBER_2_ZONE_MAIN = 484,
            API_EEPROM_PARAM_ID_NUMBER_2_ZONE_A = 485,
            API_EEPROM_PARAM_ID_NUMBER_2_ZONE_B = 486,
            API_EEPROM_PARAM_ID_NUMBER_2_ZONE_MAIN_SUBZONE_1 = 487,
            API_EEPROM_PARAM_ID_NUMBER_2_ZONE_MAIN_SUBZONE_2 = 488,
            API_EEPROM_PARAM_ID_NUMBER_2_ZONE_MAIN_SUBZONE_3 = 489,
            API_EEPROM_PARAM_ID_NUMBER_2_ZONE_MAIN_SUBZONE_4 = 490,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN = 295,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_A = 296,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_B = 297,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_1 = 298,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_2 = 299,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_3 = 300,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_ZONE_MAIN_SUBZONE_4 = 301,
            API_EEPROM_PARAM_ID_OPTION_2_ZONE_MAIN = 478,
            API_EEPROM_PARAM_ID_OPTION_2_ZONE_A = 479,
            API_EEPROM_PARAM_ID_OPTION_2_ZONE_B = 480,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_SCHEDULE_ZONE_MAIN = 509,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_SCHEDULE_ZONE_A = 510,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_SCHEDULE_ZONE_B = 511,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_SCHEDULE_ZONE_MAIN_SUBZONE_1 = 512,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_SCHEDULE_ZONE_MAIN_SUBZONE_2 = 513,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_SCHEDULE_ZONE_MAIN_SUBZONE_3 = 514,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM_SCHEDULE_ZONE_MAIN_SUBZONE_4 = 515,
            /// <summary>
            /// There is no ENABLE_ZONE_MAIN member: the enable flags start at zone A (6) and run
            /// through subzone 4 (11).
            /// </summary>
            API_EEPROM_PARAM_ID_ENABLE_ZONE_A = 6,
            API_EEPROM_PARAM_ID_ENABLE_ZONE_B = 7,
            API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_1 = 8,
            API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_2 = 9,
            API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_3 = 10,
            API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_4 = 11,
            API_EEPROM_PARAM_ID_ENABLE_PROGRAM = 290,
            API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAYS = 233,
            API_EEPROM_PARAM_ID_ENABLE_INACTIVE_TIME_1 = 311,
            API_EEPROM_PARAM_ID_ENABLE_INACTIVE_TIME_2 = 312,
            API_EEPROM_PARAM_ID_INACTIVE_TIME_FROM_1 = 79,
            API_EEPROM_PARAM_ID_INACTIVE_TIME_FROM_2 = 80,
            API_EEPROM_PARAM_ID_INACTIVE_TIME_TO_1 = 81,
            API_EEPROM_PARAM_ID_INACTIVE_TIME_TO_2 = 82
        }

        /// <summary>
        /// String ids the eeprom string decoder copies into Robot_info (RcAPI.Incoming.cs)
        /// </summary>
        public enum EepromStringId
        {
            /// <summary>
            /// These values match the positions the string decoder reads from the Eeprom_string_get
            /// response: 0 for the version name, 1 for the robot serial number and 2 for the
            /// mainboard serial number.
            /// </summary>
            API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME = 0,
            API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER = 1,
            API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER = 2
        }

        /// <summary>
        /// RC bits are the RS_robot rows of the BIT table (Robot_start_bit), so the names are RsAPI's
        /// </summary>
        public enum BitNormalType
        {
            /// <summary>
            /// Numbered from 0 by position, so calibrate_wire is 1, calibrate_tilt 5,
            /// test_bluetooth 21 and gsm_activate 25.
            /// </summary>
            none,
            calibrate_wire,
            calibrate_front_wheel,
            calibrate_bumper,
            calibrate_battery_voltage,
            calibrate_tilt,
            test_drive,
            test_mow,
            test_bumper,
            test_front_wheel_dropoff,
            test_tilt,
            test_humidity,
            test_ir,
            test_wire_on,
            test_wire_off,
            test_button,
            test_battery,
            test_gsm_email,
            test_ui,
            test_gsm_http,
            calibration_wire_maximal_signal,
            test_bluetooth,
            calibration_battery_current_1,
            calibration_battery_current_2,
            test_floater,
            gsm_activate,
        }

        /// <summary>
        /// Calibration bit ids asked with bit type 2 (Get_calibrations_state)
        /// </summary>
        public enum RobotCalibration
        {
            /// <summary>
            /// A separate numbering from BitNormalType: Tilt is 2 here but calibrate_tilt is 5
            /// there, and Wire is 5 here but calibrate_wire is 1, so values must not be cast
            /// between the two enums.
            /// </summary>
            Tilt = 2,
            Bumper = 4,
            Wire = 5
        }
    }
}
