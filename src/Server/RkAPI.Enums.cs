/*
 * Declares the integer codes, nested in the partial RkAPI class, that name message kinds,
 * parameter ids, result positions and display modes; nothing here computes with them, so each
 * number is a fixed contract and changing one changes what that name means. Many features come as
 * pairs, an Index enum and a Parameters or ParameterId enum, and the pairs do not always share
 * numbering, so converting between them must go by member name rather than by casting the integer.
 * Some enums start at 0 and others at 1, and several leave gaps, so none should be treated as a
 * dense range unless its own values show it.
 */
using System.Net.Sockets;
using System.IO.Ports;
using System.Timers;

namespace Server
{
    public partial class RkAPI : RobotAPI
    {
		/// <summary>
		/// Zero means no external data, so a default-initialised field of this type already reads
		/// as none; the two real kinds follow at 1 and 2.
		/// </summary>
		public enum ExternalDataType
        {
            none = 0,
            current_date_and_time = 1,
            multimeter_current = 2
        }

		/// <summary>
		/// The source connector is 0, so an unset value of this type selects the connector rather
		/// than Bluetooth.
		/// </summary>
		public enum UARTRxSourceType
		{
			Source_connector = 0,
			Bluetooth_connector = 1
		}

		/// <summary>
		/// The codes are sparse: 5, 6, 8, 20, 22, 24, 25, 31, 55 and 58 have no member, so looping
		/// from the lowest to the highest number yields values with no name; Enum.GetValues returns
		/// only the declared ones.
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
		}

		/// <summary>
		/// Holds the same two names and values as MiscellaneousBatteryCurrentCalibrationIndex, so a
		/// value cast from one to the other keeps its meaning.
		/// </summary>
		public enum MiscellaneousBatteryCurrentCalibration
		{
			battery_low_current_calibration = 1,
			battery_high_current_calibration = 2
		}

		public enum MiscellaneousBatteryCurrentCalibrationIndex
		{
			battery_low_current_calibration = 1,
			battery_high_current_calibration = 2
		}

		/// <summary>
		/// Numbers the four readings from 1 with each low reading before its high one; value 4 here
		/// has no counterpart in MiscellaneousBatteryCurrentIndex, which stops at 3.
		/// </summary>
		public enum MiscellaneousBatteryCurrent
		{
			battery_low_current_filtered = 1,
			battery_high_current_filtered = 2,
			battery_low_current = 3,
			battery_high_current = 4
		}

		/// <summary>
		/// Zero-based, with each high reading placed before its low one, so a position is not the
		/// MiscellaneousBatteryCurrent value minus one: battery_high_current is 4 there and 2 here,
		/// and battery_high_current_filtered is 2 there and 0 here.
		/// </summary>
		public enum MiscellaneousBatteryCurrentIndex
		{
			battery_high_current_filtered = 0,
			battery_low_current_filtered = 1,
			battery_high_current = 2,
			battery_low_current = 3
		}

		/// <summary>
		/// Entry 0 is a placeholder and the real string ids run without gaps from 1 to 17, so a
		/// meaningful id lies in 1..17.
		/// </summary>
		public enum EepromStringId
		{
			API_EEPROM_STRING_ID_DUMMY = 0,
			API_EEPROM_STRING_ID_MAINBOARD_VERSION_NAME = 1,
			API_EEPROM_STRING_ID_ROBOT_SERIAL_NUMBER = 2,
			API_EEPROM_STRING_ID_MAINBOARD_SERIAL_NUMBER = 3,
			API_EEPROM_STRING_ID_GSM_EMAIL_SERVER_ADDRESS = 4,
			API_EEPROM_STRING_ID_GSM_EMAIL_USER_ADDRESS = 5,
			API_EEPROM_STRING_ID_GSM_EMAIL_USER_NAME = 6,
			API_EEPROM_STRING_ID_GSM_EMAIL_USER_PASSWORD = 7,
			API_EEPROM_STRING_ID_GSM_EMAIL_CLIENT_ADDRESS = 8,
			API_EEPROM_STRING_ID_GSM_GPRS_APN = 9,
			API_EEPROM_STRING_ID_GSM_GPRS_LOGIN_USER = 10,
			API_EEPROM_STRING_ID_GSM_GPRS_LOGIN_PASSWORD = 11,
			API_EEPROM_STRING_ID_GSM_HTTP_SERVER_ADDRESS = 12,
			API_EEPROM_STRING_ID_GSM_EMAIL_PORT_NUMBER = 13,
			API_EEPROM_STRING_ID_GSM_SIM_CARD_ID = 14,
			API_EEPROM_STRING_ID_MARKER_DS_ZONE_MAIN_MAC_ADDRESS = 15,
			API_EEPROM_STRING_ID_MARKER_DS_ZONE_A_MAC_ADDRESS = 16,
			API_EEPROM_STRING_ID_MARKER_DS_ZONE_B_MAC_ADDRESS = 17
		}

