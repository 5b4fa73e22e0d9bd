using System;

namespace Server
{
    public partial class RcAPI : RobotAPI
    {
        /// <summary>
        /// Analyzes incoming packet for built in test
        /// </summary>
        /// <param name="incoming_packet">Incoming data array</param>
        /// <param name="message_size">Size of packet</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">ID of message</param>
        /// <param name="indication_byte_1">First parameter byte</param>
        /// <param name="indication_byte_2">Second parameter byte</param>
        public override void Analyze_incoming_bit_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            if (GlobalVariables.BIT_table == null)
                return;

            // Test is NOT smart

            Current_bit.Is_smart_test = (incoming_packet[1] - 1) > 8;
            Current_bit.Test_pass = (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6) == 0);

            if (!Current_bit.Is_smart_test)
            {
                Manager.Test_result_handler(Current_bit);
                return;
            }

            // Test is smart

            int int_number_of_output_parameters = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8);
            int int_number_of_input_parameters = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
            int int_mid_test_number_of_output_parameters = int_number_of_output_parameters - int_number_of_input_parameters;

            Current_bit.Bit_error = (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 12) & 0xFFFF) << 16 | (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 14) & 0xFFFF);
            Current_bit.Bit_warnings = (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 16) & 0xFFFF) << 16 | (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 18) & 0xFFFF);

            Current_bit.Output_parameters[0].Value = int_mid_test_number_of_output_parameters;
            Current_bit.Output_parameters[1].Value = int_number_of_input_parameters;
            Current_bit.Output_parameters[2].Value = Current_bit.Bit_error;
            Current_bit.Output_parameters[3].Value = Current_bit.Bit_warnings;

            // Update input parameters

            if (Current_bit.Input_parameters != null)
            {
                try
                {
                    for (int i = 0; i < int_number_of_input_parameters; i++)
                    {
                        if (i == Current_bit.Input_parameters.Count)
                        {
                            break;
                        }
                        Current_bit.Input_parameters[i].Value = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 20 + i * 2));
                    }
                }
                catch (Exception) { } // Out of range
            }

            // Update mid-test output parameters

            if (Current_bit.Output_parameters != null)
            {
                try
                {
                    for (int i = 0; i < int_mid_test_number_of_output_parameters; i++)
                    {
                        if (i == Current_bit.Output_parameters.Count)
                        {
                            break;
                        }
                        Current_bit.Output_parameters[i].Value = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 20 + int_number_of_input_parameters * 2 + i * 2));
                    }
                }
                catch (Exception) { } // Out of range
            }

            Manager.Test_result_handler(Current_bit);
        }

        /// <summary>
        /// Analyzes incoming packet for EEPROM get string message for RC
        /// </summary>
        /// <param name="incoming_packet">Incoming data array</param>
        /// <param name="message_size">Size of packet</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">ID of message</param>
        /// <param name="indication_byte_1">First parameter byte</param>
        /// <param name="indication_byte_2">Second parameter byte</param>
        public override void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            base.Analyze_incoming_eeprom_string_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);

            // Retrieve RC serial number

            Manager.Robot_info.Robot_serial_number = this.Response_info[9].api_parameters[1].parameter_string;

            // Retrieve mainboard serial number

            Manager.Robot_info.Mainboard_serial_number = this.Response_info[9].api_parameters[2].parameter_string;

            // Retrieve version name

            Manager.Robot_info.Mainboard_version_name = this.Response_info[9].api_parameters[0].parameter_string;
        }

    }
}
