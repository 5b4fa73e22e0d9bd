/*
 * Builds byte payloads for the robot's API messages (mow motor, drive motor, BIT, miscellaneous,
 * remote control) and hands each to Robot_prepare_packet_to_send and Robot_packet_send. It also
 * turns the API enums into number-to-name dictionaries, and reads the robot's EEPROM log slots
 * into DataTables. Erasing a log writes, through Update_eeprom, the same unset values that the
 * readers test for. Several methods share state with the response-handling side through static or
 * inherited fields: Bit_results_received and Response_info for BIT replies, Sd_card_command,
 * Selected_file_name, Sd_card_proccess_end and Sd_card_auto_reset_event for SD card transfers, and
 * Remote_control_safety_counter for remote control frames. Each waiting method resets its event
 * before it sends, so a signal left over from an earlier reply is not taken as the answer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Server
{
    using static GlobalVariables;

    public partial class RkAPI : RobotAPI
    {
        private static readonly object lockObj = new object();

        #region Api strings and enums
        public enum EepromParamIdNumberIndex
        {
            Number_of_eeprom_parameter_id,
            Number_of_eeprom_string_id
        }
        /// <summary>
        /// The first three members are 0 to 2, and not_set is 255, outside that run, so a byte
        /// holding 255 reads as no mode set.
        /// </summary>
        public enum Bluetooth_operation_mode
        {
            communication_mode,
            marker_detect_mode,
            automatic_mode,
            not_set = 255
        }
        /// <summary>
        /// Members are implicit, so battery_current is 0 and system_current is 17.
        /// </summary>
        public enum A2dIndex
        {
            battery_current,
            mainboard_version,
            drive_motor_r_current,
            drive_motor_l_current,
            drive_motor_temperature_out,
            lift_rear_left,
            lift_rear_right,
            mow_motor_l_current,
            mow_motor_r_current,
            lift_front_l,
            lift_front_r,
            mow_motor_temperature_l,
            mow_motor_temperature_r,
            slippage,
            temperature_ambient,
            charge_volt,
            battery_volt,
            system_current
        }
        /// <summary>
        /// Numbering starts at 1, so stop is 1 and curve is 6; 0 is not a member.
        /// </summary>
        public enum DriveCommandIdType
        {
            drive_command_id_stop = 1,
            drive_command_id_forward,
            drive_command_id_backward,
            drive_command_id_left,
            drive_command_id_right,
            drive_command_id_curve
        }
        /// <summary>
        /// Starts at 1, while AutomaticOperationModeParameters puts automatic_operation_stop at 0,
        /// so members with the same name have the same number in both enums (edge is 1 in each).
        /// </summary>
        public enum AutomaticOperationMode
        {
            automatic_operation_edge = 1,
            automatic_operation_scan,
            automatic_operation_go_to_base,
            automatic_operation_learn_subzone_entry_point,
            automatic_operation_learn_zone_edge_distance,
            automatic_operation_edge_terminate_test,
            automatic_operation_follow_wire_near_wire_test
        }
        public enum AutomaticOperationModeParameters
        {
            automatic_operation_stop,
            automatic_operation_edge,
            automatic_operation_scan,
            automatic_operation_go_to_base,
            automatic_operation_learn_subzone_entry_point,
            automatic_operation_learn_zone_edge_distance,
            automatic_operation_edge_terminate_test,
            automatic_operation_follow_wire_near_wire_test
        }
        /// <summary>
        /// The named zones run 0 to 6, and automatic_operation_zone_current is 255.
        /// </summary>
        public enum AutomaticOperationZone
        {
            automatic_operation_zone_main,
            automatic_operation_zone_a,
            automatic_operation_zone_b,
            automatic_operation_zone_main_subzone_1,
            automatic_operation_zone_main_subzone_2,
            automatic_operation_zone_main_subzone_3,
            automatic_operation_zone_main_subzone_4,
            automatic_operation_zone_current = 255 /**< Use current zone. */
        }
        public enum BatteryRunTimeLogColumns
        {
            index,
            date,
            day_count,
            time,
            battery_voltage,
            operation_time_minutes
        }
        /// <summary>
        /// The cast values are the message ids passed to Robot_prepare_packet_to_send. A2d is 1 and
        /// the implicit run ends with rom_memory_test at 34; switch_to_boot_mode jumps to 36, so 35
        /// has no name in Get_api_messages_names.
        /// </summary>
        public enum ApiMessageId
        {
            A2d = 1,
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
            rom_memory_test,
            switch_to_boot_mode = 36
        }
        /// <summary>
        /// Failure types run 1 to 9. get_bit_failure_command emits one parameter for each of them,
        /// in this order.
        /// </summary>
        public enum BitFailureType
        {
            system = 1,
            tilt,
            front_wheel,
            bumper,
            wire,
            drive,
            mow,
            battery,
            litf,
        }
        /// <summary>
        /// cpu is 0 and ram_memory is 2; 1 has no member.
        /// </summary>
        public enum BitFinalTestType
        {
            cpu,
            ram_memory = 2,
        }
        /// <summary>
        /// Values run 0 (none) to 15 (test_charge). Get_bit_test_id and the string Robot_start_bit
        /// map names to these numbers with a case-sensitive Enum.Parse, so "test_wire" gives 6 and
        /// "Test_wire" throws.
        /// </summary>
        public enum BitNormalType
        {
            none,
            calibrate_wire,
            calibrate_bumper,
            calibrate_tilt,
            test_drive,
            test_mow,
            test_wire,
            test_lift_and_load,
            test_tilt,
            test_front_wheel,
            test_load,
            test_ui,
            test_gsm,
            test_bluetooth,
            test_docking_station,
            test_charge,

        }
        #endregion

        #region Google software
        /// <summary>
        /// Turns every normal BIT entry for the RK robot into a command descriptor. Its single
        /// parameter is a Short table whose option names and values are the entry's input parameter
        /// names and values. An entry that throws while being built is skipped, so the list can be
        /// shorter than the matches.
        /// </summary>
        public List<ApiMessageCommandType> get_bit_command()
        {
            List<ApiMessageCommandType> system_command_table = new List<ApiMessageCommandType>();

            // FindAll yields an empty list when nothing matches, and the method then returns an
            // empty list.
            foreach (var bit_item in BIT_table.FindAll(b => b.Robot_type == RobotType.RK_robot && b.Bit_type == BITType.Normal))
            {
                try
                {
                    system_command_table.Add(new ApiMessageCommandType(bit_item.Bit_name, bit_item.Bit_id, null,
                        new List<ApiMessageParameterType>() { new ApiMessageParameterType(BITType.Normal.ToString(),
                            ApiMessageParameterType.ParameterType.Short,
                            ApiMessageParameterType.ParameterOptions.Table,
                            bit_item.Input_parameters.Select(param => param.Name).ToList(),
                            bit_item.Input_parameters.Select(param => param.Value).ToList()) }));
                }
                catch (Exception ex)
                {

                }
            }
            return system_command_table;
        }
        /// <summary>
        /// Produces one Byte-typed table parameter for each BitFailureType member, named by the
        /// member name.
        /// </summary>
        public List<ApiMessageParameterType> get_bit_failure_command()
        {
            List<ApiMessageParameterType> parameters = new List<ApiMessageParameterType>();

            foreach (BitFailureType item in Enum.GetValues(typeof(BitFailureType)))
            {
                try
                {
                    parameters.Add(new ApiMessageParameterType(item.ToString(), ApiMessageParameterType.ParameterType.Byte, ApiMessageParameterType.ParameterOptions.Table));
                }
                catch (Exception ex)
                {

                }
            }
            return parameters;
        }
        /// <summary>
        /// Ignores parameter_id and always hands the connector keep-alive miscellaneous id to the
        /// base class.
        /// </summary>
        public override void Robot_connector_keep_alive(int parameter_id = 0)
        {
            base.Robot_connector_keep_alive((int)MiscellaneousType.connector_communication_keep_alive);
        }
        /// <summary>
        /// Ignores parameter_id and sends the reset_sleep_counter miscellaneous message with a
        /// fixed two-byte payload.
        /// </summary>
        public override void Robot_reset_sleep_counter(int parameter_id = 0)
        {
            Robot_send_miscellaneous((int)MiscellaneousType.reset_sleep_counter, new List<byte>() { 0x0b, 0xb8 });
        }
        /// <summary>
        /// An unknown name makes Enum.Parse throw ArgumentException, which is not caught here.
        /// </summary>
        public override int Get_bit_test_id(string test_name)
        {
            return (int)Enum.Parse(typeof(BitNormalType), test_name);
        }

        /// <summary>
        /// Both debug bitmap overrides ignore the parameter_id argument and pin it to the EEPROM
        /// debug misc bitmap id.
        /// </summary>
        public override void Robot_get_debug_misc_bitmap(int parameter_id = 0)
        {
            base.Robot_get_debug_misc_bitmap((int)EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP);
        }
        public override void Robot_set_debug_misc_bitmap(uint param_value, int parameter_id = 0)
        {
            base.Robot_set_debug_misc_bitmap(param_value, (int)EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP);
        }
        /// <summary>
        /// The six-byte payload is the two time bytes, in the order
        /// Convert_short_value_to_byte_array returns them, then left pwm, left direction, right pwm
        /// and right direction. Pwm comes before direction here, the reverse of the drive motor
        /// payload.
        /// </summary>
        public override void Mow_motors_enable(short time, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
            List<byte> command = new List<byte>();

            byte[] time_byte = GlobalFunctions.Convert_short_value_to_byte_array(time);
            command.Add(time_byte[0]);
            command.Add(time_byte[1]);
            command.Add(left_pwm);
            command.Add(left_direction);
            command.Add(right_pwm);
            command.Add(right_direction);
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Mow_motor, 0, 0, command));
        }
        /// <summary>
        /// Get eeprom parameters names
        /// </summary>
        public override Dictionary<int, string> Get_eeprom_param_names()
        {
            try
            {
                Dictionary<int, string> param_names = new Dictionary<int, string>();

                foreach (EepromParameterId item in Enum.GetValues(typeof(EepromParameterId)))
                {
                    // For an int-backed enum, GetHashCode returns the member's numeric value, so
                    // keys are the parameter ids. If two members share a value, Add throws; here
                    // that is caught and null is returned, while the three methods below let it
                    // propagate.
                    param_names.Add(item.GetHashCode(), item.ToString());
                }
                return param_names;
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        /// <summary>
        /// Get eeprom strings names
        /// </summary>
        public override Dictionary<int, string> Get_eeprom_string_names()
        {
            Dictionary<int, string> param_names = new Dictionary<int, string>();

            foreach (EepromStringId item in Enum.GetValues(typeof(EepromStringId)))
            {
                param_names.Add(item.GetHashCode(), item.ToString());
            }
            return param_names;
        }
        /// <summary>
        /// Get miscellaneous names
        /// </summary>
        public override Dictionary<int, string> Get_miscellaneous_names()
        {
            Dictionary<int, string> param_names = new Dictionary<int, string>();

            foreach (MiscellaneousType item in Enum.GetValues(typeof(MiscellaneousType)))
            {
                param_names.Add(item.GetHashCode(), item.ToString());
            }
            return param_names;
        }
        /// <summary>
        /// Get api messages names
        /// </summary>
        public override Dictionary<int, string> Get_api_messages_names()
        {
            Dictionary<int, string> param_names = new Dictionary<int, string>();

            foreach (ApiMessageId item in Enum.GetValues(typeof(ApiMessageId)))
            {
                param_names.Add(item.GetHashCode(), item.ToString());
            }
            return param_names;
        }
        /// <summary>
        /// Get calibration state
        /// </summary>
        /// <returns>end code of calibration</returns>
        public override Dictionary<int, bool> Get_calibrations_state()
        {
            // Runs the calibration check BIT (bit_type 2) once for each RobotCalibration value, in
            // turn. A value is true only if a BIT result arrives within 2500 ms and its first
            // parameter is 0. The worst case is 2.5 s per calibration. An exception ends the loop
            // and returns whatever entries were already added.
            Dictionary<int, bool> calibrations_state = new Dictionary<int, bool>();
            try
            {
                foreach (RobotCalibration item in Enum.GetValues(typeof(RobotCalibration)))
                {
                    // The event is reset before the BIT is started, so a signal from an earlier
                    // reply cannot satisfy this wait.
                    Bit_results_received.Reset();
                    Manager.Robot_api.Robot_start_bit((byte)2, item.GetHashCode());
                    // The && short-circuits, so on a timeout Response_info is never read. Index 3
                    // is the same number as ApiMessageId.Bit.
                    if (Bit_results_received.WaitOne(2500) && Response_info[3].api_parameters[0].parameter == 0)
                    {
                        calibrations_state.Add(item.GetHashCode(), true);
                    }
                    else
                    {
                        calibrations_state.Add(item.GetHashCode(), false);
                    }
                }
            }
            catch
            {
            }
            return calibrations_state;
        }
        /// <summary>
        /// Start robot BIT
        /// </summary>
        /// <param name="bit_type">Bit test type</param>
        /// <param name="bit_name">Bit name </param>
        /// <param name="params_to_change">Change parameters dictionary. should be a global!</param>
        /// <param name="wait_for_ack">Wait for acknowledge response flag</param>
        public override void Robot_start_bit(byte bit_type, string bit_name, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 3)
        {
            // Maps the name to its BitNormalType number and delegates. Its default max_retry of 3
            // is passed on explicitly, which overrides the default of 10 on the int overload.
            Robot_start_bit(bit_type, (int)Enum.Parse(typeof(BitNormalType), bit_name), params_to_change, wait_for_ack, max_waiting_time, max_retry);
        }
        /// <summary>
        /// Start robot BIT wit params
        /// </summary>
        /// <param name="bit_type">Bit test type</param>
        /// <param name="bit_id">Bit test id</param>
        /// <param name="params_to_change">Change parameters dictionary. should be a global!</param>
        /// <param name="wait_for_ack">Wait for acknowledge response flag</param>
        public override void Robot_start_bit(byte bit_type, int bit_id, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 10)
        {
            // The header is a zero byte, the BIT type and the BIT id cast to a byte, so ids above
            // 255 wrap.
            List<byte> command = new List<byte>();
            command.Add(0);
            command.Add(bit_type);
            command.Add((byte)bit_id);

            // Only bit_type 1 adds a parameter block and arms result polling. Any other type sends
            // just the three header bytes.
            if (bit_type == 1)
            {
                // Polling state is armed before the packet goes out, so results are counted from
                // this start.
                Bit_result_recive_counter = BIT_RESULT_REQEST_COUNT;
                Bit_result_recived_timer.Start();
                Last_bit_state = BIT_STATE_IDLE;
                // The BIT table must hold an entry with this robot type, id and type number;
                // otherwise Find returns null and the next member access throws.
                Current_bit = BIT_table.Find(bit => bit.Robot_type == RobotType.RK_robot && bit.Bit_id == bit_id && (int)bit.Bit_type == bit_type);
                if (params_to_change != null) Current_bit.Params_to_change = params_to_change;
                if (Current_bit.Input_parameters.Count > 0)
                {
                    // The count byte lands at index 3, and each input parameter follows as two
                    // bytes from index 4, its value cast to short.
                    command.Add((byte)Current_bit.Input_parameters.Count);
                    foreach (var item in Current_bit.Input_parameters)
                    {
                        var parameter_bytes = GlobalFunctions.Convert_short_value_to_byte_array((short)item.Value);
                        command.Add(parameter_bytes[0]);
                        command.Add(parameter_bytes[1]);
                    }
                    // Params_to_change was just set to params_to_change, so this loop applies the
                    // caller's overrides over the default values.
                    if (params_to_change != null)
                    foreach (var item in Current_bit.Params_to_change)
                    {
                        var parameter_bytes = GlobalFunctions.Convert_short_value_to_byte_array(short.Parse(item.Value));
                        // A key is a parameter position, so its bytes sit at 2*key+4 and 2*key+5.
                        // For example, key 1 overwrites indices 6 and 7, the second parameter. A
                        // key at or beyond the parameter count throws ArgumentOutOfRangeException,
                        // and a value that is not a valid short throws in short.Parse.
                        command[(item.Key * 2) + 4] = parameter_bytes[0];
                        command[(item.Key * 2) + 5] = parameter_bytes[1];
                    }
                }
                else
                {
                    // With no parameters the payload is four bytes, ending in this zero count.
                    command.Add(0);//number of parameters
                }
            }
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Bit, 80, 80, command));
            if (wait_for_ack)
            {
                // The wait is checked before the retry count, so with max_retry 3 there are up to
                // four sends and four waits, each resend coming after a failed wait plus 100 ms.
                // The method returns silently whether or not an acknowledge arrived.
                while (!Wait_for_bit_acknowledge(max_waiting_time) && max_retry > 0)
                {
                    Thread.Sleep(100);
                    Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Bit, 80, 80, command));
                    max_retry--;
                }
            }
        }
        public override void Drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            // The payload puts each side's direction before its pwm, the same layout as
            // Robot_set_drive_pwm.
            List<byte> command = new List<byte>() { left_direction, left_pwm, right_direction, right_pwm };
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.drive_motor, 0, 0, command));
        }
        /// <summary>
        /// Returns a newly constructed object with default contents.
        /// </summary>
        public override LawnOptionsAlternativeInfo Get_lawn_options_alternative_info()
        {
            LawnOptionsAlternativeInfo lawn_options_alternative_info = new LawnOptionsAlternativeInfo();

            return lawn_options_alternative_info;
        }
        /// <summary>
        /// Returns true in every case.
        /// </summary>
        public override bool Send_lawn_options_info(LawnOptionsAlternativeInfo lawn_options_alternative_info)
        {
            bool response = true;

            foreach (Days item in Enum.GetValues(typeof(Days)))
            {
            }
            return response;
        }
        #endregion

        #region Log
        /// <summary>
        /// Create Operation_events_log_table table content
        /// </summary>
        public override DataTable Get_operation_events_log_table()
        {
            // Create table with column
            DataTable Operation_events_log_table = GlobalFunctions.Get_table_with_columns(this.Operation_events_log_table_columns);
            // Slot i reads these EEPROM ids: date 190+i, time 200+i, battery voltage 210+i,
            // operation time 220+i, stop reason 230+i, zone 240+i and day count 250+i. For
            // example, slot 2 reads 192, 202, 212, 222, 232, 242 and 252.
            for (int log_index = 0; log_index < SYSTEM_OPERATION_STOP_EVENT_HISTORY_SIZE; log_index++)
            {
                DataRow row = Operation_events_log_table.NewRow();
                var log_date = GlobalFunctions.Get_eeprom_value_by_id(190 + log_index);
                var log_day_count = GlobalFunctions.Get_eeprom_value_by_id(250 + log_index);
                var log_time = GlobalFunctions.Get_eeprom_value_by_id(200 + log_index);
                var log_battery_voltage = GlobalFunctions.Get_eeprom_value_by_id(210 + log_index);
                var log_operation_time = GlobalFunctions.Get_eeprom_value_by_id(220 + log_index);
                var log_stop_reason = GlobalFunctions.Get_eeprom_value_by_id(230 + log_index);
                var log_zone_id = GlobalFunctions.Get_eeprom_value_by_id(240 + log_index);


                // Each field is compared with the value Erase_operation_log writes for it, so an
                // erased slot shows "Not Set" or an empty cell. Column 0 stays empty until the
                // rows are numbered after sorting.
                row[1] = log_date != -1 ? GlobalFunctions.Convert_date_robot_to_pc(log_date) : "Not Set"; // Date convert from Epoch
                row[2] = log_day_count != -1 ? log_day_count.ToString() : "";
                row[3] = log_time != UInt16.MaxValue ? GlobalFunctions.Convert_time_minutes_robot_to_pc((uint)log_time).ToString() : ""; //  Convert time from minutes to Date time
                row[4] = log_battery_voltage != UInt16.MaxValue ? log_battery_voltage.ToString() : "Not Set";
                row[5] = log_operation_time != byte.MaxValue ? log_operation_time.ToString() : "Not Set";
                // A stop reason is used as an index only when it is below the length of the names
                // array; otherwise the cell is empty.
                row[6] = log_stop_reason < GlobalVariables.Operation_stop_reason_type_name.Length ? GlobalVariables.Operation_stop_reason_type_name[log_stop_reason] : "";
                // Any zone id below 255 is looked up in Zone_name, and 255 shows "None".
                row[7] = log_zone_id < byte.MaxValue ? GlobalVariables.Zone_name[log_zone_id] : "None";
                Operation_events_log_table.Rows.Add(row);
            }
            // C# sort
            var groupBy = Operation_events_log_table.Columns[1].ColumnName; // date_time_column
            // The view sorts by column 1 (date), then column 3 (time) within the same date, and
            // ToTable copies the rows into a new table in that order.
            var orderBy = Operation_events_log_table.Columns[3].ColumnName;
            var viewSortedByGroupAndOrder = new DataView(Operation_events_log_table);
            viewSortedByGroupAndOrder.Sort = groupBy + "," + orderBy;
            Operation_events_log_table = viewSortedByGroupAndOrder.ToTable();
            // Rows are numbered from 1 after sorting, so the index gives the sorted position, not
            // the EEPROM slot.
            int index = 0;
            foreach (DataRow item in Operation_events_log_table.Rows)
            {
                item[0] = ++index;
            }
            return Operation_events_log_table;
        }
        public override DataTable Get_battery_run_time_log_table()
        {
            DataTable battery_run_time_log_table = null;
            battery_run_time_log_table = GlobalFunctions.Get_table_with_columns(this.Battery_run_time_log_table_columns);

            // Slot i reads date 81+i, battery voltage 91+i, start time 101+i, day count 111+i and
            // controller time 121+i. Rows keep slot order and are numbered slot+1, without
            // sorting.
            for (int row_index = 0; row_index < BATTERY_RUN_TIME_HISTORY_SIZE; row_index++)
            {
                DataRow row = battery_run_time_log_table.NewRow();
                var log_date = GlobalFunctions.Get_eeprom_value_by_id(81 + row_index);
                var log_battery_volt = GlobalFunctions.Get_eeprom_value_by_id(91 + row_index);
                var log_day_count = GlobalFunctions.Get_eeprom_value_by_id(111 + row_index);
                var log_controller_time = GlobalFunctions.Get_eeprom_value_by_id(121 + row_index);
                var log_start_time = GlobalFunctions.Get_eeprom_value_by_id(101 + row_index);

                row[0] = 1 + row_index;
                row[1] = log_date != -1 ? GlobalFunctions.Convert_date_robot_to_pc(log_date) : "Not Set"; // Date convert from Epoch
                row[2] = log_battery_volt != -1 ? log_battery_volt.ToString() : "Not Set";
                row[3] = log_controller_time != UInt16.MaxValue ? GlobalFunctions.Convert_time_minutes_robot_to_pc((uint)log_controller_time) : "Not Set"; //  Convert time from minutes to Date time
                row[4] = log_day_count != UInt16.MaxValue ? log_day_count.ToString() : "Not Set";
                row[5] = log_start_time != UInt16.MaxValue ? GlobalFunctions.Convert_time_minutes_robot_to_pc((uint)log_start_time) : "Not Set"; //  Convert time from minutes to Date time
                battery_run_time_log_table.Rows.Add(row);
            }
            return battery_run_time_log_table;
        }
        /// <summary>
        /// Sending command to eeprom to clear the operation log
        /// </summary>
        public override void Erase_operation_log()
        {
            // Connection checking is switched off around the burst of EEPROM writes and switched
            // back on once every slot is written.
            Manager.Robot_check_connection(false);
            for (int log_index = 0; log_index < SYSTEM_OPERATION_STOP_EVENT_HISTORY_SIZE; log_index++)
            {
                // Each slot gets seven writes, using the same unset values that
                // Get_operation_events_log_table tests for, so the slot reads back as empty.
                Update_eeprom(190 + log_index, -1);
                Update_eeprom(250 + log_index, -1);
                Update_eeprom(200 + log_index, UInt16.MaxValue);
                Update_eeprom(210 + log_index, UInt16.MaxValue);
                Update_eeprom(220 + log_index, byte.MaxValue);
                Update_eeprom(230 + log_index, byte.MaxValue);
                Update_eeprom(240 + log_index, byte.MaxValue);
            }
            Manager.Robot_check_connection(true);
        }
        public override void Erase_battery_run_time_log()
        {
            // Each slot gets five writes, matching the tests in Get_battery_run_time_log_table.
            // This method does not toggle connection checking.
            for (int log_index = 0; log_index < BATTERY_RUN_TIME_HISTORY_SIZE; log_index++)
            {
                Update_eeprom(81 + log_index, -1);
                Update_eeprom(121 + log_index, UInt16.MaxValue);
                Update_eeprom(91 + log_index, -1);
                Update_eeprom(111 + log_index, UInt16.MaxValue);
                Update_eeprom(101 + log_index, UInt16.MaxValue);
            }
        }
        public override void Get_sd_card_files_name()
        {
            // The shared command and a fresh Sd_files list are set before the request goes out, so
            // the response handler fills a new list. The method returns without waiting for the
            // reply.
            RkAPI.Sd_card_command = GlobalVariables.SdCardCommand.Get_files_name;
            Sd_files = new List<GlobalVariables.SdFileType>();
            Robot_send_miscellaneous((int)MiscellaneousType.sd_card_manage, new List<byte>() { (byte)RkAPI.Sd_card_command }, false, 500);
        }
        /// <summary>
        /// This function must stay syncronous, return value when doing the "saving file"
        /// </summary>
        public override void Get_sd_card_files_content(List<string> files_name)
        {
            stop_watch.Start();
            // Restart zeroes the shared stopwatch and starts it, timing the whole transfer.
            stop_watch.Restart();

            RkAPI.Sd_card_command = GlobalVariables.SdCardCommand.Get_file_content;
            // The event is reset once before the first file, so an earlier signal cannot end a
            // wait early.
            RobotAPI.Sd_card_auto_reset_event.Reset();

            foreach (var file_name in files_name)
            {
                RkAPI.Selected_file_name = file_name;
                RkAPI.Sd_card_proccess_end = false;
                // The payload is the command byte, the UTF-8 name and a zero terminator; for
                // "a.txt" that is 7 bytes.
                List<byte> eeprom_param_value = new List<byte>() { (byte)RkAPI.Sd_card_command };
                System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
                eeprom_param_value.AddRange(utf8.GetBytes(RkAPI.Selected_file_name));
                eeprom_param_value.Add((byte)0); // for \0 letter termination
                Robot_send_miscellaneous((int)MiscellaneousType.sd_card_manage, eeprom_param_value, false, 500);
                // Every signal within 4 s counts as progress: it resets the event and checks the
                // end flag. The loop moves to the next file when the flag is set or when 4 s pass
                // with no signal, so a file with steady traffic can take longer than 4 s in total.
                while (RobotAPI.Sd_card_auto_reset_event.WaitOne(4000))
                {
                    RobotAPI.Sd_card_auto_reset_event.Reset();
                    if (RkAPI.Sd_card_proccess_end)
                    {
                        break;
                    }
                }
            }
        }
        public override void Delete_sd_card_file(List<string> files_name)
        {
            stop_watch.Start();
            stop_watch.Restart();
            RkAPI.Sd_card_command = GlobalVariables.SdCardCommand.Delete_file;
            foreach (var file_name in files_name)
            {
                RkAPI.Selected_file_name = file_name;
                List<byte> eeprom_param_value = new List<byte>() { (byte)RkAPI.Sd_card_command };
                System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
                eeprom_param_value.AddRange(utf8.GetBytes(file_name));
                eeprom_param_value.Add((byte)0); // for \0 letter termination
                // Sends the same command byte, name and terminator layout as the content request,
                // then waits up to 4 s for one signal. Either way it moves on to the next file.
                Robot_send_miscellaneous((int)MiscellaneousType.sd_card_manage, eeprom_param_value, false, 500);
                RobotAPI.Sd_card_auto_reset_event.Reset();
                if (!RobotAPI.Sd_card_auto_reset_event.WaitOne(4000)) continue;
            }
        }
        /// <summary>
        /// Sends two enable_disable_debug messages, in order. The first carries the enable flag as
        /// 1 or 0; the second carries 1 when the robot is connected over USB and 0 otherwise.
        /// </summary>
        public override void debug_enable_disable(bool enable)
        {
            List<byte> debug_param_value = new List<byte>() { };
            debug_param_value.Add(Convert.ToByte(enable));
            Robot_send_miscellaneous((int)MiscellaneousType.enable_disable_debug, debug_param_value, false);

            debug_param_value = new List<byte>() { };// connected by PC
            if (Manager.Get_connection_type(DeviceType.Robot) == ConnectionType.Usb) debug_param_value.Add(Convert.ToByte(true)); else debug_param_value.Add(Convert.ToByte(false));
            Robot_send_miscellaneous((int)MiscellaneousType.enable_disable_debug, debug_param_value, false);
        }
        #endregion

        #region Remote control
        /// <summary>
        /// The eight-byte mow payload is four zero bytes, then 0xff and 5 when pwm is nonzero (both
        /// are 0 when pwm is 0), then direction, then |pwm| truncated to a byte. For example, pwm
        /// -40.7 sends 40 with the given direction.
        /// </summary>
        public override void Robot_set_mow_pwm(double pwm, int direction)
        {
            List<byte> command = new List<byte>();
            command.Add(0);
            command.Add(0);
            command.Add(0);
            command.Add(0);
            command.Add((pwm == 0) ? (byte)0 : (byte)0xff);
            command.Add((pwm == 0) ? (byte)0 : (byte)5);
            command.Add((byte)direction);
            command.Add((byte)Math.Abs(pwm));
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Mow_motor, 0, 0, command));
        }
        public override void Robot_set_drive_pwm(byte pwm_left, byte pwm_right, byte direction_left, byte direction_right)
        {
            List<byte> command = new List<byte>();
            command.Add(direction_left);
            command.Add(pwm_left);
            command.Add(direction_right);
            command.Add(pwm_right);
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.drive_motor, 0, 0, command));
        }
        /// <summary>
        /// Start remote control of robot
        /// </summary>
        /// <param name="mow_enable">Mow enable</param>
        /// <param name="down_enable">Drive down direction</param>
        /// <param name="up_enable">Drive up direction</param>
        /// <param name="right_enable">Drive right direction</param>
        /// <param name="left_enable">Drive left direction</param>
        public override void Remote_control_enable(bool mow_enable, bool down_enable, bool up_enable, bool right_enable, bool left_enable)
        {
            // Builds one five-byte remote control frame from the pressed directions. Diagonals are
            // checked first, so up with right gives 22 rather than up's 0. For opposite keys, up
            // wins over down and right over left.
            int bump_enable = 1;
            byte data_1 = 0;
            byte drive_command_id = 0xff;
            byte drive_wheel_pwm_percent = 100;
            byte mow_pwm_percent = (mow_enable == true) ? (byte)1 : (byte)0;
            if (up_enable && right_enable) drive_command_id = 22;
            else if (up_enable && left_enable) drive_command_id = 157;
            else if (down_enable && right_enable) drive_command_id = 67;
            else if (down_enable && left_enable) drive_command_id = 112;
            else if (up_enable) drive_command_id = 0;
            else if (right_enable) drive_command_id = 45;
            else if (left_enable) drive_command_id = 135;
            else if (down_enable) drive_command_id = 90;


            // With no direction pressed, the id stays 0xff and the wheel percentage becomes 0.
            if (drive_command_id == 0xff) drive_wheel_pwm_percent = 0;

            // Bit 1 is mow, bit 2 is bump (always 1) and bits 3 to 6 hold the safety counter. For
            // example, mow on with counter 5 gives 2 + 4 + 40 = 46.
            data_1 |= (byte)(mow_pwm_percent << 1);
            data_1 |= (byte)(bump_enable << 2);
            data_1 |= (byte)(Remote_control_safety_counter << 3);
            List<byte> command = new List<byte>() { data_1, drive_command_id, drive_wheel_pwm_percent, 0, 0 };

            // The message id is looked up by name through Manager rather than taken from
            // ApiMessageId.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("remote_control", DeviceType.Robot), 0, 0, command));

            // The counter advances after each frame and wraps from 15 to 0, so successive frames
            // carry 0 to 14 in a cycle.
            Remote_control_safety_counter++;
            if (Remote_control_safety_counter >= 15) Remote_control_safety_counter = 0;
        }
        #endregion
    }
}