		/// <summary>
		/// Values 6 to 12 cover required mow time in the zone order main, A, B, then subzones 1 to
		/// 4, and the Zone_mow_time members that follow keep that same zone order.
		/// </summary>
		public enum MiscellaneousMiscInformationIndex
		{
			Charge_stage = 1,
			Automatic_operation_start_automatically = 2,
			Zone_get_next_active_zone = 3,
			Zone_active_ZONE_TYPE_ALL = 4,
			Program_next_active_time = 5,
			Program_mow_time_required_ZONE_MAIN_FALSE = 6,
			Program_mow_time_required_ZONE_A_FALSE = 7,
			Program_mow_time_required_ZONE_B_FALSE = 8,
			Program_mow_time_required_ZONE_MAIN_SUBZONE_1_FALSE = 9,
			Program_mow_time_required_ZONE_MAIN_SUBZONE_2_FALSE = 10,
			Program_mow_time_required_ZONE_MAIN_SUBZONE_3_FALSE = 11,
			Program_mow_time_required_ZONE_MAIN_SUBZONE_4_FALSE = 12,
			Zone_mow_time_zone_MAIN = 13,
			Zone_mow_time_zone_A = 14,
			Zone_mow_time_zone_B = 15,
			Zone_mow_time_zone_main_subzone_1 = 16,
			Zone_mow_time_zone_main_subzone_2 = 17,
			Zone_mow_time_zone_main_subzone_3 = 18,
			Zone_mow_time_zone_main_subzone_4 = 19,
			Automatic_operation_stop_reason = 20
		}

		/// <summary>
		/// This and the three single-member enums after it each define only the value 1, so any
		/// other number received for them has no name.
		/// </summary>
		public enum MiscellaneousBluetoothDeviceNameIndex
		{
			Operation_succeeded = 1
		}

		public enum MiscellaneousBluetoothDeviceNameParameters
		{
			device_name_set = 1
		}

		public enum MiscellaneousBluetoothFinalTestParameters
		{
			final_test = 1
		}

		public enum MiscellaneousBluetoothRobotMainboardNumberParameters
		{
			robot_mainboard_number_set = 1
		}

		/// <summary>
		/// Success is 1 and failure is 2; zero is not named, so a zero result matches neither
		/// member.
		/// </summary>
		public enum MiscellaneousBluetoothRobotMainboardSerialNumberIndex
		{
			Operation_succeeded = 1,
			Operation_failed = 2
		}

		public enum MiscellaneousBluetoothTest
		{
			marker_detect = 1,
			marker_mac_address = 1
		}

		public enum MiscellaneousBluetoothTestIndex
		{
			marker_detect = 1,
			marker_mac_address = 1
		}

		/// <summary>
		/// The MAC address is the only member and is numbered 0, unlike the neighbouring
		/// single-member enums, which start at 1.
		/// </summary>
		public enum MiscellaneousBluetoothRobotMacAddress
		{
			mac_address = 0
		}

		public enum MiscellaneousBumperFakeEventParameters
		{
			sensor_state = 1
		}

