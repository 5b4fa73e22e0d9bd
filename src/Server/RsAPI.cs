/*
 * Sets up the RS robot's protocol layer as one shared object. Instance creates or reconfigures it
 * and loads the EEPROM string and parameter tables. The constructor sizes Response_info so it can
 * be indexed by message id, and Build_api_messages lists the commands and parameters offered for
 * this robot. The keep-alive and sleep-counter overrides pass fixed MiscellaneousType numbers to
 * the base class, so in these enums the numeric values matter, not the order.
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
    public partial class RsAPI
    {
        /// <summary>
        /// Volatile so the unlocked null check in Instance sees a fully constructed object
        /// published by another thread.
        /// </summary>
        private static volatile RsAPI instance;

        /// <summary>
        /// The first call builds the object under lockObj, with a second null check so two racing
        /// threads build only one. Later calls keep it and only switch its connection type and
        /// port.
        /// </summary>
        public static RsAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new RsAPI(connection_type, com_port);
                    }
                }
            }
            else
            {
                instance.Set_Connection_Type(connection_type, com_port);
            }

            if (Manager.Robot_info.Robot_type != GlobalVariables.RobotType.RS_robot) // the same robot found again keeps what was read from it
            {
                // Names map to their numeric ids, e.g. API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER to
                // 1. Enum.GetValues returns values in numeric order, so the parameter list starts
                // at DATE_1 (32), and DEBUG_MISC_BITMAP (55) falls between TIME_10 (51) and
                // BATTERY_VOLTAGE_1 (62) rather than first as declared.
                GlobalVariables.Eeprom_string_dictionary = Enum.GetValues(typeof(EepromStringId)).Cast<EepromStringId>().ToDictionary(id => id.ToString(), id => (int)id);
                GlobalVariables.Eeprom_param_values = Enum.GetValues(typeof(EepromParameterId)).Cast<EepromParameterId>().Select(id => new GlobalVariables.APIEepromParameterType(id.ToString(), (int)id)).ToList();
            }
            return instance;
        }

        public RsAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) 
            : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RS_robot, com_port)
        {
            // Direct construction also replaces the shared object, so Instance returns this one
            // afterwards.
            instance = this;

            // Adds one entry for each id from 0 to the largest ApiMessageId value, gaps included;
            // a largest value of 10 gives 11 entries. Indexing Response_info by message id relies
            // on the list being empty before this loop.
            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max(); i++)
            {
                GlobalVariables.ResponseInfoType response_info_i = new GlobalVariables.ResponseInfoType();
                response_info_i.api_message_id = i;
                Response_info.Add(response_info_i);
            }
        }

        /// <summary>
        /// Rebuilds ApiMessages from scratch on each call, so earlier lists are replaced, not
        /// appended to. Each command's name and id come from the same enum member, which keeps the
        /// two in step.
        /// </summary>
        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            ApiMessages = new List<GlobalVariables.ApiMessageCommandType>();

            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.A2d.ToString(), (int)ApiMessageId.A2d, Enum.GetNames(typeof(A2dIndex)).ToList()));
            // Bit has two levels: Normal takes its sub-commands from get_bit_command, and Failure
            // takes one byte picked from BitFailureType, whose names and numeric values are passed
            // as parallel lists.
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Bit.ToString(), (int)ApiMessageId.Bit, null, null,
                new List<GlobalVariables.ApiMessageCommandType>()
                {
                    new GlobalVariables.ApiMessageCommandType(GlobalVariables.BITType.Normal.ToString(), (int)GlobalVariables.BITType.Normal, null, null, get_bit_command()),
                    new GlobalVariables.ApiMessageCommandType(GlobalVariables.BITType.Failure.ToString(), (int)GlobalVariables.BITType.Failure, null,
                        new List<GlobalVariables.ApiMessageParameterType>()
                        {
                            new GlobalVariables.ApiMessageParameterType("failure_test", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(BitFailureType)).ToList(), Enum.GetValues(typeof(BitFailureType)).Cast<int>().ToList())
                        })
                }));
            // Commands given only a name and id carry no parameters, as do the five added after
            // Factory_default.
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Dummy.ToString(), (int)ApiMessageId.Dummy));
            // Factory_default takes one byte picked from FactoryDefaultType, again with names and
            // values as parallel lists from the same enum.
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Factory_default.ToString(), (int)ApiMessageId.Factory_default, null,
                new List<GlobalVariables.ApiMessageParameterType>()
                {
                    new GlobalVariables.ApiMessageParameterType("Factory_default", GlobalVariables.ApiMessageParameterType.ParameterType.Byte, GlobalVariables.ApiMessageParameterType.ParameterOptions.List, Enum.GetNames(typeof(FactoryDefaultType)).ToList(), Enum.GetValues(typeof(FactoryDefaultType)).Cast<int>().ToList(), 0, 1, 5)
                }));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Robot_configuration.ToString(), (int)ApiMessageId.Robot_configuration));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Reset.ToString(), (int)ApiMessageId.Reset));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Charge_prepare.ToString(), (int)ApiMessageId.Charge_prepare));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Final_test_enable.ToString(), (int)ApiMessageId.Final_test_enable));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.rom_memory_test.ToString(), (int)ApiMessageId.rom_memory_test));

            return ApiMessages;
        }

        /// <summary>
        /// The parameter_id argument is ignored; the base class always receives
        /// connector_communication_keep_alive (28).
        /// </summary>
        public override void Robot_connector_keep_alive(int parameter_id = 0)
        {
            base.Robot_connector_keep_alive((int)MiscellaneousType.connector_communication_keep_alive);
        }

        public override void Robot_reset_sleep_counter(int parameter_id = 0)
        {
            // The argument is ignored here too; the base class always receives reset_sleep_counter
            // (71).
            base.Robot_reset_sleep_counter((int)MiscellaneousType.reset_sleep_counter);
        }

        /// <summary>
        /// RK's sub-type numbering plus final_test_beep (Manager resolves these names on the robot class)
        /// </summary>
        public enum MiscellaneousType
        {
            /// <summary>
            /// Values are explicit and have gaps (5, 6, 8, 20, 22 and others are absent). The int
            /// value is what reaches the base class, so renumbering a member changes the sub-type
            /// number used.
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
            /// <summary>
            /// Sent by Robot_connector_keep_alive.
            /// </summary>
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
            /// <summary>
            /// Sent by Robot_reset_sleep_counter.
            /// </summary>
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
            eeprom_param_number = 1,
            eeprom_string_number = 2
        }

        /// <summary>
        /// The parameters the robot's EEPROM list keeps (Instance): the debug bitmap and the battery run-time log's columns (RsAPI.Protocol.cs)
        /// </summary>
        public enum EepromParameterId
        {
            /// <summary>
            /// Declaration order does not carry into the list Instance builds, which follows
            /// numeric order.
            /// </summary>
            API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP = 55,
            /// <summary>
            /// Each battery log field has ten consecutive ids: DATE 32–41, TIME 42–51,
            /// BATTERY_VOLTAGE 62–71, OPERATION_TIME 97–106 and BATTERY_CAPACITY 131–140. Entry n
            /// is the field's first id plus n − 1, e.g. TIME_3 = 42 + 2 = 44.
            /// </summary>
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_1 = 32,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_2 = 33,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_3 = 34,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_4 = 35,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_5 = 36,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_6 = 37,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_7 = 38,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_8 = 39,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_9 = 40,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_10 = 41,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_1 = 42,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_2 = 43,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_3 = 44,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_4 = 45,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_5 = 46,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_6 = 47,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_7 = 48,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_8 = 49,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_9 = 50,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_10 = 51,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_1 = 62,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_2 = 63,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_3 = 64,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_4 = 65,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_5 = 66,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_6 = 67,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_7 = 68,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_8 = 69,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_9 = 70,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_10 = 71,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_1 = 97,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_2 = 98,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_3 = 99,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_4 = 100,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_5 = 101,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_6 = 102,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_7 = 103,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_8 = 104,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_9 = 105,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_10 = 106,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_1 = 131,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_2 = 132,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_3 = 133,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_4 = 134,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_5 = 135,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_6 = 136,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_7 = 137,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_8 = 138,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_9 = 139,
            API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_10 = 140
        }

        /// <summary>
        /// String ids the eeprom string decoder copies into Robot_info (RsAPI.Incoming.cs)
        /// </summary>
        public enum EepromStringId
        {
            /// <summary>
            /// These values match the hard-coded parameter positions in
            /// Analyze_incoming_eeprom_string_get_message, so changing one means changing the
            /// matching index there as well.
            /// </summary>
            API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME = 0,
            API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER = 1,
            API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER = 2
        }
    }
}
