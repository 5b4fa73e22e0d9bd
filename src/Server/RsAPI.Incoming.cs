/*
 * Decodes two kinds of RS robot replies: built-in test results and EEPROM string reads. The test
 * decoder fills the shared Current_bit record from fixed byte offsets and then passes it to
 * Manager.Test_result_handler for short and long replies alike, unless BIT_table is null. The
 * string decoder lets the base class run first, then copies three strings from Response_info into
 * Manager.Robot_info.
 */
using System;
using System.Linq;

namespace Server
{
    public partial class RsAPI : RobotAPI
    {
        public override void Analyze_incoming_bit_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Without a BIT table the reply is dropped and no result handler runs.
            if (GlobalVariables.BIT_table == null)
                return;

            // Byte 1 minus one decides the reply kind: byte 1 = 9 gives 8, a plain pass/fail
            // reply, while 10 gives 9, a smart test with counts and values.
            int message_length = incoming_packet[1] - 1;
            Current_bit.Is_smart_test = message_length > 8 ? true : false;
            // A zero word at offset 6 means pass; any nonzero value marks failure.
            Current_bit.Test_pass = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6) == 0 ? true : false;

            // Short replies carry no counts or values, so only the pass flag is reported.
            if (Current_bit.Is_smart_test == false)
            {
                Manager.Test_result_handler(Current_bit);
                return;
            }
            int number_of_output_parameters = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8);
            int number_of_input_parameters = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
            // The output total at offset 8 includes the inputs, so 6 outputs and 2 inputs leave 4
            // output values after the inputs.
            int mid_test_number_of_output_parameters = number_of_output_parameters - number_of_input_parameters;
            // Each 32-bit mask is two ushorts with the first as the high half: 0x0001 at offset 12
            // and 0x0002 at 14 give 0x00010002.
            Current_bit.Bit_error = ((GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 12) & 0xffff) << 16) | (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 14) & 0xffff);
            Current_bit.Bit_warnings = ((GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 16) & 0xffff) << 16) | (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 18) & 0xffff);
            // These four writes need at least four output slots in Current_bit.
            Current_bit.Output_parameters[0].Value = mid_test_number_of_output_parameters;
            Current_bit.Output_parameters[1].Value = number_of_input_parameters;
            Current_bit.Output_parameters[2].Value = Current_bit.Bit_error;
            Current_bit.Output_parameters[3].Value = Current_bit.Bit_warnings;
            if (Current_bit.Input_parameters != null)
            {
                // Any exception, such as a read past the packet end, stops the filling and leaves
                // later values unchanged; the result is still reported below.
                try
                {
                    // Inputs start at offset 20, two bytes each, read as signed 16-bit; the loop
                    // ends at the smaller of the reported count and the slots available.
                    for (int i = 0; i < number_of_input_parameters; i++)
                    {
                        if (i == Current_bit.Input_parameters.Count)
                            break;
                        Current_bit.Input_parameters[i].Value = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 20 + i * 2));
                    }
                }
                catch (Exception)
                {

                }
            }
            if (Current_bit.Output_parameters != null)
            {
                try
                {
                    // Outputs follow the inputs, so with 2 inputs the first is at 20 + 2*2 = 24
                    // and the next at 26. Writing starts at index 0, so slots reached here replace
                    // the header values set above.
                    for (int i = 0; i < mid_test_number_of_output_parameters; i++)
                    {
                        if (i == Current_bit.Output_parameters.Count)
                            break;
                        Current_bit.Output_parameters[i].Value = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 20 + number_of_input_parameters * 2 + i * 2));
                    }
                }
                catch (Exception)
                {

                }
            }
            Manager.Test_result_handler(Current_bit);
        }
        public override void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // After the base handler, entry 9 of Response_info is read at parameter positions 0
            // (version name), 1 (robot serial) and 2 (mainboard serial), the same numbers as the
            // EepromStringId values.
            base.Analyze_incoming_eeprom_string_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
            Manager.Robot_info.Robot_serial_number = Response_info[9].api_parameters[1].parameter_string;
            Manager.Robot_info.Mainboard_serial_number = Response_info[9].api_parameters[2].parameter_string;
            Manager.Robot_info.Mainboard_version_name = Response_info[9].api_parameters[0].parameter_string;
        }
    }
}