		/// <summary>
		/// Same names and values as MiscellaneousDriveConfigurationParameters, so casting between
		/// the two keeps the meaning.
		/// </summary>
		public enum MiscellaneousDriveConfigurationIndex
		{
			gear_ratio = 1,
			motor_rpm_max = 2,
			wheel_type = 3,
			wheel_radius = 4
		}

		public enum MiscellaneousDriveConfigurationParameters
		{
			gear_ratio = 1,
			motor_rpm_max = 2,
			wheel_type = 3,
			wheel_radius = 4
		}

		public enum MiscellaneousDsNearbyType
		{
			ds_ir_detect = 1
		}

		public enum MiscellaneousEepromParameterType
		{
			eeprom_param_number = 1,
			eeprom_string_number = 2
		}

		public enum MiscellaneousEepromParamsCheckDefault
		{
			result = 1
		}

		/// <summary>
		/// Zero-based positions in the order start date, start time, stop time, stop reason.
		/// </summary>
		public enum MiscellaneousGetLastOperationDataIndex
		{
			automatic_operation_start_date = 0,
			automatic_operation_start_time = 1,
			automatic_operation_stop_time = 2,
			automatic_operation_stop_reason = 3
		}

		/// <summary>
		/// all uses 255, far above the per-type codes 1 and 2, so further per-type codes up to 254
		/// stay distinct from it.
		/// </summary>
		public enum MiscellaneousInactiveTimeSetDefaultParameters
		{
			all = 255,
			Inactive_day_default_type = 1,
			Inactive_time_default_type = 2
		}

		/// <summary>
		/// The day bitmap comes first at 1, then each slot is an enable, from, to triple; slot 2's
		/// members are slot 1's plus 3, for example Inactive_hour_to_slot_1 is 4 and
		/// Inactive_hour_to_slot_2 is 7.
		/// </summary>
		public enum MiscellaneousInactiveTimeSetParameters
		{
			Inactive_day_bitmap = 1,
			Inactive_hour_enable_slot_1 = 2,
			Inactive_hour_from_slot_1 = 3,
			Inactive_hour_to_slot_1 = 4,
			Inactive_hour_enable_slot_2 = 5,
			Inactive_hour_from_slot_2 = 6,
			Inactive_hour_to_slot_2 = 7
		}

		public enum MiscellaneousMainboardCurrentConsumption
		{
			mainboard_current_consumption = 1
		}

		/// <summary>
		/// Zero-based with the MAC address at 0, while MiscellaneousMarkerInformationParameters
		/// puts the MAC address at 1 and continues with enable flags and sensitivities instead of
		/// intensities, so the two enums do not map value for value.
		/// </summary>
		public enum MiscellaneousMarkerInformationIndex
		{
			Marker_mac_address = 0,
			Marker_function_bitmap = 1,
			Function_1_signal_intensity = 2,
			Function_2_signal_intensity = 3,
			Function_3_signal_intensity = 4
		}

		public enum MiscellaneousMarkerInformationParameters
		{
			mac_address = 1,
			function_1_enable = 2,
			function_2_enable = 3,
			function_3_enable = 4,
			function_ds_signal_sensitivity = 5,
			function_subzone_passage_enter_sensitivity = 6,
			function_subzone_passage_exit_sensitivity = 7
		}

		public enum MiscellaneousMenuPlaceIdGet
		{
			menu_place_id = 1
		}

		/// <summary>
		/// Same three values, 1 to 3 in the same order, as MiscellaneousMowConfigurationParameters,
		/// but the member names differ in spelling and case, so a conversion by name fails where a
		/// cast by value does not.
		/// </summary>
		public enum MiscellaneousMowConfigurationIndex
		{
			Motor_type = 1,
			Motor_RPM_max = 2,
			Odometer_poles_number = 3
		}

		public enum MiscellaneousMowConfigurationParameters
		{
			motor_type = 1,
			motor_rpm_max = 2,
			odometer_pole_number = 3
		}

