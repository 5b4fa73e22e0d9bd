/*
 * Decodes packets arriving from the robot, one handler per message kind, and turns their fixed
 * byte offsets into values other code reads. Most handlers write into numbered parameter slots of
 * the shared Response_info table, into Manager.Robot_info, or into entries of the BIT table, and
 * several then set an auto-reset event that a waiting sender blocks on. Some handlers depend on
 * state set before the request went out, such as Requested_eeprom_param_index,
 * Requested_string_id, Sd_card_command and Selected_file_name, so that state must be in place
 * before the reply arrives. BIT progress is polled: a timer resends Get_bit_results, and the BIT
 * handler keeps or stops that timer according to the reported state and a countdown.
 */
using Google.Protobuf;
using Server.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Threading;
using System.Windows;
using static Server.GlobalVariables;
using Path = System.IO.Path;

namespace Server
{
	public partial class RkAPI : RobotAPI
	{
		#region public methods
		/// <summary>
		/// Timer that expired send again the Get_bit_results command if the BIT response is not completed
		/// </summary>
		public void Robot_get_bit_results(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Elapsed handler for Bit_result_recived_timer: each tick sends one more
			// Get_bit_results request with an empty payload. Analyze_incoming_bit_message
			// re-enables or disables the timer, so polling continues only while that handler keeps
			// it running.
			Robot_send_miscellaneous(MiscellaneousType.Get_bit_results.GetHashCode(), new List<byte>(), false, 500);
		}

		#endregion

		#region API messages decoder

		/// <summary>
		/// Analyzes the incoming bit message.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Analyze_incoming_bit_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			// Any exception anywhere in decoding is swallowed here, so a short or malformed packet
			// is dropped without reaching the manager or changing the timer.
			try
			{
				// With no BIT table loaded nothing is decoded, and the poll timer is left in
				// whatever state it was already in.
				if (GlobalVariables.BIT_table == null) return;

				// Byte 10 carries the test state that the switch below acts on, and it is
				// remembered in Last_bit_state afterwards.
				byte message_type = incoming_packet[10];
				byte bit_type = incoming_packet[11];
				byte stage_number = incoming_packet[BIT_OUTGOING_BIT_FAIL_STAGE_INDEX];
				// The user-message id (bytes 13–14) is compared with Last_bit_user_message so that
				// the same prompt is not republished on every poll.
				ushort user_message_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13);
				// Bytes 19 and 20 give the input and output parameter counts; the input count
				// fixes where output values begin in the payload.
				byte input_param_size = incoming_packet[19];
				byte output_param_size = incoming_packet[20];

				// Status byte 9 equal to 2 takes the error path: polling stops, and a new BIT
				// holding only the id, the Failure type and the error code is handed to the
				// manager. The BIT table entry, Current_bit and Last_bit_state are not touched on
				// this path.
				if (incoming_packet[9] == 2) //BIT err
				{
					Bit_result_recived_timer.Enabled = false;

					BIT bit = new BIT();
					bit.Bit_id = incoming_packet[8];
					bit.Bit_type = BITType.Failure;
					// The error code is read from byte 15 and narrowed to int, so bits above the
					// int range are lost.
					bit.Bit_error = (int)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, 15);

					Manager.Test_result_handler(bit);
				}
				else
				{
					//Search the bit form the BIT table according to the bit id
					Current_bit = GlobalVariables.BIT_table.Find
					(
						delegate (BIT bit)
						{
							// A match needs both the RK robot type and the id in byte 8; when no
							// entry matches, the method returns with nothing updated.
							return bit.Robot_type == RobotType.RK_robot && bit.Bit_id == incoming_packet[8];
						}
					);

					if (Current_bit == null) return;

					// The error code is stored on the table entry itself, so it stays visible to
					// anything else holding that BIT.
					Current_bit.Bit_error = (int)GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, 15);

