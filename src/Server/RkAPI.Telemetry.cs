/*
 * Decodes one telemetry packet from the mower into the TELEMETRY_INFO entry of Response_info, one
 * api_parameters slot per reading, then copies three identity values into Manager.Robot_info.
 * Every reading sits at a fixed byte offset and is decoded only when that offset is below the
 * configured telemetry data size and before the packet's checksum byte; otherwise its slot gets a
 * default. Single bytes are stored as they are, wider fields go through GlobalFunctions helpers,
 * and a few status bytes are split into separate bits. The Manager copy has to run last because
 * it reads the slots this same call has just written.
 */
using System.Windows.Forms;
using System.IO.Ports; 


namespace Server
{
    /// <summary>
    /// Robot-specific decoder that overrides the RobotAPI telemetry hook and declares no fields of
    /// its own. Response_info, Manager and the API_MSG_TYPE_RK_TELEMETRY_ offset constants it
    /// relies on all come from outside this class, and the method writes its results into them.
    /// </summary>
    public partial class RkAPI : RobotAPI
    {
        /// <summary>
        /// Decoding depends only on the bytes of incoming_packet and on the offset constants, so
        /// the same packet always yields the same slot values. Each slot written here is
        /// overwritten on every call, so no value carries over from an earlier packet. The guards
        /// compare offsets with the configured size, cut to the received message_size, so a field
        /// that a shorter packet does not carry gets its default.
        /// </summary>
        public override void Analyze_incoming_telemetry_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {

            // Upper bound for every offset check below: the configured size, or the offset of the
            // checksum byte (message_size - 1) when fewer bytes arrived. Example: if the bound were
            // 20, offsets 8 through 19 would be decoded and every field starting at 20 or later
            // would get its default.
            int WRAPPER_SIZE_POST_V4 = System.Math.Min(API_MSG_TYPE_RK_TELEMETRY_DATA_SIZE, message_size - 1);


 

                // The pattern used throughout is offset < size ? decoded value : default, and the
                // test checks only where a field starts. Offset 8 is one raw byte, so this slot
                // holds 0 to 255. Bytes 0 to 7 of the packet are not read by this method.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[0].parameter = API_MSG_TYPE_RK_TELEMETRY_LIFT_STATE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_LIFT_STATE] : 0;   
 

                // Slots 1 to 3 are two-byte fields at the consecutive offsets 9, 11 and 13. Each
                // is decoded by the ushort helper and cast to ushort, which keeps the stored value
                // in the range 0 to 65535.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[1].parameter = API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_LEFT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_LEFT)) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[2].parameter = API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_RIGHT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_FRONT_RIGHT)) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[3].parameter = API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_REAR < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_REAR)) : 0;   
 

                // Offset 15 is decoded by the ulong helper, and the next field starts at 19, so
                // this reading takes up bytes 15 to 18 of the packet.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[4].parameter = API_MSG_TYPE_RK_TELEMETRY_REMOTE_CONTROL_BUTTONS < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REMOTE_CONTROL_BUTTONS) : 0;   
 

                // Offsets 19 and 20 are single raw bytes, each holding 0 to 255.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[5].parameter = API_MSG_TYPE_RK_TELEMETRY_ROBOT_BUTTONS < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_ROBOT_BUTTONS] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[6].parameter = API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_CONFIGURATION < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_CONFIGURATION] : 0;   
 

                // The two bytes at offset 21 fill slot 7, which the end of this method copies into
                // Software_release_id.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[7].parameter = API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_RELEASE_ID < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_RELEASE_ID)) : 0;   
 

                // Like the slots above, offsets come from named API_MSG_TYPE_RK_TELEMETRY_ constants,
                // so moving a field in the packet layout means changing its
                // constant, not this code. Each guard uses the same constant as its read, so the
                // check and the access always refer to the same byte.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[8].parameter = API_MSG_TYPE_RK_TELEMETRY_HARDWARE_VERSION_ID < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_HARDWARE_VERSION_ID] : 0;   
 

                // Drive PWM values for the left and right motors are single bytes.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[9].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_PWM < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_PWM] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[10].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_PWM < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_PWM] : 0;   
 

                // Drive currents are unsigned two-byte values.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[11].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_CURRENT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_CURRENT)) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[12].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_CURRENT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_CURRENT)) : 0;   
 

                // Drive speeds are single raw bytes, so neither side can show a negative value
                // here.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[13].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_SPEED < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_LEFT_SPEED] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[14].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_SPEED < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_RIGHT_SPEED] : 0;   
 

                // Slots 15 and 16 both read the drive overcurrent byte. Slot 15 keeps bit 0 and is
                // 0 or 1. Slot 16 masks bit 1 without shifting, so it is 0 or 2. Example: byte
                // 0x03 gives 1 and 2, byte 0x02 gives 0 and 2, so any nonzero value in slot 16
                // means the bit was set.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[15].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_OVERCURRENT < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_OVERCURRENT] & 0x1 : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[16].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_OVERCURRENT < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_DRIVE_OVERCURRENT] & 0x2 : 0;   
 

                // Mowing PWM is one byte, and mowing current at slot 18 is an unsigned two-byte
                // value.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[17].parameter = API_MSG_TYPE_RK_TELEMETRY_MOW_PWM < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOW_PWM] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[18].parameter = API_MSG_TYPE_RK_TELEMETRY_MOW_CURRENT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_MOW_CURRENT)) : 0;   
 

                // Unlike the drive overcurrent byte, the mowing overcurrent byte is stored whole,
                // with all eight bits and no masking.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[19].parameter = API_MSG_TYPE_RK_TELEMETRY_MOW_OVERCURRENT < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOW_OVERCURRENT] : 0;   
 

                // Signed readings: the two bytes are decoded as ushort, passed through
                // Convert_ushort_to_short and cast to short, so the stored value always fits in
                // -32768 to 32767. The same chain recurs for every short-typed field below,
                // including the Y and Z axes that follow.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[20].parameter = API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_X < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_X))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[21].parameter = API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Y < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Y))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[22].parameter = API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Z < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ACCELEROMETER_Z))) : 0;   
 

                // Front boundary-wire block, slots 23 to 30. State, amplitudes and signal detect
                // are single bytes, and the left and right gains at slots 26 and 27 go through the
                // signed chain.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[23].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_STATE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_STATE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[24].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AMPLITUDE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AMPLITUDE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[25].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AMPLITUDE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AMPLITUDE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[26].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_LEFT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_LEFT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[27].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_RIGHT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_GAIN_RIGHT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[28].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_SIGNAL_DETECT < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_SIGNAL_DETECT] : 0;   
 

                // Front in/out counts use the unsigned ushort path, while the rear counts in slots
                // 83 and 84 use the signed chain. The same raw bytes can therefore end up as
                // different stored values: a raw 65535 appears as 65535 here but cannot exceed
                // 32767 there.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[29].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_IN_OUT_COUNT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_IN_OUT_COUNT)) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[30].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_IN_OUT_COUNT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_IN_OUT_COUNT)) : 0;   
 

                // Heading is unsigned two bytes. The accumulated distance and the left and right
                // tick counts after it use the ulong helper.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[31].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ROBOT_HEADING_DIRECTION < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ROBOT_HEADING_DIRECTION)) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[32].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ACCUMULATE_DISTANCE < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_ACCUMULATE_DISTANCE) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[33].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_LEFT_TICKS < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_LEFT_TICKS) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[34].parameter = API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_RIGHT_TICKS < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_DRIVE_ODOMETER_RIGHT_TICKS) : 0;   
 

                // Battery and charging block. Battery voltage, charge voltage and charge current
                // are unsigned, but battery current at slot 36 goes through the signed chain.
                // Battery state, charge PWM and charge stage are single bytes.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[35].parameter = API_MSG_TYPE_RK_TELEMETRY_BATTERY_VOLT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BATTERY_VOLT)) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[36].parameter = API_MSG_TYPE_RK_TELEMETRY_BATTERY_CURRENT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BATTERY_CURRENT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[37].parameter = API_MSG_TYPE_RK_TELEMETRY_BATTERY_STATE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_BATTERY_STATE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[38].parameter = API_MSG_TYPE_RK_TELEMETRY_CHARGE_VOLT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_CHARGE_VOLT)) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[39].parameter = API_MSG_TYPE_RK_TELEMETRY_CHARGE_CURRENT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_CHARGE_CURRENT)) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[40].parameter = API_MSG_TYPE_RK_TELEMETRY_CHARGE_PWM < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_CHARGE_PWM] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[41].parameter = API_MSG_TYPE_RK_TELEMETRY_CHARGE_STAGE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_CHARGE_STAGE] : 0;   
 

                // Tilt state is one byte, and both tilt angles use the signed chain.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[42].parameter = API_MSG_TYPE_RK_TELEMETRY_TILT_STATE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_TILT_STATE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[43].parameter = API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_VERTICAL < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_VERTICAL))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[44].parameter = API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_HORIZONTAL < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_TILT_ANGLE_HORIZONTAL))) : 0;   
 

                // Slope state and system switch state are single raw bytes.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[45].parameter = API_MSG_TYPE_RK_TELEMETRY_SLOPE_STATE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SLOPE_STATE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[46].parameter = API_MSG_TYPE_RK_TELEMETRY_SYSTEM_SWITCH_STATE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SYSTEM_SWITCH_STATE] : 0;   
 

                // Mainboard temperature is one byte run through Convert_ubyte_to_sbyte instead of
                // being stored raw like its neighbours.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[47].parameter = API_MSG_TYPE_RK_TELEMETRY_MAINBOARD_TEMPERATURE < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_ubyte_to_sbyte(incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MAINBOARD_TEMPERATURE]) : 0;   
 

                // Bumper state is stored as a whole byte. The bumper axis readings come later, at
                // slots 72 to 74.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[48].parameter = API_MSG_TYPE_RK_TELEMETRY_BUMPER_STATE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_BUMPER_STATE] : 0;   
 

                // Slots 49, 50, 91 and 92 each take one bit of the motor-direction byte: bits 0,
                // 1, 2 and 3. Each bit is shifted down so the slot holds 0 or 1. Example: byte
                // 0x0A (binary 1010) gives slot 49 = 0, slot 50 = 1, slot 91 = 0, slot 92 = 1.
                // Bits 4 to 7 are not decoded.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[49].parameter = API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION] & 0x1 : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[50].parameter = API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION < WRAPPER_SIZE_POST_V4 ? (incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION] >> 1) & 0x1 : 0;   
 

                // System time is a single byte here, so only 0 to 255 is stored. The RTC time and
                // date at slots 58 and 59 use the ulong helper instead.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[52].parameter = API_MSG_TYPE_RK_TELEMETRY_SYSTEM_TIME < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SYSTEM_TIME] : 0;   
 

                // The AGC voltages for the left and right wire sensors are single bytes.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[53].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AGC_VOLTAGE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_AGC_VOLTAGE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[54].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AGC_VOLTAGE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_AGC_VOLTAGE] : 0;   
 

                // Slot 55 holds the software test id, which the end of this method copies into
                // Manager.Robot_info.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[55].parameter = API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_TEST_ID < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_SOFTWARE_VERSION_TEST_ID] : 0;   
 

                // Coprocessor version and coprocessor test id are single bytes, as is the
                // Bluetooth version at slot 61.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[56].parameter = API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[57].parameter = API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION_TEST_ID < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_COPROCESSOR_SOFTWARE_VERSION_TEST_ID] : 0;   
 

                // RTC time and date are decoded by the ulong helper, like the odometer totals.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[58].parameter = API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_RTC_TIME < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_RTC_TIME) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[59].parameter = API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_DATE < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_ROBOT_CURRENT_DATE) : 0;   
 

                // Slot 60 holds the model id, which the end of this method copies into
                // Manager.Robot_info.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[60].parameter = API_MSG_TYPE_RK_TELEMETRY_ROBOT_MODEL_ID < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_ROBOT_MODEL_ID] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[61].parameter = API_MSG_TYPE_RK_TELEMETRY_BLUETOOTH_SOFTWARE_VERSION < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_BLUETOOTH_SOFTWARE_VERSION] : 0;   
 

                // Linear amplitudes for the front wire use the ulong helper. The frequency
                // magnitudes, double-frequency magnitudes, phase shifts and sensor gains in slots
                // 64 to 71 use the signed chain.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[62].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_LINEAR_AMPLITUDE < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_LINEAR_AMPLITUDE) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[63].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_LINEAR_AMPLITUDE < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_LINEAR_AMPLITUDE) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[64].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_FREQUENCY_MAGNITUDE < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_FREQUENCY_MAGNITUDE))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[65].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_FREQUENCY_MAGNITUDE < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_FREQUENCY_MAGNITUDE))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[66].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[67].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[68].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_PHASE_SHIFT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_PHASE_SHIFT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[69].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_PHASE_SHIFT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_PHASE_SHIFT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[70].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_SENSOR_GAIN < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_LEFT_SENSOR_GAIN))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[71].parameter = API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_SENSOR_GAIN < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_WIRE_RIGHT_SENSOR_GAIN))) : 0;   
 

                // Bumper X, Y and Z readings are signed two-byte values.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[72].parameter = API_MSG_TYPE_RK_TELEMETRY_BUMPER_X_READING < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BUMPER_X_READING))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[73].parameter = API_MSG_TYPE_RK_TELEMETRY_BUMPER_Y_READING < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BUMPER_Y_READING))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[74].parameter = API_MSG_TYPE_RK_TELEMETRY_BUMPER_Z_READING < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BUMPER_Z_READING))) : 0;   
 

                // The rear-wire block in slots 75 to 90 follows the front-wire layout with its own
                // offsets. The one difference is that the in/out counts at slots 83 and 84 are
                // signed here.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[75].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_STATE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_STATE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[76].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_AMPLITUDE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_AMPLITUDE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[77].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_AMPLITUDE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_AMPLITUDE] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[78].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_LINEAR_AMPLITUDE < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_LINEAR_AMPLITUDE) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[79].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_LINEAR_AMPLITUDE < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_LINEAR_AMPLITUDE) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[80].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_LEFT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_LEFT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[81].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_RIGHT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_GAIN_RIGHT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[82].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_SIGNAL_DETECT < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_SIGNAL_DETECT] : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[83].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_IN_OUT_COUNT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_IN_OUT_COUNT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[84].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_IN_OUT_COUNT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_IN_OUT_COUNT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[85].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_FREQUENCY_MAGNITUDE < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_FREQUENCY_MAGNITUDE))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[86].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_FREQUENCY_MAGNITUDE < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_FREQUENCY_MAGNITUDE))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[87].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_DOUBLE_FREQUENCY_MAGNITUDE))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[88].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_DOUBLE_FREQUENCY_MAGNITUDE))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[89].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_PHASE_SHIFT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_LEFT_PHASE_SHIFT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[90].parameter = API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_PHASE_SHIFT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_REAR_WIRE_RIGHT_PHASE_SHIFT))) : 0;   
 

                // Bits 2 and 3 of the motor-direction byte, continuing the split started at slots
                // 49 and 50. Each value is shifted down to 0 or 1.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[91].parameter = API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION < WRAPPER_SIZE_POST_V4 ? (incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION] >> 2) & 0x1 : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[92].parameter = API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION < WRAPPER_SIZE_POST_V4 ? (incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOTORS_DIRECTION] >> 3) & 0x1 : 0;   
 

                // Left and right mowing motor RPM use the signed chain.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[93].parameter = API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_LEFT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_LEFT))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[94].parameter = API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_RIGHT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_RPM_RIGHT))) : 0;   
 

                // The front wheel odometer uses the ulong helper, like the drive odometer ticks at
                // slots 33 and 34.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[95].parameter = API_MSG_TYPE_RK_TELEMETRY_FRONT_WHEEL_ODOMETER_TICKS < WRAPPER_SIZE_POST_V4 ? GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_FRONT_WHEEL_ODOMETER_TICKS) : 0;   
 

                // Right mowing motor temperature is a signed two-byte value.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[96].parameter = API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_TEMPERATURE_RIGHT < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_MOW_MOTOR_TEMPERATURE_RIGHT))) : 0;   
 

                // Slots 97, 98, 100 and 102 default to -1 instead of 0 when their offset is out of
                // range. A byte that is present is always 0 to 255, so -1 can only mean the field
                // was not decoded, while 0 remains a real reading.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[97].parameter = API_MSG_TYPE_RK_TELEMETRY_MOW_RIGHT_THERMISTOR_DISCONNECT < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_MOW_RIGHT_THERMISTOR_DISCONNECT] : -1;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[98].parameter = API_MSG_TYPE_RK_TELEMETRY_LIFT_PRESS_STATE < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_LIFT_PRESS_STATE] : -1;   
 

                // Battery capacity uses the signed chain. Battery percent at slot 100 is a single
                // byte with the -1 default.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[99].parameter = API_MSG_TYPE_RK_TELEMETRY_BATTERY_CAPACITY < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BATTERY_CAPACITY))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[100].parameter = API_MSG_TYPE_RK_TELEMETRY_BATTERY_PERCENT < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_BATTERY_PERCENT] : -1;   
 

                // Rear-left lift reading is unsigned two bytes. Lift press state at slot 98 is a
                // single byte with the -1 default.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[101].parameter = API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_REAR_LEFT < WRAPPER_SIZE_POST_V4 ? (ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_LIFT_READING_REAR_LEFT)) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[102].parameter = API_MSG_TYPE_RK_TELEMETRY_BATTERY_MAX_ERROR < WRAPPER_SIZE_POST_V4 ? incoming_packet[API_MSG_TYPE_RK_TELEMETRY_BATTERY_MAX_ERROR] : -1;   
 

                // Working SOC, working capacity and working temperature all use the signed chain
                // and default to 0.
                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[103].parameter = API_MSG_TYPE_RK_TELEMETRY_BATTERY_WORKING_SOC < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BATTERY_WORKING_SOC))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[104].parameter = API_MSG_TYPE_RK_TELEMETRY_BATTERY_WORKING_CAPACITY < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BATTERY_WORKING_CAPACITY))) : 0;   
 

                Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[105].parameter = API_MSG_TYPE_RK_TELEMETRY_BATTERY_WORKING_TEMPERATURE < WRAPPER_SIZE_POST_V4 ? (short)GlobalFunctions.Convert_ushort_to_short((ushort)(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, API_MSG_TYPE_RK_TELEMETRY_BATTERY_WORKING_TEMPERATURE))) : 0;   
 
 

                // The identity fields are copied only after every slot has been filled, so they
                // reflect this packet; moving these lines above the decoding would copy the
                // previous packet's values. If an identity offset lies at or beyond the size, the
                // copied id is 0, because slots 7, 55 and 60 all default to 0.
                Manager.Robot_info.Software_release_id = (int)Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[7].parameter;
                // The test id comes from the single byte at the SOFTWARE_VERSION_TEST_ID offset,
                // so it is 0 to 255.
                Manager.Robot_info.Software_test_id = (int)Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[55].parameter;
                // The model id is also a single byte, 0 to 255.
                Manager.Robot_info.Model_id = (int)Response_info[(int)RESPONSE_TYPE.TELEMETRY_INFO ].api_parameters[60].parameter;
            

        }
    }
}