		/// <summary>
		/// Members run without gaps from 1 to 13.
		/// </summary>
		public enum MiscellaneousRobotStateParameters
		{
			charge_source = 1,
			automatic_operation_during_edge = 2,
			automatic_operation_during_scan = 3,
			automatic_operation_during_ds_search = 4,
			mow_motor_active = 5,
			program_enable = 6,
			anti_theft_enable = 7,
			anti_theft_active = 8,
			system_mode = 9,
			one_time_setup_stage = 10,
			battery_capacity_percent = 11,
			program_next_depart_time = 12,
			automatic_operation_time = 13
		}

		/// <summary>
		/// Identical names and values to MiscellaneousRomMemoryPartitionCrcIndex.
		/// </summary>
		public enum MiscellaneousRomMemoryPartitionCrc
		{
			crc_result = 1,
			partition_index = 2
		}

		public enum MiscellaneousRomMemoryPartitionCrcIndex
		{
			crc_result = 1,
			partition_index = 2
		}

		/// <summary>
		/// Numbering diverges from MiscellaneousWeeklyProgramParameterId: program_enable is 2 here
		/// and 1 there, program_mow_cycle_time_zone_main is 12 here and 10 there, and
		/// program_inactive_legal is 4 here but 20 there, so map by name, never by a fixed offset.
		/// Program_inactive_day (1) and program_inactive_day (5) differ only in letter case; C#
		/// treats them as separate members with separate values.
		/// </summary>
		public enum MiscellaneousWeeklyProgramIndex
		{
			Program_inactive_day = 1,
			program_enable = 2,
			program_disable_reason = 3,
			program_inactive_legal = 4,
			program_inactive_day = 5,
			program_inactive_hours_slot_1_enable = 6,
			program_inactive_hours_slot_2_enable = 7,
			program_inactive_hours_slot_1_from = 8,
			program_inactive_hours_slot_1_to = 9,
			program_inactive_hours_slot_2_from = 10,
			program_inactive_hours_slot_2_to = 11,
			program_mow_cycle_time_zone_main = 12,
			program_mow_cycle_time_zone_a = 13,
			program_mow_cycle_time_zone_b = 14,
			program_zone_intensity_zone_main = 15,
			program_zone_intensity_zone_a = 16,
			program_zone_intensity_zone_b = 17,
			program_zone_intensity_zone_main_subzone_1 = 18,
			program_zone_intensity_zone_main_subzone_2 = 19,
			program_zone_intensity_zone_main_subzone_3 = 20,
			program_zone_intensity_zone_main_subzone_4 = 21
		}

		/// <summary>
		/// Runs from 1 to 20 without gaps; the seven intensity entries at 13 to 19 follow the zone
		/// order main, A, B, subzones 1 to 4, and program_inactive_legal comes last.
		/// </summary>
		public enum MiscellaneousWeeklyProgramParameterId
		{
			program_enable = 1,
			program_disable_reason = 2,
			program_inactive_day = 3,
			program_inactive_hours_slot_1_enable = 4,
			program_inactive_hours_slot_2_enable = 5,
			program_inactive_hours_slot_1_from = 6,
			program_inactive_hours_slot_1_to = 7,
			program_inactive_hours_slot_2_from = 8,
			program_inactive_hours_slot_2_to = 9,
			program_mow_cycle_time_zone_main = 10,
			program_mow_cycle_time_zone_a = 11,
			program_mow_cycle_time_zone_b = 12,
			program_zone_intensity_zone_main = 13,
			program_zone_intensity_zone_a = 14,
			program_zone_intensity_zone_b = 15,
			program_zone_intensity_zone_main_subzone_1 = 16,
			program_zone_intensity_zone_main_subzone_2 = 17,
			program_zone_intensity_zone_main_subzone_3 = 18,
			program_zone_intensity_zone_main_subzone_4 = 19,
			program_inactive_legal = 20
		}