					//Parse input parameter
					if (Current_bit.Input_parameters != null)
					{
						// The loop runs over the table's own parameter list, not over the count in
						// byte 19; if reading or converting an entry throws, the catch ends the
						// loop early and the remaining entries keep their old values.
						try
						{
							for (int i = 0; i < Current_bit.Input_parameters.Count(); i++)
							{
								// Each input value is a 16-bit word at 21 + 2·i, converted to a
								// signed short, so a raw 0xFFFF becomes -1.
								Current_bit.Input_parameters[i].Value = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 21 + i * 2));
							}
						}
						catch (Exception) { }
					}

					//Parse output parameter
					if (Current_bit.Output_parameters != null)
					{
						try
						{
							for (int i = 0; i < Current_bit.Output_parameters.Count(); i++)
							{
								// Output values start right after the inputs. With
								// input_param_size = 3 they begin at 21 + 6 = 27, so output 1 is
								// read from offset 29.
								Current_bit.Output_parameters[i].Value = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 21 + input_param_size * 2 + i * 2));
							}
						}
						catch (Exception) { }
					}

					// The state switch controls polling. Idle, in progress and wait-for-user keep
					// the timer running while the countdown lasts; success and failure stop it and
					// report the result.
					switch (message_type)
					{
						case BIT_STATE_IDLE:
						case BIT_STATE_IN_PROGRESS://result in process
							// Bit_result_recive_counter limits how many more polls are allowed.
							// Each in-progress reply uses one, and when it reaches zero the timer
							// is turned off even though the test has not finished.
							if (Bit_result_recive_counter == 0)
							{
								Bit_result_recived_timer.Enabled = false;
							}
							else
							{
								Bit_result_recive_counter--;
								Bit_result_recived_timer.Enabled = true;//Re-active again the timer
							}
							break;

						// The waiting state follows the same countdown, and it also shows a prompt
						// to the user.
						case BIT_STATE_WAIT_FOR_USER://More info to display
							if (Bit_result_recive_counter == 0)
							{
								Bit_result_recived_timer.Enabled = false;
							}
							else
							{
								Bit_result_recive_counter--;
								Bit_result_recived_timer.Enabled = true;//Re-active again the timer
							}

							// The prompt is published only when entering the waiting state or when
							// the message id changes. Repeated polls with the same id therefore do
							// not push the message again.
							if (Last_bit_state != BIT_STATE_WAIT_FOR_USER || Last_bit_user_message != user_message_id)
							{
								Last_bit_user_message = user_message_id;
								{
									// The prompt text comes from the current BIT's own
									// User_messages list; an id with no entry updates
									// Last_bit_user_message but shows nothing.
									BITUserMessage item = Current_bit.User_messages.Find
									(
										delegate (BITUserMessage message)
										{
											return message.Message_id == user_message_id;
										}
									);

									if (item != null) Manager.Test_update_message(item);
								}
							}
							break;

						case BIT_STATE_SUCCESS://Test passed
							// Stop() ends polling before the result is reported, so no late tick
							// resends a request for a test that has already finished.
							Bit_result_recived_timer.Stop();
							Current_bit.Test_pass = true;
							Manager.Test_result_handler(Current_bit);
							break;

						case BIT_STATE_FAILURE://Test failed
							Bit_result_recived_timer.Stop();
							Current_bit.Test_pass = false;
							Manager.Test_result_handler(Current_bit);
							break;
					}

					// Updated after the switch so that the next packet compares against this
					// packet's state. The error path above skips this line.
					Last_bit_state = message_type;
				}
			}
			catch (Exception) { }
		}

		/// <summary>
		/// Analyzes the incoming acknowledge message.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Analyze_incoming_acknowledge_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			// Bytes 6 and 7 identify the packet being acknowledged. They are stored as slots 0 and
			// 1 of the Acknowledge entry whether or not they match anything below.
			Response_info[Manager.Get_api_message_id("Acknowledge", DeviceType.Robot)].api_parameters[0].parameter = incoming_packet[6];
			Response_info[Manager.Get_api_message_id("Acknowledge", DeviceType.Robot)].api_parameters[1].parameter = incoming_packet[7];

			//Response from Stm and Coprocessor microcontroller
			if (incoming_packet[6] == Packet_id_1 && incoming_packet[7] == Packet_id_2)
			{
				// Only an acknowledgement that echoes the current Packet_id_1/Packet_id_2 pair
				// releases the sender waiting on this event; any other acknowledgement is just
				// recorded.
				Acknowledge_recived_auto_reset_event.Set();
			}

			// This check is independent of the one above, so a packet that satisfies both sets
			// both events.
			if (incoming_packet[6] == 80 && incoming_packet[7] == 80)
			{
				Bit_recived_auto_reset_event.Set();
			}
		}

		/// <summary>
		/// Analyzes the incoming EEPROM parameter get message.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Analyze_incoming_eeprom_param_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			// The value is a signed long at a fixed offset and goes into the slot chosen by
			// Requested_eeprom_param_index. The requester must set that index before sending, or
			// the value lands in another parameter's slot.
			Response_info[message_id].api_parameters[Requested_eeprom_param_index].parameter = GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, API_MSG_TYPE_EEPROM_PARAM_GET_INDEX_PARAM_VALUE);
			// The same value is also kept as an int for callers that read it directly; values
			// outside the int range are truncated.
			Requested_eeprom_param_value = (int)GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, API_MSG_TYPE_EEPROM_PARAM_GET_INDEX_PARAM_VALUE);
			// Setting the event after both writes lets a waiting caller read the slot and the int
			// copy together.
			Eeprom_params_received.Set();
		}

		/// <summary>
		/// Analyzes the incoming EEPROM parameters get message.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Analyze_incoming_eeprom_params_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			// Only packets whose bytes 6 and 7 are both 0x5a are decoded; any other packet still
			// releases the waiter below, with nothing updated.
			if (incoming_packet[6] == 0x5a && incoming_packet[7] == 0x5a)
			{
				// Slot 0 holds the count, so decoded values start at slot 1.
				int parameter_index = 1;

				//Get the List size
				Response_info[message_id].api_parameters[0].parameter = (message_size - 8 - 1) / 4;
				// The count assumes 4-byte values starting at byte 8 plus one trailing byte. For
				// message_size 21 the count is (21 − 9) / 4 = 3. The first value is also copied to
				// Requested_eeprom_param_value.
				Requested_eeprom_param_value = (int)GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, 8);

				// The bound i ≤ message_size − 5 stops the last value short of the trailing byte.
				// For message_size 21 the loop reads offsets 8, 12 and 16 into slots 1–3.
				for (int i = 8; i <= message_size - 5; i += 4)
				{
					long parameter_value = GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, i);

					Response_info[message_id].api_parameters[parameter_index].parameter = parameter_value;

					parameter_index++;

				}
			}
			// The event is set on every call, so a waiter never stays blocked just because the
			// marker bytes did not match.
			Eeprom_params_received.Set();
		}

		/// <summary>
		/// Updates the robot configuration.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Update_robot_configuration(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			// Three conditions must hold before anything is stored: byte 1 marks complete
			// information, and byte 8 is a defined robot type other than None. If they fail,
			// nothing is stored and Find_robot_auto_reset_event is not set.
			if (incoming_packet[1] == (int)MoreDataIndicationType.Complete_information && incoming_packet[8] != (int)RobotType.None && Enum.IsDefined(typeof(RobotType), (int)incoming_packet[8]))
			{
				// The decoded type is kept in found_robot. Slot 0 below is filled from
				// Manager.Robot_info.Robot_type, which this method does not assign.
				found_robot = (RobotType)incoming_packet[8];

				Manager.Robot_info.Software_configuration_id = incoming_packet[9];
				Manager.Robot_info.Software_release_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
				Manager.Robot_info.Mainboard_version = incoming_packet[12];

				// The shorter form of the reply ends after the mainboard version byte. The model,
				// brand, monitor, BLE, UI and wire-signal fields exist only when message_size is
				// greater than 15, and only then are slots 4–11 refreshed.
				if (message_size > 15)
				{
					Manager.Robot_info.Model_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13);
					Manager.Robot_info.Brand_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 15);
					Manager.Robot_info.Software_test_id = incoming_packet[17];
					Manager.Robot_info.Monitor_release_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 18);
					Manager.Robot_info.Monitor_test_id = incoming_packet[20];
					Manager.Robot_info.BLE_software_id = incoming_packet[21];
					Manager.Robot_info.UI_software_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 22);
					Manager.Robot_info.Wire_signal_type = incoming_packet[24];

					Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[4].parameter = Manager.Robot_info.Model_id;
					Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[5].parameter = Manager.Robot_info.Brand_id;
					Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[6].parameter = Manager.Robot_info.Software_test_id;
					Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[7].parameter = Manager.Robot_info.Monitor_release_id;
					Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[8].parameter = Manager.Robot_info.Monitor_test_id;
					Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[9].parameter = Manager.Robot_info.BLE_software_id;
					Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[10].parameter = Manager.Robot_info.UI_software_id;
					Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[11].parameter = Manager.Robot_info.Wire_signal_type;
				}

				// Slots 0–3 are written on every valid reply. Slots 4–11 keep their previous
				// values when the reply is the short form.
				Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[0].parameter = (int)Manager.Robot_info.Robot_type;
				Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[1].parameter = Manager.Robot_info.Software_configuration_id;
				Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[2].parameter = Manager.Robot_info.Software_release_id;
				Response_info[Manager.Get_api_message_id("Robot_configuration", DeviceType.Robot)].api_parameters[3].parameter = Manager.Robot_info.Mainboard_version;

				// Signalled last, so the waiter sees Robot_info and every slot already filled.
				Find_robot_auto_reset_event.Set();
			}
		}

		/// <summary>
		/// Analyzes the incoming EEPROM string get message.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			// Byte 7 names the string the robot returned. The text below is stored under
			// Requested_string_id instead, so the two can be compared to detect a reply for
			// another string.
			Received_string_id = incoming_packet[7];

			try
			{
				// Clearing the slot first means that, after a failure partway through, only the
				// characters decoded so far are left in it.
				Response_info[Manager.Get_api_message_id("Eeprom_string_get", DeviceType.Robot)].api_parameters[Requested_string_id].parameter_string = string.Empty;
				// The text length is message_size − 9 bytes, starting at byte 8, one char per
				// byte. For message_size 17 that is 8 characters from bytes 8–15.
				for (int i = message_size - 9, k = 0; k < i; k++)
				{
					Response_info[Manager.Get_api_message_id("Eeprom_string_get", DeviceType.Robot)].api_parameters[Requested_string_id].parameter_string += Convert.ToChar(incoming_packet[8 + k]).ToString();
				}
			}
			catch (Exception e) { Manager.Catch_exception(e, "Analyze_incoming_eeprom_string_get_message"); }

			// Each reply refreshes all three Robot_info strings from slots 2, 3 and 1. A string
			// not yet received therefore copies whatever that slot already holds.
			Manager.Robot_info.Robot_serial_number = Response_info[(int)GlobalVariables.Networking_message_id.Eeprom_string_get].api_parameters[2].parameter_string;
			Manager.Robot_info.Mainboard_serial_number = Response_info[(int)GlobalVariables.Networking_message_id.Eeprom_string_get].api_parameters[3].parameter_string;
			Manager.Robot_info.Mainboard_version_name = Response_info[(int)GlobalVariables.Networking_message_id.Eeprom_string_get].api_parameters[1].parameter_string;
		}

		/// <summary>
		/// Analyzes the incoming miscellaneous message.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Analyze_incoming_miscellaneous_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			//Save the data in Rx_messages_info
			MiscellaneousType miscellaneous_type = (MiscellaneousType)GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8);
			// Slot 0 records the subtype before decoding. A few cases below write slot 0 again
			// with payload data, which replaces this value.
			Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[0].parameter = (int)miscellaneous_type;

			// Each subtype's payload starts at byte 10. Only the slots named in its case are
			// rewritten, so the other slots keep values from earlier replies.
			switch (miscellaneous_type)
			{
				case MiscellaneousType.eeprom_param_id_number:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[2].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 12);
					break;
				case MiscellaneousType.mainboard_current_consumption:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
					break;
				case MiscellaneousType.bluetooth_mainboard_serial_number:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = incoming_packet[10];
					break;
				case MiscellaneousType.bluetooth_device_name:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = incoming_packet[10];
					break;
				case MiscellaneousType.bluetooth_test:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = incoming_packet[10];
					// Byte 10 is the numeric result, and the text that follows is 12 characters
					// read from bytes 11–22 into the same slot's string field.
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter_string = string.Empty;

					for (int i = 0; i < 12; i++)
					{
						Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter_string += Convert.ToChar(incoming_packet[11 + i]).ToString();
					}
					break;
				case MiscellaneousType.drive_configuration:
					// Signed 16-bit values go through Convert_ushort_to_short, while byte 14 is
					// stored unsigned in slot 3.
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10));
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[2].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 12));
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[3].parameter = incoming_packet[14];
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[4].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 15));
					break;
				case MiscellaneousType.bluetooth_final_test:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = incoming_packet[10];
					break;
				case MiscellaneousType.bluetooth_robot_mac_address:
					// The 12 characters from bytes 10–21 go into slot 0's string field; the
					// numeric subtype in slot 0 is left alone.
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[0].parameter_string = string.Empty;

					for (int i = 0; i < 12; i++)
					{
						Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[0].parameter_string += Convert.ToChar(incoming_packet[10 + i]).ToString();
					}
					break;
				case MiscellaneousType.eeprom_params_check_default:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
					break;
				case MiscellaneousType.rom_memory_partition_crc:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[2].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 12);
					break;
				case MiscellaneousType.send_free_text:
					// The text runs from byte 10 for size + 1 = message_size − 10 bytes. For
					// message_size 20 that is 10 characters from bytes 10–19.
					int size = message_size - 11;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[0].parameter_string = string.Empty;

					for (int i = 0; i < size + 1; i++)
					{
						Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[0].parameter_string += Convert.ToChar(incoming_packet[10 + i]).ToString();
					}
					break;
				case MiscellaneousType.get_wire_history_frequencies_table:
					// Replies of 40 bytes or fewer are ignored, so the table slots keep their old
					// values.
					if (message_size > 40)
					{
						// k steps by 2 up to message_size − 9. For message_size 45 that gives k =
						// 0…36, which is 19 signed values from offsets 10–46 stored in slots 1–19.
						for (int i = message_size - 9, k = 0; k < i + 1; k += 2)
						{
							Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[k / 2 + 1].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10 + k));
						}
					}
					break;
				case MiscellaneousType.coprocessor_get_wire_settings:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = incoming_packet[10];
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[2].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 11);
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[3].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13);
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[4].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 15));
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[5].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 17));
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[6].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 19));
					break;
				case MiscellaneousType.coprocessor_get_wire_version:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[2].parameter = incoming_packet[12];
					break;
				case MiscellaneousType.gsm_uart_test:
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = incoming_packet[10];

					// Byte 10 gives the number of values, and each goes to slot k + 2. A count of
					// 3 reads bytes 11, 13 and 15 into slots 2–4.
					for (int i = incoming_packet[10], k = 0; k < i; k++)
					{
						Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[k + 2].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 11 + k * 2));
					}
					break;
				case MiscellaneousType.sd_card_manage:
					System.Text.UTF8Encoding enc = new System.Text.UTF8Encoding();

					// The waiting sender is released before Sd_files and the events below are
					// updated, so it can resume while this decoding is still running.
					RobotAPI.Sd_card_auto_reset_event.Set();
					// The payload's meaning depends on Sd_card_command, the command most recently
					// issued, and not on a field in the packet.
					switch (Sd_card_command)
					{
						case SdCardCommand.Get_files_name:
							SdFileType file = new SdFileType(false);
							// The packet length is the ushort at offset 2, and the name fills
							// everything from byte 24 except a final byte (length − 25). A name of
							// "END" marks the end of the listing.
							Selected_file_name = enc.GetString(incoming_packet, 24, GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 2) - 25);
							if (Selected_file_name == "END")
							{
								// The end-of-list event carries the whole Sd_files list, with the
								// id read from bytes 10–11.
								Manager.Publish(new SdCardEvent(Sd_card_command, Sd_files, true, GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10), null, null));
							}
							else
							{
								// Each listed file is added to Sd_files and published at once, so
								// subscribers receive one event per file as the listing grows.
								file.Id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
								file.Size = GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, 12);
								file.Name = Selected_file_name;

								long date = GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, 16);
								long time = GlobalFunctions.Convert_byte_array_to_ulong_value(incoming_packet, 20);
								try
								{
									// Date and time are packed bit fields: year = bits 9–15 +
									// 1980, month = bits 5–8, day = bits 0–4; hour = bits 11–15,
									// minute = bits 5–10, seconds = bits 0–4 × 2. For example,
									// time 0x6C2F decodes to 13:33:30.
									file.Datetime = new DateTime((int)(((date & 0xfe00) >> 9) + 1980), (int)((date & 0x1e0) >> 5), (int)((date & 0x1f) >> 0), (int)((time & 0xf800) >> 11), (int)((time & 0x7e0) >> 5), (int)((time & 0x1f) * 2));
								}
								catch (Exception) { }

								Sd_files.Add(file);
								Manager.Publish(new SdCardEvent(Sd_card_command, Sd_files, true, file.Id, null, null));
							}
							break;

						case SdCardCommand.Get_file_content:
							// Each content chunk starts at byte 10 and is length − 11 bytes long.
							// Non-final chunks are appended to the file whose name matches
							// Selected_file_name.
							string content = enc.GetString(incoming_packet, 10, GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 2) - 11);
							if (content == "END")
							{
								stop_watch.Stop();
								Sd_card_proccess_end = true;
								// The final event carries the accumulated Content. The file must
								// already be in Sd_files from an earlier listing, because Find
								// returns null for a missing name.
								Manager.Publish(new SdCardEvent(Sd_card_command, Sd_files, Sd_card_proccess_end, Sd_files.Count, Selected_file_name, Sd_files.Find(delegate (SdFileType file2) { return (file2.Name == Selected_file_name); }).Content));
							}
							else
							{
								// Chunks are joined in the order they arrive, so the content is
								// correct only if packets are delivered in order.
								Sd_files.Find(delegate (SdFileType file2) { return (file2.Name == Selected_file_name); }).Content += content;
							}
							break;

						case SdCardCommand.Delete_file:
							// The local list is updated to match the deletion and then republished
							// with its new count.
							Sd_files.Remove(Sd_files.Find(delegate (SdFileType file2) { return (file2.Name == Selected_file_name); }));
							Manager.Publish(new SdCardEvent(Sd_card_command, Sd_files, Sd_card_proccess_end, Sd_files.Count, Selected_file_name, null));
							break;

						case SdCardCommand.Delete_all_files:
							stop_watch.Stop();
							break;
					}
					break;
				case MiscellaneousType.robot_state:
					// Robot state writes its first byte into slot 0, which replaces the subtype
					// stored above.
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[0].parameter = incoming_packet[10];
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = incoming_packet[11];
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[2].parameter = incoming_packet[12];
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[3].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13));
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[4].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 15));
					break;
				case MiscellaneousType.weekly_program:
					// Byte 10 holds a flag in bit 0 and a 7-bit value in bits 1–7. For 0x0B, slot
					// 1 = 1 and slot 2 = 5.
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[1].parameter = incoming_packet[10] & 0x01;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[2].parameter = (incoming_packet[10] >> 1) & 0x7F;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[20].parameter = incoming_packet[25];
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[3].parameter = incoming_packet[11];
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[4].parameter = incoming_packet[17] & 0x01;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[5].parameter = (incoming_packet[17] >> 1) & 0x01;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[6].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 18);
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[7].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 20);
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[8].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 22);
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[9].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 24);
					// Byte 12 holds three 2-bit fields for slots 10–12. Bytes 13–15 hold two 4-bit
					// fields each, low nibble first, for slots 13–18.
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[10].parameter = incoming_packet[12] & 0x03;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[11].parameter = (incoming_packet[12] >> 2) & 0x03;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[12].parameter = (incoming_packet[12] >> 4) & 0x03;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[13].parameter = incoming_packet[13] & 0x0F;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[14].parameter = (incoming_packet[13] >> 4) & 0x0F;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[15].parameter = incoming_packet[14] & 0x0F;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[16].parameter = (incoming_packet[14] >> 4) & 0x0F;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[17].parameter = incoming_packet[15] & 0x0F;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[18].parameter = (incoming_packet[15] >> 4) & 0x0F;
					Response_info[(int)GlobalVariables.Networking_message_id.Robot_miscellaneous_driver].api_parameters[19].parameter = incoming_packet[16] & 0x0F;
					break;
			}
		}

		/// <summary>
		/// Analyzes the incoming special information message.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Analyze_incoming_special_information_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			// The values are 16-bit words after a one-byte kind at offset 8, with one byte
			// excluded at the end. For message_size 16 the count is (16 − 10) / 2 = 3, read from
			// bytes 9, 11 and 13.
			int input_parameter_size = (message_size - 10) / 2;

			// Slot 0 holds the kind and slot 1 the count, so values start at slot 2. Slots beyond
			// the count keep older values.
			Response_info[Manager.Get_api_message_id("special_information", DeviceType.Robot)].api_parameters[0].parameter = incoming_packet[8];
			Response_info[Manager.Get_api_message_id("special_information", DeviceType.Robot)].api_parameters[1].parameter = input_parameter_size;

			for (int i = 0; i < input_parameter_size; i++)
			{
				Response_info[Manager.Get_api_message_id("special_information", DeviceType.Robot)].api_parameters[2 + i].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9 + i * 2));
			}
		}

		/// <summary>
		/// Analyzes the incoming rom memory test message.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Analyze_incoming_rom_memory_test_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			// A Get_crc_results reply is not handled here, so neither the slot nor the event
			// changes for it.
			if (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8) != (int)RomMemoryManageType.Get_crc_results)
			{
				Response_info[Manager.Get_api_message_id("rom_memory_test", DeviceType.Robot)].api_parameters[0].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8);

				// The sleep blocks the receiving thread for 50 ms before the waiter on
				// Get_rom_crc_reset_event is released.
				Thread.Sleep(50);
				Get_rom_crc_reset_event.Set();
			}
		}

		/// <summary>
		/// Analyzes the incoming User message.
		/// </summary>
		/// <param name="incoming_packet">The incoming packet.</param>
		/// <param name="message_size">Size of the message.</param>
		/// <param name="packet_type">The packet type.</param>
		/// <param name="message_id">The message identifier.</param>
		/// <param name="indication_byte_1">The indication byte 1.</param>
		/// <param name="indication_byte_2">The indication byte 2.</param>
		public override void Analyze_incoming_user_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
		{
			// Byte 8 is a mask with three flags checked in order: bit 0 is a user message (id at
			// bytes 9–10), bit 1 a system failure (id at 13–14), and bit 2 a stop reason (id at
			// 11–12).
			RobotUserMessageType User_messages;
			string user_message = string.Empty;
			long bit = 1;
			int mask_size = 3;

			// Nothing is reported when the mask is zero, when the robot type is still unknown, or
			// when no message table is loaded.
			if (incoming_packet[8] != 0 && Manager.Robot_info.Robot_type != RobotType.None && GlobalVariables.Robot_user_messages != null)
			{
				// bit starts at 1 and is shifted once per pass, so pass i tests mask bit i. A mask
				// of 0x03 reports both the user message and the system failure.
				for (int i = 0; i < mask_size; i++)
				{
					if (i == 0 && (incoming_packet[8] & bit) != 0)
					{
						//find the message according to the message id from the Robot_user_messages table
						User_messages = GlobalVariables.Robot_user_messages.Find
						(
							delegate (RobotUserMessageType message)
							{
								// A lookup must match the message category, the connected robot's
								// type and the id.
								return message.Message_type == RobotMessageType.Robot && message.Robot_type == Manager.Robot_info.Robot_type && message.Message_id == GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9);
							}
						);

						if (User_messages != null)
						{
							user_message = User_messages.Message;
							Manager.Send_robot_message_Notification(user_message, RobotMessageType.User_message);
						}
						else if (Manager.Robot_info.Robot_type == RobotType.RK_robot)
						{
							// For an RK robot an id missing from the table is still reported as
							// its number. An id of 0 is treated as no message and is not sent.
							user_message = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9).ToString();

							if (user_message != "0") Manager.Send_robot_message_Notification(user_message, RobotMessageType.User_message);
						}
					}

					else if (i == 1 && (incoming_packet[8] & bit) != 0)
					{
						//find the message according to the message id from the Robot_user_messages table
						User_messages = GlobalVariables.Robot_user_messages.Find
						(
							delegate (RobotUserMessageType message)
							{
								return message.Message_type == RobotMessageType.System_failure && message.Robot_type == Manager.Robot_info.Robot_type && message.Message_id == GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13);
							}
						);

						if (User_messages != null)
						{
							user_message = User_messages.Message;
							Manager.Send_robot_message_Notification(user_message, RobotMessageType.System_failure);
							// Only a system failure found in the table stops the running test; one
							// reported by number alone only sends a notification.
							Manager.Stop_test_by_system_failure(user_message);
						}
						else if (Manager.Robot_info.Robot_type == RobotType.RK_robot)
						{
							user_message = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13).ToString();

							if (user_message != "0") Manager.Send_robot_message_Notification(user_message, RobotMessageType.System_failure);
						}
					}

					else if (i == 2 && (incoming_packet[8] & bit) != 0 && GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 13) == (int)RobotStopReasonType.All_reasons_was_finished)
					{
						User_messages = GlobalVariables.Robot_user_messages.Find
						(
							delegate (RobotUserMessageType message)
							{
								return message.Message_type == RobotMessageType.Stop_reason && message.Robot_type == Manager.Robot_info.Robot_type && message.Message_id == GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 11);
							}
						);

						if (User_messages != null)
						{
							user_message = User_messages.Message;
							Manager.Send_robot_message_Notification(user_message, RobotMessageType.Stop_reason);
						}
						else if (Manager.Robot_info.Robot_type == RobotType.RK_robot)
						{
							user_message = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 11).ToString();

							if (user_message != "0") Manager.Send_robot_message_Notification(user_message, RobotMessageType.Stop_reason);
						}
					}

					// Shifting at the end of each pass, not inside a branch, keeps bit in step
					// with i even when a branch is skipped.
					bit <<= 1;
				}
			}
		}

		#endregion

	}
}
