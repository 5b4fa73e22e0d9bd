/*
 * Defines the numeric codes used in robot packets (message ids, analog channel indices, built-in
 * test types and parameter positions) and the operations that use them. The battery run-time log
 * is read as a table built from EEPROM values held in GlobalVariables, and both stored logs are
 * erased by writing per-field sentinel values. Built-in tests are started by packing a type, an id
 * and optional 16-bit parameters into a Bit message, which can be resent until acknowledged. A ROM
 * CRC request waits on a shared reset event, and debug output is switched through a miscellaneous
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO.Ports;
using System.Windows.Forms;
using System.Data;

namespace Server
{
    public partial class RsAPI:RobotAPI
    {
        private static readonly object lockObj = new object();

        /// <summary>
        /// The position of each heading must equal the matching BatteryRunTimeLogColumns value,
        /// because Get_battery_run_time_log_table writes row cells by that enum's integer value.
        /// </summary>
        public override string[] Battery_run_time_log_table_columns { get { return battery_run_time_log_table_columns; } }

        string[] battery_run_time_log_table_columns = {
                    "Index", "Date", "Time", "Battery Voltage", "Battery Capacity", "Operation Time"
                 };
               
        /// <summary>
        /// Channels 0 through 29 are consecutive; all_parameters is 255, the largest byte value, so
        /// it is outside that range.
        /// </summary>
        public enum A2dIndex
        {
            humidity=0,
            mainboard_temperature=1,
            battery_cell_1_voltage=2,
            battery_cell_1_2_voltage=3,
            battery_cell_1_3_voltage=4,
            battery_cell_1_4_voltage=5,
            battery_cell_1_5_voltage=6,
            battery_cell_1_6_voltage=7,
            battery_cell_1_7_voltage=8,
            battery_cell_1_8_voltage=9,
            handle_state=10,
            bumper_left=11,
            bumper_right=12,
            front_wheel_dropoff=13,
            charge_voltage=14,
            wire_amplitude=15,
            mow_left_current=16,
            drive_left_current=17,
            drive_right_current=18,
            mow_right_current=19,
            mow_right_temperature=20,
            mow_left_temperature=21,
            mainboard_version=22,
            battery_temperature=23,
            system_switch_voltage=24,
            multiplexer_4=25,
            multiplexer_5=26,
            battery_high_current=27,
            front_wheel_odometer=28,
            battery_low_current=29,
            all_parameters=255
        }
        
        /// <summary>
        /// Only A2d is set explicitly, so each later member is one more than the previous: Bit is
        /// 3, Miscellaneous 22 and rom_memory_test 34. These values are cast to int and passed as
        /// message ids, so inserting or reordering a member changes the id of every member after
        /// it.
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
        /// Implicit zero-based values: automatic_operation_stop is 0 and
        /// automatic_operation_follow_wire_near_wire_test is 7.
        /// </summary>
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

        public enum AutomaticOperationType
        {
            Automatic_operation_mode,
            Automatic_operation_zone,
        }
  
        /// <summary>
        /// The zones run from 0 for main to 6 for subzone 4, and automatic_operation_zone_current
        /// is set apart at 0xff.
        /// </summary>
        public enum AutomaticOperationZoneParameters    
        {
                automatic_operation_zone_main,
                automatic_operation_zone_a,
                automatic_operation_zone_b,
                automatic_operation_zone_main_subzone_1,
                automatic_operation_zone_main_subzone_2,
                automatic_operation_zone_main_subzone_3,
                automatic_operation_zone_main_subzone_4,
                automatic_operation_zone_current=0xff,
        }
        
        /// <summary>
        /// Used as DataRow indices from 0 to 5, so the order must match
        /// battery_run_time_log_table_columns.
        /// </summary>
        public enum BatteryRunTimeLogColumns
        {
            index=0,
            date,
	        time,
	        battery_voltage,
	        battery_capacity,
	        operation_time_minutes,
        }
        
        public enum BitFailureType
        {
            none,
            system,
            tilt,
            front_wheel,
            bumper,
            wire,
            drive,
            mow,
            battery,
            lift
        }
        
        /// <summary>
        /// ram_memory is set to 2, so no member has the value 1.
        /// </summary>
        public enum BitFinalTestType
        {
            cpu,
            ram_memory=2,
        }

        /// <summary>
        /// The string overload of Robot_start_bit turns a name into one of these values with
        /// Enum.Parse, which is case-sensitive here, so a name must match exactly; none is 0 and
        /// gsm_activate is 25.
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
        
        /// <summary>
        /// Robot_start_bit adds the parameter block only when bit_type equals 1, which is the value
        /// of normal.
        /// </summary>
        public enum BitType
        {
            normal=1,
            failure,
            final_test
        }
  
        public enum Bluetooth_operation_mode
        {
            communication_mode,
            marker_detect_mode,
            automatic_mode,
            not_set=0xff
        }    
        
        /// <summary>
        /// Numbering starts at 1, so charge_postpone_time_charge_volt is 2.
        /// </summary>
        public enum ChargeExitParameters    
        {
            charge_postpone_time_menu=1,
            charge_postpone_time_charge_volt
        }    

        /// <summary>
        /// stop is 1 and curve is 6; 0 has no name.
        /// </summary>
        public enum DriveCommandIdType
        {
            drive_command_id_stop=1,
            drive_command_id_forward,
            drive_command_id_backward,
            drive_command_id_left,
            drive_command_id_right,
            drive_command_id_curve
        }

        public enum DriveMotorParameters
        {
            Left_direction=1,
            Right_direction,
            Left_pwm,
            Right_pwm
        }
        
        public enum DriveNavigation
        {
            command_id=1,
            speed,
            distance,
            radius
        }
        
        public enum EepromDefaultParamsGetParameters
        {	
            eeprom_params_id_from,	
            eeprom_params_id_to
        }   

        public enum EepromParamGetDefaultParameters
        {	
            EepromParameterId=1,
        }
        
        public enum EepromParamIdNumberIndex
        {
            Number_of_eeprom_parameter_id,
            Number_of_eeprom_string_id
        }
    
        /// <summary>
        /// Builds one row per slot, BATTERY_RUN_TIME_HISTORY_SIZE rows, from the values already in
        /// GlobalVariables.Eeprom_param_values rather than by querying the robot. Each field is
        /// stored as a run of consecutive parameter ids, so the field for slot i is at that field's
        /// _1 id plus i.
        /// </summary>
        public override DataTable Get_battery_run_time_log_table()
        {
            DataTable battery_run_time_log_table = GlobalFunctions.Get_table_with_columns(Battery_run_time_log_table_columns);

            for (int i=0; i<BATTERY_RUN_TIME_HISTORY_SIZE; i++)
            {
                DataRow log_row = battery_run_time_log_table.NewRow();
                
                // The date uses -1 as its "not set" marker, while the other four fields use
                // ushort.MaxValue (65535); these are the same values Erase_battery_run_time_log
                // writes.
                long date_value = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_1 + i, GlobalVariables.Eeprom_param_values, false);
                long time_value = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_1 + i, GlobalVariables.Eeprom_param_values, false);
                long battery_voltage_value = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_1 + i, GlobalVariables.Eeprom_param_values, false);
                long battery_capacity_value = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_1 + i, GlobalVariables.Eeprom_param_values, false);  
                long operation_time_value = GlobalFunctions.Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_1 + i, GlobalVariables.Eeprom_param_values, false);
                
                // The index shown is one-based, so slot 0 appears as 1.
                log_row[(int)BatteryRunTimeLogColumns.index] = (i+1);
                // For example, an erased slot reads a date of -1 and shows "Not Set" in every
                // cell.
                log_row[(int)BatteryRunTimeLogColumns.date] = date_value != -1 ? GlobalFunctions.Convert_date_robot_to_pc(date_value) : "Not Set";
                log_row[(int)BatteryRunTimeLogColumns.time] = time_value != ushort.MaxValue ? GlobalFunctions.Convert_time_minutes_robot_to_pc(time_value) : "Not Set";
                // Voltage and capacity are shown as the raw stored numbers, without any
                // conversion.
                log_row[(int)BatteryRunTimeLogColumns.battery_voltage] = battery_voltage_value != ushort.MaxValue ? battery_voltage_value.ToString() : "Not Set";
                log_row[(int)BatteryRunTimeLogColumns.battery_capacity] = battery_capacity_value != ushort.MaxValue ? battery_capacity_value.ToString() : "Not Set";
                log_row[(int)BatteryRunTimeLogColumns.operation_time_minutes] = operation_time_value != ushort.MaxValue ? GlobalFunctions.Convert_time_minutes_robot_to_pc(operation_time_value) : "Not Set";
                
                battery_run_time_log_table.Rows.Add(log_row);
            }

            return battery_run_time_log_table;
        }
        
        /// <summary>
        /// Writes sentinels into six runs of parameter ids that begin at 197 and are 10 apart; for
        /// i = 0 the ids are 197, 207, 217, 227, 237 and 247. This layout holds only while
        /// SYSTEM_OPERATION_STOP_EVENT_HISTORY_SIZE is at most 10, or the runs would overlap.
        /// </summary>
        public override void Erase_operation_log()
        {
            for (int i=0; i<SYSTEM_OPERATION_STOP_EVENT_HISTORY_SIZE; i++)
            {
                // The sentinel depends on the run: -1 for the first, ushort.MaxValue for the next
                // two and byte.MaxValue (255) for the last three.
                Update_eeprom(197 + i, -1);
                Update_eeprom(207 + i, ushort.MaxValue);
                Update_eeprom(217 + i, ushort.MaxValue);
                Update_eeprom(227 + i, byte.MaxValue);
                Update_eeprom(237 + i, byte.MaxValue);
                Update_eeprom(247 + i, byte.MaxValue);	                
            }
        }

        /// <summary>
        /// Builds one command description for each Normal built-in test of the RS robot type in
        /// BIT_table. Each one has a single Short parameter whose table lists that test's input
        /// parameter names and values.
        /// </summary>
        public List<GlobalVariables.ApiMessageCommandType> get_bit_command()
        {
            List<GlobalVariables.ApiMessageCommandType> bit_command = new List<GlobalVariables.ApiMessageCommandType>();

            foreach (var bit in GlobalVariables.BIT_table.FindAll(b => b.Robot_type==GlobalVariables.RobotType.RS_robot && b.Bit_type==GlobalVariables.BITType.Normal))
            {
                try
                {
                    // Every entry gets the same name and id, taken from BITType.Normal (an enum's
                    // GetHashCode gives its underlying value), so entries differ only in their
                    // parameter lists.
                    bit_command.Add(new GlobalVariables.ApiMessageCommandType(
                        GlobalVariables.BITType.Normal.ToString(),
                        GlobalVariables.BITType.Normal.GetHashCode(),
                        null, 
                        new List<GlobalVariables.ApiMessageParameterType>()
                        {
                            new GlobalVariables.ApiMessageParameterType(
                                GlobalVariables.BITType.Normal.ToString(),
                                GlobalVariables.ApiMessageParameterType.ParameterType.Short,
                                GlobalVariables.ApiMessageParameterType.ParameterOptions.Table,
                                bit.Input_parameters.Select(param => param.Name).ToList(),
                                bit.Input_parameters.Select(param => param.Value).ToList())
                        },
                        null));
                }
                catch (Exception)
                {

                }
            }

            return bit_command;
        }        

        /// <summary>
        /// Passes on the name as its BitNormalType value; an unknown name makes Enum.Parse throw.
        /// This overload's max_retry default of 3 replaces the other overload's 10.
        /// </summary>
        public override void Robot_start_bit(byte bit_type, string bit_name, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 3)
        {
            Robot_start_bit(bit_type, (int)Enum.Parse(typeof(BitNormalType), bit_name), params_to_change, wait_for_ack, max_waiting_time, max_retry);
        }

        public override void Robot_start_bit(byte bit_type, int bit_id, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 10)
        {
            // The payload starts with the type byte and the id byte; an id above 255 loses its
            // upper bits in the byte cast.
            List<byte> var_list = new List<byte> { bit_type, (byte)bit_id };

            if (bit_type == 1)
            {
                // Stores the matching table entry in the shared Current_bit. If no entry matches,
                // Find returns null and the next access throws.
                Current_bit = GlobalVariables.BIT_table.Find(bit => bit.Robot_type == GlobalVariables.RobotType.RS_robot && bit.Bit_id == bit_id && (int)bit.Bit_type == bit_type);
                if (params_to_change != null)
                    Current_bit.Params_to_change = params_to_change;

                // The normal payload is laid out as [type, id, count] and then two bytes for each
                // input parameter, in table order.
                var_list.Add((byte)Current_bit.Input_parameters.Count);
                foreach (GlobalVariables.NameValue parameter in Current_bit.Input_parameters)
                    var_list.AddRange(GlobalFunctions.Convert_short_value_to_byte_array((short)parameter.Value));
                if (params_to_change != null)
                    foreach (KeyValuePair<int, string> kv_pair in params_to_change)
                    {
                        byte[] tempshort = GlobalFunctions.Convert_short_value_to_byte_array(Int16.Parse(kv_pair.Value));
                        // Parameter k sits at indices 3 + 2k and 4 + 2k, after the three header
                        // bytes; key 1 writes indices 5 and 6. A key at or beyond the parameter
                        // count throws, and a value that is not a number makes Int16.Parse throw.
                        var_list[kv_pair.Key * 2 + 3] = tempshort[0];
                        var_list[kv_pair.Key * 2 + 4] = tempshort[1];
                    }
            }
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Bit, 0x50, 0x50, var_list, 0, 0, 30));
            if (wait_for_ack)
            {
                // Each attempt waits up to max_waiting_time ms, then sleeps 100 ms and resends.
                // The wait is checked before max_retry, so with max_retry 10 there are up to 11
                // sends and 11 waits. Running out of retries is not reported to the caller.
                while (!Wait_for_bit_acknowledge(max_waiting_time) && max_retry > 0)
                {
                    Thread.Sleep(100);
                    Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Bit, 0x50, 0x50, var_list, 0, 0, 30));
                    max_retry--;
                }
            }
        }
        
        /// <summary>
        /// Writes the same sentinels that Get_battery_run_time_log_table checks for, so erased
        /// slots show "Not Set" once the held values reflect these writes.
        /// </summary>
        public override void Erase_battery_run_time_log()
        {
            for (int i=0; i<BATTERY_RUN_TIME_HISTORY_SIZE; i++)
            {
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_DATE_1 + i, -1);
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_TIME_1 + i, ushort.MaxValue);
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_VOLTAGE_1 + i, ushort.MaxValue);
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_BATTERY_CAPACITY_1 + i, ushort.MaxValue);
                Update_eeprom((int)EepromParameterId.API_EEPROM_PARAM_ID_BATTERY_RUN_TIME_OPERATION_TIME_1 + i, ushort.MaxValue);
            }
        }
        
        public override bool Robot_get_rom_crc(bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // The event is reset before sending, so a signal left over from an earlier reply
            // cannot end this wait.
            Get_rom_crc_reset_event.Reset();
            Robot_packet_send(Robot_prepare_packet_to_send(ApiMessageId.rom_memory_test.GetHashCode(), 0, 0, null, 0, 0, 30));
            // Returns false only when waiting was requested and the event was not signalled within
            // max_waiting_time ms; without waiting it always returns true.
            if (wait_for_ack)
                if (!Get_rom_crc_reset_event.WaitOne(max_waiting_time))
                    return false;
                else
                {
                    Thread.Sleep(100);
                    return true;
                }
            else
                return true;
        }    
        
        public override void debug_enable_disable(bool enable)
        {
            List<byte> data = new List<byte>();
            // Convert.ToByte gives 1 for enable and 0 for disable, sent as a one-byte payload.
            data.Add(Convert.ToByte(enable));
            
            Robot_send_miscellaneous((int)MiscellaneousType.enable_disable_debug,data,false,500);
        }        

        public override void Get_sd_card_files_name()
        {
        }        
    }
}