		/// <summary>
		/// The time-count limits from 2 to 9 come in min/max pairs, each minimum even and its
		/// maximum the next number, for example wire_zero_time_count_min 6 and max 7;
		/// watchdog_reset_cause closes the list at 17.
		/// </summary>
		public enum MiscellaneousWireGetConfiguration
		{
			wire_analyzer_mode = 1,
			wire_peak_time_count_min = 2,
			wire_peak_time_count_max = 3,
			wire_in_time_count_min = 4,
			wire_in_time_count_max = 5,
			wire_zero_time_count_min = 6,
			wire_zero_time_count_max = 7,
			wire_one_time_count_min = 8,
			wire_one_time_count_max = 9,
			wire_sequence_bit_valid = 10,
			wire_sequence_in_bit_valid = 11,
			wire_in_filter_count_max = 12,
			wire_in_filter_count_valid = 13,
			wire_unknown_count_max = 14,
			wire_unknown_count = 15,
			wire_correlation_score = 16,
			watchdog_reset_cause = 17
		}

		/// <summary>
		/// Per-zone blocks of seven follow the order main, A, B, subzones 1 to 4 (areas 1 to 7,
		/// area maxima 25 to 31, intensity maxima 32 to 38, island flags 39 to 45). Per-subzone
		/// blocks of four start at 8, 12, 16 and 20, so subzone n sits at the block start plus n
		/// minus 1: subzone 3's exit marker id is 12 + 2 = 14.
		/// </summary>
		public enum MiscellaneousZonesInformationIndex
		{
			zone_main_area = 1,
			zone_a_area = 2,
			zone_b_area = 3,
			zone_main_subzone_1_area = 4,
			zone_main_subzone_2_area = 5,
			zone_main_subzone_3_area = 6,
			zone_main_subzone_4_area = 7,
			subzone_1_passage_entrance_marker_id = 8,
			subzone_2_passage_entrance_marker_id = 9,
			subzone_3_passage_entrance_marker_id = 10,
			subzone_4_passage_entrance_marker_id = 11,
			subzone_1_passage_exit_marker_id = 12,
			subzone_2_passage_exit_marker_id = 13,
			subzone_3_passage_exit_marker_id = 14,
			subzone_4_passage_exit_marker_id = 15,
			subzone_1_passage_entrance_marker_ignore = 16,
			subzone_2_passage_entrance_marker_ignore = 17,
			subzone_3_passage_entrance_marker_ignore = 18,
			subzone_4_passage_entrance_marker_ignore = 19,
			subzone_1_passage_length = 20,
			subzone_2_passage_length = 21,
			subzone_3_passage_length = 22,
			subzone_4_passage_length = 23,
			zone_main_subzone_number_max = 24,
			zone_main_area_max = 25,
			zone_a_area_max = 26,
			zone_b_area_max = 27,
			zone_main_subzone_1_area_max = 28,
			zone_main_subzone_2_area_max = 29,
			zone_main_subzone_3_area_max = 30,
			zone_main_subzone_4_area_max = 31,
			zone_main_intensity_max = 32,
			zone_a_intensity_max = 33,
			zone_b_intensity_max = 34,
			zone_main_subzone_1_intensity_max = 35,
			zone_main_subzone_2_intensity_max = 36,
			zone_main_subzone_3_intensity_max = 37,
			zone_main_subzone_4_intensity_max = 38,
			zone_main_perimeter_island_enable = 39,
			zone_a_perimeter_island_enable = 40,
			zone_b_perimeter_island_enable = 41,
			zone_main_subzone_1_perimeter_island_enable = 42,
			zone_main_subzone_2_perimeter_island_enable = 43,
			zone_main_subzone_3_perimeter_island_enable = 44,
			zone_main_subzone_4_perimeter_island_enable = 45,
			program_interval_every_two_days_zone_area_max = 46,
			program_zones_intensity = 47,
			scan_in_motion_zones_performance = 48,
			scan_in_motion_zones_enable = 49
		}

