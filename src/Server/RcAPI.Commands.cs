/*
 * Turns operator requests into robot command packets and translates the robot's cached EEPROM
 * parameters into lawn-option views and back. Command methods build a byte payload, wrap it with
 * Robot_prepare_packet_to_send (message id, packet ids and UART type 0x1E) and pass it to
 * Robot_packet_send. The name-map methods turn enums into id-to-name dictionaries. The lawn-option
 * methods read and write Eeprom_param_values, so those values must have been loaded from the robot
 * before they are called. Calibration checks go through Robot_start_bit and rely on
 * Bit_results_received and Current_bit being set when a result arrives.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Server.GlobalVariables;
using static Server.GlobalFunctions;

namespace Server
{
    public partial class RcAPI : RobotAPI
    {
        /// <summary>
        /// Replaces ApiMessages with a new empty list and returns that same list object, so items a
        /// caller adds to the returned list also appear in ApiMessages.
        /// </summary>
        public override List<ApiMessageCommandType> Build_api_messages()
        {
            ApiMessages = new List<ApiMessageCommandType>();
            return ApiMessages;
        }

        /// <summary>
        /// Ignores parameter_id and always passes the connector keep-alive id from
        /// MiscellaneousType to the base implementation.
        /// </summary>
        public override void Robot_connector_keep_alive(int parameter_id = 0)
        {
            base.Robot_connector_keep_alive((int)MiscellaneousType.connector_communication_keep_alive);
        }

        /// <summary>
        /// Ignores parameter_id and always passes the reset-sleep-counter id from
        /// MiscellaneousType.
        /// </summary>
        public override void Robot_reset_sleep_counter(int parameter_id = 0)
        {
            base.Robot_reset_sleep_counter((int)MiscellaneousType.reset_sleep_counter);
        }

        /// <summary>
        /// Sends a special_information request with no payload; the requested type travels in the
        /// parameter_id field instead of in the parameter bytes.
        /// </summary>
        public override void Robot_get_special_information(int type)
        {            
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.special_information,
                packet_id1: 0, packet_id2: 0, parameters: null, parameter_id: type, bitmap: 0, uart_type_id: 0x1E));
        }

        /// <summary>
        /// Enum.Parse is case-sensitive. A string that is neither a BitNormalType member name nor a
        /// number throws ArgumentException.
        /// </summary>
        public override int Get_bit_test_id(string test_name)
        {
            return (int)Enum.Parse(typeof(BitNormalType), test_name);
        }

        /// <summary>
        /// The caller's parameter_id is ignored; the read always targets the debug misc bitmap
        /// EEPROM parameter.
        /// </summary>
        public override void Robot_get_debug_misc_bitmap(int parameter_id = 0)
        {
            base.Robot_get_debug_misc_bitmap((int)EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP);
        }

        /// <summary>
        /// Like the getter, this always writes to the debug misc bitmap parameter, whatever
        /// parameter_id is passed.
        /// </summary>
        public override void Robot_set_debug_misc_bitmap(uint param_value, int parameter_id = 0)
        {
            base.Robot_set_debug_misc_bitmap(param_value, (int)EepromParameterId.API_EEPROM_PARAM_ID_DEBUG_MISC_BITMAP);
        }

        /// <summary>
        /// Builds a six-byte payload: the two bytes of time, then left pwm, left direction, right
        /// pwm, right direction. Here pwm comes before direction, which is the opposite of the
        /// order used by Drive_motors_enable.
        /// </summary>
        public override void Mow_motors_enable(short time, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {
            List<byte> var_list = new List<byte>();
            // Byte order comes from Convert_short_value_to_byte_array; the payload keeps whatever
            // order it returns.
            byte[] tempShort = Convert_short_value_to_byte_array(time);
            var_list.Add(tempShort[0]);//top byte 1 in ICD
            var_list.Add(tempShort[1]);//top byte 2 in ICD
            var_list.Add(left_pwm);//not in ICD
            var_list.Add(left_direction);//not in ICD
            var_list.Add(right_pwm);
            var_list.Add(right_direction);
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Mow_motor,
                packet_id1: 0, packet_id2: 0, parameters: var_list, parameter_id: 0, bitmap: 0, uart_type_id: 0x1E));
        }

        /// <summary>
        /// The dictionary is keyed by each member's numeric value. If two EepromParameterId members
        /// shared a value, Add would throw ArgumentException.
        /// </summary>
        public override Dictionary<int, string> Get_eeprom_param_names()
        {
            Dictionary<int, string> newDict = new Dictionary<int, string>();
            //iterate enum
            foreach (EepromParameterId id in Enum.GetValues(typeof(EepromParameterId)))
            {
                newDict.Add((int)id, id.ToString());
            }
            return newDict;
        }

        /// <summary>
        /// Same mapping for EepromStringId; duplicate numeric values would make Add throw.
        /// </summary>
        public override Dictionary<int, string> Get_eeprom_string_names()
        {
            Dictionary<int, string> newDict = new Dictionary<int, string>();
            foreach (EepromStringId id in Enum.GetValues(typeof(EepromStringId)))
            {
                newDict.Add((int)id, id.ToString());
            }
            return newDict;
        }

        /// <summary>
        /// Same mapping for MiscellaneousType, giving names for the ids used by the keep-alive and
        /// sleep-counter calls.
        /// </summary>
        public override Dictionary<int, string> Get_miscellaneous_names()
        {
            Dictionary<int, string> newDict = new Dictionary<int, string>();
            //iterate enum
            foreach (MiscellaneousType id in Enum.GetValues(typeof(MiscellaneousType)))
            {
                newDict.Add((int)id, id.ToString());
            }
            return newDict;
        }

        public override Dictionary<int, string> Get_api_messages_names()
        {
            Dictionary<int, string> newDict = new Dictionary<int, string>();
            //iterate enum
            foreach (ApiMessageId id in Enum.GetValues(typeof(ApiMessageId)))
            {
                // An enum's GetHashCode is the hash of its underlying value, and for an int-backed
                // enum that is the value itself. With an int-backed ApiMessageId the keys
                // therefore match the (int) casts used by the other name maps.
                newDict.Add(id.GetHashCode(), id.ToString());
            }
            return newDict;
        }

        /// <summary>
        /// Runs one type-2 BIT per RobotCalibration member and records pass or fail under the
        /// member's hash code, which is its numeric value for an int-backed enum. Each check can
        /// block for up to one second, so the whole call takes roughly one second per calibration
        /// that gets no reply.
        /// </summary>
        public override Dictionary<int, bool> Get_calibrations_state()
        {
            Dictionary<int, bool> results = new Dictionary<int, bool>();

            try
            {
                foreach (RobotCalibration id in Enum.GetValues(typeof(RobotCalibration)))
                {
                    // The event is reset before each request, so a signal left over from the
                    // previous calibration is not taken as this one's result.
                    Bit_results_received.Reset();
                    // The id is cast to byte inside Robot_start_bit, so only its low 8 bits reach
                    // the robot.
                    Manager.Robot_api.Robot_start_bit((byte)2, id.GetHashCode(), null, false);
                    // wait for data from the robot
                    if (Bit_results_received.WaitOne(1000) && Current_bit.Test_pass)
                    {
                        results.Add(id.GetHashCode(), true);
                    }
                    else
                    {
                        results.Add(id.GetHashCode(), false);
                    }
                }
            }
            catch
            {

            }
            return results;
        }

        /// <summary>
        /// Resolves a BitNormalType name to its id and forwards it. The default max_retry here is
        /// 3, not the 10 of the int overload, and it is always passed on explicitly, so name-based
        /// calls retry at most 3 times unless told otherwise.
        /// </summary>
        public override void Robot_start_bit(byte bit_type, string bit_name, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 3)
        {
            Robot_start_bit(bit_type, (int)Enum.Parse(typeof(BitNormalType), bit_name), params_to_change, wait_for_ack, max_waiting_time, max_retry);
        }

        /// <summary>
        /// The payload starts with [bit_type, bit_id]. Only type 1 adds a parameter count followed
        /// by two bytes per input parameter; other types send those two bytes alone. Casting bit_id
        /// to byte keeps its low 8 bits, so 260 would go out as 4.
        /// </summary>
        public override void Robot_start_bit(byte bit_type, int bit_id, Dictionary<int, string> params_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 10)
        {
            List<byte> var_list = new List<byte>();
            var_list.Add(bit_type);//type
            var_list.Add((byte)bit_id);//bit_id

            if (bit_type == 1)
            {
                // find the test to do in BIT table
                Current_bit = BIT_table.Find(bit => bit.Robot_type == RobotType.RS_robot && bit.Bit_id == bit_id && (int)bit.Bit_type == bit_type);

                // Overrides are stored on Current_bit only when the caller supplies them.
                // Otherwise whatever Params_to_change the entry already holds is left as it is.
                if(params_to_change != null)
                    Current_bit.Params_to_change = params_to_change;

                if (Current_bit.Input_parameters.Count > 0)
                {
                    var_list.Add((byte)Current_bit.Input_parameters.Count);//number of params
                    foreach (NameValue parameter in Current_bit.Input_parameters)
                    {
                        // Each input parameter's default value is narrowed to a short before being
                        // split into two bytes.
                        byte[] tempshort = Convert_short_value_to_byte_array((short)parameter.Value);
                        var_list.Add(tempshort[0]);
                        var_list.Add(tempshort[1]);
                    }
                    // Overrides patch bytes already written rather than adding new ones. The first
                    // three bytes are type, id and count, so parameter k occupies indexes 3+2k and
                    // 4+2k; for example, key 1 writes indexes 5 and 6. A key at or past the
                    // parameter count throws ArgumentOutOfRangeException.
                    if(params_to_change != null)
                        foreach (KeyValuePair<int, string> kv_pair in Current_bit.Params_to_change)
                        {
                            // Int16.Parse throws FormatException for non-numeric text and
                            // OverflowException outside -32768..32767.
                            byte[] tempshort = Convert_short_value_to_byte_array(Int16.Parse(kv_pair.Value));
                            var_list[kv_pair.Key * 2 + 3] = tempshort[0];
                            var_list[kv_pair.Key * 2 + 4] = tempshort[1];
                        }
                }
                else
                {
                    // A type-1 BIT with no input parameters still sends an explicit count of zero.
                    var_list.Add((byte)0);//number of test_paramenters (no params)
                }
            }
            // BIT packets use 0x50 for both packet ids, whereas the other commands in this file
            // use 0.
            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Bit,
                packet_id1: 0x50, packet_id2: 0x50, parameters: var_list, parameter_id: 0, bitmap: 0, uart_type_id: 0x1E));
            if (wait_for_ack)
            {
                // The wait runs before the retry check, so there is always one more wait after the
                // last resend. With max_retry 3 and 1000 ms this means up to 4 sends and 4 waits,
                // about 4.3 s in the worst case. No result is returned, so the caller cannot tell
                // whether an acknowledge ever arrived.
                while (!Wait_for_bit_acknowledge(max_waiting_time) && max_retry > 0)
                {
                    System.Threading.Thread.Sleep(100);
                    Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.Bit,
                    packet_id1: 0x50, packet_id2: 0x50, parameters: var_list, parameter_id: 0, bitmap: 0, uart_type_id: 0x1E));
                    max_retry--;
                }
            }
        }

        /// <summary>
        /// Payload order is left direction, left pwm, right direction, right pwm, with direction
        /// before pwm, unlike Mow_motors_enable.
        /// </summary>
        public override void Drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
            List<byte> var_list = new List<byte> { left_direction, left_pwm, right_direction, right_pwm };

            Robot_packet_send(Robot_prepare_packet_to_send((int)ApiMessageId.drive_motor,
                packet_id1: 0, packet_id2: 0, parameters: var_list, parameter_id: 0, bitmap: 0, uart_type_id: 0x1E));
        }

        /// <summary>
        /// Builds one row per zone in the order Main, A, B, Subzone 1 to 4, seven rows in all, from
        /// cached EEPROM values and not from a fresh robot read. The zone's area parameter also
        /// decides column 1: a zone is Active when its area is nonzero. Column 3 adds 100 to the
        /// stored value, so a stored 20 shows as 120. Columns 7 and 8 add 1, turning a stored 0
        /// into "1".
        /// </summary>
        public override DataTable Get_lawn_options_table()
        {
            DataTable lawnOptionTable = Get_table_with_columns(Lawn_options_table_columns);
            DataRow row = lawnOptionTable.NewRow();

            row[0] = Zone_name[(int)Zones.Main_Zone];
            row[1] = Get_eeprom_value_by_id(199, Eeprom_param_values) != 0 ? "Active" : "Inactive" ;
            row[2] = Convert_area_robot_to_pc(Get_eeprom_value_by_id(199, Eeprom_param_values));
            row[3] = Get_eeprom_value_by_id(226, Eeprom_param_values) + 100;
            // The mow cycle interval is converted only for Main, A and B. Subzone rows never set
            // columns 4 and 5, so those cells stay DBNull.
            row[4] = Convert_mow_cycle_interval_robot_to_pc((int)Get_eeprom_value_by_id(147, Eeprom_param_values));
            row[5] = Get_eeprom_value_by_id(291, Eeprom_param_values) != 0 ? "Yes" : "No";
            row[6] = Get_eeprom_value_by_id(305, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[7] = (Get_eeprom_value_by_id(272, Eeprom_param_values) + 1).ToString();
            row[8] = (Get_eeprom_value_by_id(484, Eeprom_param_values) + 1).ToString();
            row[9] = Get_eeprom_value_by_id(295, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[10] = Get_eeprom_value_by_id(478, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawnOptionTable.Rows.Add(row);

            row = lawnOptionTable.NewRow();
            row[0] = Zone_name[(int)Zones.Zone_A];
            row[1] = Get_eeprom_value_by_id(200, Eeprom_param_values) != 0 ? "Active" : "Inactive";
            row[2] = Convert_area_robot_to_pc(Get_eeprom_value_by_id(200, Eeprom_param_values));
            row[3] = Get_eeprom_value_by_id(227, Eeprom_param_values) + 100;
            row[4] = Convert_mow_cycle_interval_robot_to_pc((int)Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_MOW_CYCLE_INTERVAL_ZONE_A, Eeprom_param_values));
            row[5] = Get_eeprom_value_by_id(292, Eeprom_param_values) != 0 ? "Yes" : "No";
            row[6] = Get_eeprom_value_by_id(306, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[7] = (Get_eeprom_value_by_id(408, Eeprom_param_values) + 1).ToString();
            row[8] = (Get_eeprom_value_by_id(485, Eeprom_param_values) + 1).ToString();
            row[9] = Get_eeprom_value_by_id(296, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[10] = Get_eeprom_value_by_id(479, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawnOptionTable.Rows.Add(row);

            row = lawnOptionTable.NewRow();
            row[0] = Zone_name[(int)Zones.Zone_B];
            row[1] = Get_eeprom_value_by_id(201, Eeprom_param_values) != 0 ? "Active" : "Inactive";
            row[2] = Convert_area_robot_to_pc(Get_eeprom_value_by_id(201, Eeprom_param_values));
            row[3] = Get_eeprom_value_by_id(228, Eeprom_param_values) + 100;
            row[4] = Convert_mow_cycle_interval_robot_to_pc((int)Get_eeprom_value_by_id(149, Eeprom_param_values));
            row[5] = Get_eeprom_value_by_id(293, Eeprom_param_values) != 0 ? "Yes" : "No";
            row[6] = Get_eeprom_value_by_id(307, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[7] = (Get_eeprom_value_by_id(409, Eeprom_param_values) + 1).ToString();
            row[8] = (Get_eeprom_value_by_id(486, Eeprom_param_values) + 1).ToString();
            row[9] = Get_eeprom_value_by_id(297, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[10] = Get_eeprom_value_by_id(480, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawnOptionTable.Rows.Add(row);

            row = lawnOptionTable.NewRow();
            row[0] = Zone_name[(int)Zones.Subzone_1];
            // A subzone is Active only when its area is nonzero and its enable-subzone parameter
            // is nonzero as well.
            row[1] = Get_eeprom_value_by_id(202, Eeprom_param_values) != 0 && Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_1, Eeprom_param_values) != 0 ? "Active" : "Inactive";
            row[2] = Convert_area_robot_to_pc(Get_eeprom_value_by_id(202, Eeprom_param_values));
            row[3] = Get_eeprom_value_by_id(229, Eeprom_param_values) + 100;
            row[6] = Get_eeprom_value_by_id(449, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[7] = (Get_eeprom_value_by_id(410, Eeprom_param_values) + 1).ToString();
            row[8] = (Get_eeprom_value_by_id(487, Eeprom_param_values) + 1).ToString();
            row[9] = Get_eeprom_value_by_id(298, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[10] = Get_eeprom_value_by_id(480, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawnOptionTable.Rows.Add(row);

            row = lawnOptionTable.NewRow();
            row[0] = Zone_name[(int)Zones.Subzone_2];
            row[1] = Get_eeprom_value_by_id(203, Eeprom_param_values) != 0 && Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_2, Eeprom_param_values) != 0 ? "Active" : "Inactive";
            row[2] = Convert_area_robot_to_pc(Get_eeprom_value_by_id(203, Eeprom_param_values));
            row[3] = Get_eeprom_value_by_id(230, Eeprom_param_values) + 100;
            row[6] = Get_eeprom_value_by_id(450, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[7] = (Get_eeprom_value_by_id(411, Eeprom_param_values) + 1).ToString();
            row[8] = (Get_eeprom_value_by_id(488, Eeprom_param_values) + 1).ToString();
            row[9] = Get_eeprom_value_by_id(299, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawnOptionTable.Rows.Add(row);

            row = lawnOptionTable.NewRow();
            row[0] = Zone_name[(int)Zones.Subzone_3];
            row[1] = Get_eeprom_value_by_id(204, Eeprom_param_values) != 0 && Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_3, Eeprom_param_values) != 0 ? "Active" : "Inactive";
            row[2] = Convert_area_robot_to_pc(Get_eeprom_value_by_id(204, Eeprom_param_values));
            row[3] = Get_eeprom_value_by_id(231, Eeprom_param_values) + 100;
            row[6] = Get_eeprom_value_by_id(451, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[7] = (Get_eeprom_value_by_id(412, Eeprom_param_values) + 1).ToString();
            row[8] = (Get_eeprom_value_by_id(489, Eeprom_param_values) + 1).ToString();
            row[9] = Get_eeprom_value_by_id(300, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawnOptionTable.Rows.Add(row);

            row = lawnOptionTable.NewRow();
            row[0] = Zone_name[(int)Zones.Subzone_4];
            row[1] = Get_eeprom_value_by_id(205, Eeprom_param_values) != 0 && Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_4, Eeprom_param_values) != 0 ? "Active" : "Inactive";
            row[2] = Convert_area_robot_to_pc(Get_eeprom_value_by_id(205, Eeprom_param_values));
            row[3] = Get_eeprom_value_by_id(232, Eeprom_param_values) + 100;
            row[6] = Get_eeprom_value_by_id(452, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            row[7] = (Get_eeprom_value_by_id(413, Eeprom_param_values) + 1).ToString();
            row[8] = (Get_eeprom_value_by_id(490, Eeprom_param_values) + 1).ToString();
            row[9] = Get_eeprom_value_by_id(301, Eeprom_param_values) != 0 ? "Enable" : "Disable";
            lawnOptionTable.Rows.Add(row);
            return lawnOptionTable;
        }

        /// <summary>
        /// Decodes the scheduling options from cached EEPROM values. Send_lawn_options_info writes
        /// the same fields back with the inverse encoding.
        /// </summary>
        public override LawnOptionsInfo Get_lawn_options_info()
        {
            LawnOptionsInfo info = new LawnOptionsInfo();

            info.program_enable = Get_eeprom_value_by_id(290, Eeprom_param_values) == 0 ? false : true;
            // Offered only when the robot reports more than 509 parameters; the zone schedule
            // flags below are read from ids 509 to 515.
            info.show_program_enable = Number_of_eeproms_in_robot> 509 ? true : false;

            // Parameter 233 is a day bitmask in which bit n marks day n as inactive. For example,
            // a value of 0x41 (65) sets Sunday (bit 0) and Saturday (bit 6).
            info.inactive_days[(int)Days.Sunday] = (Get_eeprom_value_by_id(233, Eeprom_param_values) & 0x01) == 1;
            info.inactive_days[(int)Days.Monday] = (Get_eeprom_value_by_id(233, Eeprom_param_values) & 0x02) == 2;
            info.inactive_days[(int)Days.Tuesday] = (Get_eeprom_value_by_id(233, Eeprom_param_values) & 0x04) == 4;
            info.inactive_days[(int)Days.Wednesday] = (Get_eeprom_value_by_id(233, Eeprom_param_values) & 0x08) == 8;
            info.inactive_days[(int)Days.Thursday] = (Get_eeprom_value_by_id(233, Eeprom_param_values) & 0x10) == 16;
            info.inactive_days[(int)Days.Friday] = (Get_eeprom_value_by_id(233, Eeprom_param_values) & 0x20) == 32;
            info.inactive_days[(int)Days.Saturday] = (Get_eeprom_value_by_id(233, Eeprom_param_values) & 0x40) == 64;

            info.incative_time1_enable =  Get_eeprom_value_by_id(311,Eeprom_param_values) == 0?false :true;
            info.incative_time2_enable = Get_eeprom_value_by_id(312, Eeprom_param_values) == 0 ? false : true;

            // The stored values are minutes since midnight. TimeSpan(0, minutes, 0) normalises
            // them, so 90 becomes 01:30.
            info.inactive_hour_from_1 = new TimeSpan(0, (int)Get_eeprom_value_by_id(79, Eeprom_param_values), 0);
            info.inactive_hour_to_1 = new TimeSpan(0, (int)Get_eeprom_value_by_id(81, Eeprom_param_values), 0);
            info.inactive_hour_from_2 = new TimeSpan(0, (int)Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_INACTIVE_TIME_FROM_2, Eeprom_param_values), 0);
            info.inactive_hour_to_2 = new TimeSpan(0, (int)Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_INACTIVE_TIME_TO_2, Eeprom_param_values), 0);

            // The main zone depends only on its schedule flag. Every other zone is also disabled
            // when its related zone parameter holds -1, even if its schedule flag is set.
            info.program_zones_enabled[(int)Zones.Main_Zone] = Get_eeprom_value_by_id(509, Eeprom_param_values) == 0 ? false : true;
            info.program_zones_enabled[(int)Zones.Zone_A] = Get_eeprom_value_by_id(510, Eeprom_param_values) == 0 || Get_eeprom_value_by_id(6, Eeprom_param_values)== -1 ? false : true;
            info.program_zones_enabled[(int)Zones.Zone_B] = Get_eeprom_value_by_id(511, Eeprom_param_values) == 0 || Get_eeprom_value_by_id(7, Eeprom_param_values)== -1 ? false : true;
            info.program_zones_enabled[(int)Zones.Subzone_1] = Get_eeprom_value_by_id(512, Eeprom_param_values) == 0 || Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_1, Eeprom_param_values) == -1? false : true;
            info.program_zones_enabled[(int)Zones.Subzone_2] = Get_eeprom_value_by_id(513, Eeprom_param_values) == 0 || Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_2, Eeprom_param_values) == -1? false : true;
            info.program_zones_enabled[(int)Zones.Subzone_3] = Get_eeprom_value_by_id(514, Eeprom_param_values) == 0 || Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_3, Eeprom_param_values) == -1 ? false : true;
            info.program_zones_enabled[(int)Zones.Subzone_4] = Get_eeprom_value_by_id(515, Eeprom_param_values) == 0 || Get_eeprom_value_by_id((int)EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_ZONE_MAIN_SUBZONE_4, Eeprom_param_values) == -1 ? false : true;
            return info;
        }

        /// <summary>
        /// Writes each lawn option back to the EEPROM parameter that Get_lawn_options_info reads it from, in the same encoding
        /// </summary>
        /// <returns>True when the robot acknowledged every write</returns>
        public override bool Send_lawn_options_info(LawnOptionsInfo lawn_options_info)
        {
            // Rebuilds the bitmask that Get_lawn_options_info decodes: array index n sets bit n.
            // If only indexes 0 and 6 are true, the result is 1 + 64 = 65.
            int inactive_days = 0;
            for (int day = 0; day < lawn_options_info.inactive_days.Length; day++)
                inactive_days |= lawn_options_info.inactive_days[day] ? 1 << day : 0;

            // The times are written as whole minutes. The (int) cast truncates, so 01:30:45 is
            // stored as 90 and the seconds are lost.
            var values = new Dictionary<EepromParameterId, int>
            {
                { EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM, lawn_options_info.program_enable ? 1 : 0 },
                { EepromParameterId.API_EEPROM_PARAM_ID_PROGRAM_INACTIVE_DAYS, inactive_days },
                { EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_INACTIVE_TIME_1, lawn_options_info.incative_time1_enable ? 1 : 0 },
                { EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_INACTIVE_TIME_2, lawn_options_info.incative_time2_enable ? 1 : 0 },
                { EepromParameterId.API_EEPROM_PARAM_ID_INACTIVE_TIME_FROM_1, (int)lawn_options_info.inactive_hour_from_1.TotalMinutes },
                { EepromParameterId.API_EEPROM_PARAM_ID_INACTIVE_TIME_TO_1, (int)lawn_options_info.inactive_hour_to_1.TotalMinutes },
                { EepromParameterId.API_EEPROM_PARAM_ID_INACTIVE_TIME_FROM_2, (int)lawn_options_info.inactive_hour_from_2.TotalMinutes },
                { EepromParameterId.API_EEPROM_PARAM_ID_INACTIVE_TIME_TO_2, (int)lawn_options_info.inactive_hour_to_2.TotalMinutes }
            };
            // Each zone index is added to the main-zone schedule id, which relies on the schedule
            // ids being consecutive in Zones order. A repeated key would make Add throw before
            // anything is sent.
            for (int zone = (int)Zones.Main_Zone; zone <= (int)Zones.Subzone_4; zone++)
                values.Add(EepromParameterId.API_EEPROM_PARAM_ID_ENABLE_PROGRAM_SCHEDULE_ZONE_MAIN + zone, lawn_options_info.program_zones_enabled[zone] ? 1 : 0);

            bool all_acknowledged = true;
            foreach (var value in values)
            {
                // After an acknowledged write the cached value is updated too, so later reads
                // reflect it without another fetch. A write that fails leaves the cached value
                // unchanged and does not stop the remaining writes.
                if (Robot_set_eeprom_param((int)value.Key, (uint)value.Value, true))
                    Eeprom_param_values.Find(parameter => parameter.Parameter_id == (int)value.Key).Parameter_value = value.Value;
                else
                    all_acknowledged = false;
            }
            return all_acknowledged;
        }
    }
}
