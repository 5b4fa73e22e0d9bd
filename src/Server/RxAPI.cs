using System;
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    /// <summary>
    /// RX robot: speaks the short frames of the RS robot (replies decoded by the RobotAPI decoders)
    /// </summary>
    public class RxAPI : RobotAPI
    {
        private static volatile RxAPI instance;
        private static readonly object lockObj = new object();

        public static RxAPI Instance(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new RxAPI(connection_type, com_port);
                    }
                }
            }
            else
            {
                instance.Set_Connection_Type(connection_type, com_port);
            }

            if (Manager.Robot_info.Robot_type != GlobalVariables.RobotType.RX_robot) // the same robot found again keeps what was read from it
            {
                GlobalVariables.Eeprom_string_dictionary = Enum.GetValues(typeof(EepromStringId)).Cast<EepromStringId>().ToDictionary(id => id.ToString(), id => (int)id);
                GlobalVariables.Eeprom_param_values = Enum.GetValues(typeof(EepromParameterId)).Cast<EepromParameterId>().Select(id => new GlobalVariables.APIEepromParameterType(id.ToString(), (int)id)).ToList();
            }
            return instance;
        }

        public RxAPI(GlobalVariables.ConnectionType connection_type, string com_port = null) 
            : base(connection_type, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RX_robot, com_port)
        {
            instance = this;

            for (int i = 0; i <= Enum.GetValues(typeof(ApiMessageId)).Cast<int>().Max(); i++)
            {
                GlobalVariables.ResponseInfoType response_info_i = new GlobalVariables.ResponseInfoType();
                response_info_i.api_message_id = i;
                Response_info.Add(response_info_i);
            }
        }

        public override List<GlobalVariables.ApiMessageCommandType> Build_api_messages()
        {
            ApiMessages = new List<GlobalVariables.ApiMessageCommandType>();

            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.A2d.ToString(), (int)ApiMessageId.A2d));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Dummy.ToString(), (int)ApiMessageId.Dummy));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Robot_configuration.ToString(), (int)ApiMessageId.Robot_configuration));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Reset.ToString(), (int)ApiMessageId.Reset));
            ApiMessages.Add(new GlobalVariables.ApiMessageCommandType(ApiMessageId.Miscellaneous.ToString(), (int)ApiMessageId.Miscellaneous, Enum.GetNames(typeof(MiscellaneousType)).ToList()));

            return ApiMessages;
        }

        public override void Robot_connector_keep_alive(int parameter_id = 0)
        {
            base.Robot_connector_keep_alive((int)MiscellaneousType.connector_communication_keep_alive);
        }

        public override void Robot_reset_sleep_counter(int parameter_id = 0)
        {
            base.Robot_reset_sleep_counter((int)MiscellaneousType.reset_sleep_counter);
        }

        public override void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            base.Analyze_incoming_eeprom_string_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
            Manager.Robot_info.Robot_serial_number = Response_info[9].api_parameters[1].parameter_string;
            Manager.Robot_info.Mainboard_serial_number = Response_info[9].api_parameters[2].parameter_string;
            Manager.Robot_info.Mainboard_version_name = Response_info[9].api_parameters[0].parameter_string;
        }

        /// <summary>
        /// Same numbering as RsAPI.ApiMessageId: message names are resolved through the robot device class
        /// </summary>
        public enum ApiMessageId
        {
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
            eeprom_param_number = 1,
            eeprom_string_number = 2
        }

        public enum EepromParameterId
        {
            API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP = 55
        }

        public enum EepromStringId
        {
            API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME = 0,
            API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER = 1,
            API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER = 2
        }

        public enum ExternalDataType
        {
            none = 0,
            current_date_and_time = 1,
            multimeter_current = 2
        }

        public enum FakeButtonPressType
        {
            button_ok = 0,
            button_stop = 1,
        }

        /// <summary>
        /// Bit names listed for this robot type (Manager.Get_robot_bits); the RS list
        /// </summary>
        public enum BitNormalType
        {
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
    }
}