		/// <summary>
		/// Same numbering as MiscellaneousZonesInformationIndex, 1 to 49, so a cast between the two
		/// keeps the name.
		/// </summary>
		public enum MiscellaneousZonesInformationParameters
		{
			zone_main_area = 1,
			zone_a_area = 2,
			zone_b_area = 3,
			zone_main_subzone_1_area = 4,
			zone_main_subzone_2_area = 5,
			zone_main_subzone_3_area = 6,
			zone_main_subzone_4_area = 7,
			subzone_1_passage_entrance_marker_id = 8,
			subzone_2_passage_entrance_marker_id = 9,
			subzone_3_passage_entrance_marker_id = 10,
			subzone_4_passage_entrance_marker_id = 11,
			subzone_1_passage_exit_marker_id = 12,
			subzone_2_passage_exit_marker_id = 13,
			subzone_3_passage_exit_marker_id = 14,
			subzone_4_passage_exit_marker_id = 15,
			subzone_1_passage_entrance_marker_ignore = 16,
			subzone_2_passage_entrance_marker_ignore = 17,
			subzone_3_passage_entrance_marker_ignore = 18,
			subzone_4_passage_entrance_marker_ignore = 19,
			subzone_1_passage_length = 20,
			subzone_2_passage_length = 21,
			subzone_3_passage_length = 22,
			subzone_4_passage_length = 23,
			zone_main_subzone_number_max = 24,
			zone_main_area_max = 25,
			zone_a_area_max = 26,
			zone_b_area_max = 27,
			zone_main_subzone_1_area_max = 28,
			zone_main_subzone_2_area_max = 29,
			zone_main_subzone_3_area_max = 30,
			zone_main_subzone_4_area_max = 31,
			zone_main_intensity_max = 32,
			zone_a_intensity_max = 33,
			zone_b_intensity_max = 34,
			zone_main_subzone_1_intensity_max = 35,
			zone_main_subzone_2_intensity_max = 36,
			zone_main_subzone_3_intensity_max = 37,
			zone_main_subzone_4_intensity_max = 38,
			zone_main_perimeter_island_enable = 39,
			zone_a_perimeter_island_enable = 40,
			zone_b_perimeter_island_enable = 41,
			zone_main_subzone_1_perimeter_island_enable = 42,
			zone_main_subzone_2_perimeter_island_enable = 43,
			zone_main_subzone_3_perimeter_island_enable = 44,
			zone_main_subzone_4_perimeter_island_enable = 45,
			program_interval_every_two_days_zone_area_max = 46,
			program_zones_intensity = 47,
			scan_in_motion_zones_performance = 48,
			scan_in_motion_zones_enable = 49
		}

		/// <summary>
		/// The three values are declared as 5, 4, 2 and leave gaps, so they are neither contiguous
		/// nor in declaration order; Enum.GetValues returns them sorted as Tilt, Bumper, Wire.
		/// </summary>
		public enum RobotCalibration
		{
			Wire = 5,
			Bumper = 4,
			Tilt = 2
		}

		/// <summary>
		/// Positions differ from RobotConfigurationParameters: the mainboard version is 6 here and
		/// 3 there, and the software test id is 5 here and 6 there, so translate by meaning, not by
		/// number.
		/// </summary>
		public enum RobotconfigurationIndex
		{
			Robot_type = 1,
			Software_configuration_id = 2,
			Robot_configuration = 3,
			Software_release_id = 4,
			Software_test_id = 5,
			Mainboard_version = 6
		}

		/// <summary>
		/// Starts at 0 with family_type and runs to 11 without gaps.
		/// </summary>
		public enum RobotConfigurationParameters
		{
			family_type = 0,
			robot_configuration_id = 1,
			software_version_release_id = 2,
			mainboard_version = 3,
			Model_id = 4,
			Brand_id = 5,
			Software_test_id = 6,
			Monitor_release_id = 7,
			Monitor_test_id = 8,
			BLE_software_id = 9,
			UI_software_id = 10,
			Wire_signal_type = 11
		}

		/// <summary>
		/// Zero is normal sleep, so the default value of this type is normal.
		/// </summary>
		public enum SleepType
		{
			normal = 0,
			deep_sleep = 1
		}

		/// <summary>
		/// button_ok is 0, so an uninitialised value selects OK.
		/// </summary>
		public enum FakeButtonPressType
        {
            button_ok = 0,
            button_stop = 1,
        }

		/// <summary>
		/// Values run from 0 to 105 without gaps, giving 106 distinct readings;
		/// lift_reading_rear_left sits at 101, away from the other three lift readings at 1 to 3,
		/// so code that walks lift readings by adjacent numbers misses it.
		/// </summary>
		public enum TelemetryIndex
		{
			lift_state = 0,
			lift_reading_front_left = 1,
			lift_reading_front_right = 2,
			lift_reading_rear_right = 3,
			remote_control_buttons = 4,
			robot_buttons = 5,
			software_configuration = 6,
			software_version_id = 7,
			hardware_version_id = 8,
			drive_left_pwm = 9,
			drive_right_pwm = 10,
			drive_left_current = 11,
			drive_right_current = 12,
			drive_left_speed = 13,
			drive_right_speed = 14,
			drive_left_overcurrent = 15,
			drive_right_overcurrent = 16,
			mow_pwm = 17,
			mow_current = 18,
			mow_overcurrent = 19,
			accelerometer_x_reading = 20,
			accelerometer_y_reading = 21,
			accelerometer_z_reading = 22,
			Wire_state = 23,
			wire_left_amplitude = 24,
			wire_right_amplitude = 25,
			wire_left_gain = 26,
			wire_right_gain = 27,
			wire_signal_detect = 28,
			wire_left_in_out_count = 29,
			wire_right_in_out_count = 30,
			robot_heading_direction = 31,
			robot_drive_distance = 32,
			drive_left_odometer_ticks = 33,
			drive_right_odometer_ticks = 34,
			battery_voltage = 35,
			battery_current = 36,
			battery_state = 37,
			charge_voltage = 38,
			charge_current = 39,
			charge_pwm = 40,
			charge_stage = 41,
			tilt_state = 42,
			tilt_angle_vertical = 43,
			tilt_angle_horizontal = 44,
			slope_state = 45,
			system_switch_on_off = 46,
			mainboard_temperature = 47,
			bumper_state = 48,
			drive_left_direction = 49,
			drive_right_direction = 50,
			system_switch_voltage = 51,
			system_time = 52,
			wire_left_agc_voltage = 53,
			wire_right_agc_voltage = 54,
			software_version_test_id = 55,
			coprocessor_software_version = 56,
			coprocessor_software_version_test_id = 57,
			get_robot_current_rtc_time = 58,
			get_robot_current_date = 59,
			model_id = 60,
			robot_bluetooth_software_version = 61,
			wire_left_linear_amplitude = 62,
			wire_right_linear_amplitude = 63,
			wire_left_frequency_magnitude = 64,
			wire_right_frequency_magnitude = 65,
			wire_left_double_frequency_magnitude = 66,
			wire_right_double_frequency_magnitude = 67,
			wire_left_phase_shift = 68,
			wire_right_phase_shift = 69,
			wire_left_sensor_gain = 70,
			wire_right_sensor_gain = 71,
			bumper_x_reading = 72,
			bumper_y_reading = 73,
			bumper_z_reading = 74,
			rear_wire_state = 75,
			rear_wire_left_amplitude = 76,
			rear_wire_right_amplitude = 77,
			rear_wire_left_linear_amplitude = 78,
			rear_wire_right_linear_amplitude = 79,
			rear_wire_left_gain = 80,
			rear_wire_right_gain = 81,
			rear_wire_signal_detect = 82,
			rear_wire_left_count = 83,
			rear_wire_right_count = 84,
			rear_wire_left_frequency_magnitude = 85,
			rear_wire_right_frequency_magnitude = 86,
			rear_wire_left_double_frequency_magnitude = 87,
			rear_wire_right_double_frequency_magnitude = 88,
			rear_wire_left_phase_shift = 89,
			rear_wire_right_phase_shift = 90,
			mow_left_direction = 91,
			mow_right_direction = 92,
			mow_left_measured_rpm = 93,
			mow_right_measured_rpm = 94,
			front_wheel_odometer_ticks = 95,
			mow_temperature_right = 96,
			mow_right_termistor_disconnected = 97,
			lift_press_state = 98,
			battery_capacity = 99,
			battery_percent = 100,
			lift_reading_rear_left = 101,
			battery_max_error = 102,
			battery_working_soc = 103,
			battery_working_capacity = 104,
			battery_temperature = 105
		}

		/// <summary>
		/// none at 0 is the only named place id; any other id is an unnamed number.
		/// </summary>
		public enum MenuPlaceId
		{
			none = 0
		}

		/// <summary>
		/// The two codes sit at 254 and 255, the top of the 0 to 255 range and far from
		/// MenuPlaceId's none at 0.
		/// </summary>
		public enum MenuPlaceIdType
		{
			fixed_id = 254,
			id = 255
		}

		/// <summary>
		/// Categories run from 1 to 21 without gaps and have no 0 member; UserSpecialDisplayType
		/// numbers overlapping categories differently, for example wire is 1 here and 8 there.
		/// </summary>
		public enum MiscDebugType
		{
			wire = 1,
			battery_and_charge = 2,
			program = 3,
			drive = 4,
			mow = 5,
			bumper = 6,
			lift_sensor = 7,
			tilt = 8,
			bluetooth = 9,
			robot_behavior = 10,
			a2d = 11,
			robot_navigation = 12,
			front_wheel = 13,
			gsm = 14,
			follow_wire = 15,
			ui = 16,
			histogram = 17,
			coprocessor = 18,
			mobile_device_app = 19,
			system = 20,
			bit = 21
		}

		/// <summary>
		/// The three DS zone markers occupy 0 to 2 in the order main, A, B, and misc_n is n plus 2,
		/// so misc_10 is 12.
		/// </summary>
		public enum MarkerId
		{
			DS_zone_main = 0,
			DS_zone_a = 1,
			DS_zone_b = 2,
			misc_1 = 3,
			misc_2 = 4,
			misc_3 = 5,
			misc_4 = 6,
			misc_5 = 7,
			misc_6 = 8,
			misc_7 = 9,
			misc_8 = 10,
			misc_9 = 11,
			misc_10 = 12
		}

		/// <summary>
		/// Zero-based positions of the four user message fields, in the order type, text id, stop
		/// reason, failure id.
		/// </summary>
		public enum UserMessageParameters
		{
			text_message_type = 0,
			text_message_id = 1,
			system_operation_stop_reason = 2,
			system_failure_id = 3
		}

		/// <summary>
		/// Values are distinct powers of two, so several types combine with bitwise OR into one
		/// bitmap: text_message | operation_stop_reason gives 5, and (value &amp; failure_message)
		/// != 0 tests for a failure message.
		/// </summary>
		public enum UserMessageTextMessageTypeBitmap
		{
			text_message = 1,
			failure_message = 2,
			operation_stop_reason = 4
		}

		/// <summary>
		/// none is 0 and the fourteen display modes follow without gaps up to marker at 14.
		/// </summary>
		public enum UserSpecialDisplayType
		{
			none = 0,
			debug = 1,
			battery = 2,
			temperature = 3,
			mow = 4,
			drive = 5,
			behavior = 6,
			charge = 7,
			wire = 8,
			bumper = 9,
			lift = 10,
			tilt = 11,
			bluetooth = 12,
			robot_state = 13,
			marker = 14
		}

		/// <summary>
		/// Zero-based, so subzone n has the value n minus 1, for example Zone_subzone_4 is 3.
		/// </summary>
		public enum SubZoneParameters
		{
			Zone_subzone_1 = 0,
			Zone_subzone_2 = 1,
			Zone_subzone_3 = 2,
			Zone_subzone_4 = 3
		}

		/// <summary>
		/// Zero-based column ordinals with the row index first and the operation zone last at 7,
		/// giving eight columns.
		/// </summary>
		public enum OperationEventsLogColumns
		{
			index = 0,
			operation_date = 1,
			operation_day_count = 2,
			operation_time = 3,
			operation_stop_reason = 4,
			operation_count = 5,
			operation_type = 6,
			operation_zone = 7
		}
	}
}
