/*
 * Runs the host side of a framed byte protocol with a robot over serial, USB, BLE or HTTP
 * transports. The constructor starts two background threads. The incoming thread drains the
 * transport's cyclic receive buffer and rebuilds frames with a byte-by-byte state machine. It
 * drops frames whose checksum fails and passes good ones to Analyze_incoming_communication_packet,
 * which picks a handler by API message name. Handlers copy decoded values into Response_info and
 * signal AutoResetEvents. Request methods build frames with Robot_prepare_packet_to_send and
 * enqueue them through Robot_packet_send; the outgoing thread writes them in priority order, and a
 * caller may then block on the event the matching reply sets. Several events and counters are
 * static, so every instance shares them and the most recently constructed instance's objects
 * replace the earlier ones.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;

namespace Server
{
    public abstract partial class RobotAPI : DeviceTypeAPI, Server.Interfaces.IRobotAPI
    {
        /// <summary>
        /// Number of Cars to Hold as History 
        /// </summary>
        public const int SYSTEM_OPERATION_STOP_EVENT_HISTORY_SIZE = 10;

        public const int BATTERY_RUN_TIME_HISTORY_SIZE = 10;

        /// <summary>
        /// Equals uint.MaxValue (0xFFFFFFFF), the largest value the uint parameter of
        /// Robot_set_eeprom_param can carry.
        /// </summary>
        public const uint EMPTY_EEPROM = 4294967295;
        /// <summary>
        /// Started once in the constructor and never stopped here. It loops forever, but as a
        /// background thread it does not keep the process alive.
        /// </summary>
        private Thread incoming_communication_buffer_handler_thread;
        private Thread outgoing_communication_handler_thread;
        /// <summary>
        /// Shared by every caller of Robot_packet_send (producers) and the outgoing thread (single
        /// consumer). The queue's own auto-reset event is what wakes that thread.
        /// </summary>
        private GlobalVariables.OutgoingPacketsQueue outgoing_packets_queue;
        /// <summary>
        /// The current transport, replaced by Set_Connection_Type. The incoming thread reads this
        /// field on every pass. Each queued packet instead keeps the device that was current when
        /// it was enqueued, so swapping transports does not redirect packets already waiting.
        /// </summary>
        public CommunicationType Communication_device;
        /// <summary>
        /// Handed to every transport created in Set_Connection_Type. The incoming thread blocks on
        /// it and, once woken, consumes every byte up to the buffer's write index.
        /// </summary>
        public AutoResetEvent Incoming_auto_reset_event;
        public AutoResetEvent Outgoing_auto_reset_event;
        /// <summary>
        /// Set only by Update_robot_configuration after a configuration reply with a known robot
        /// type. Find_robot and Robot_get_type reset it before sending, so an older signal is not
        /// taken as the new answer.
        /// </summary>
        public AutoResetEvent Find_robot_auto_reset_event;
        /// <summary>
        /// Set by the ROM memory test handler only when the reply carries a non-zero value, after
        /// that value is stored in Response_info.
        /// </summary>
        public AutoResetEvent Get_rom_crc_reset_event;
        /// <summary>
        /// Set after every Process_failed or Process_successful reply whose message name has a case
        /// in the dispatcher. Unknown names return before reaching it.
        /// </summary>
        public AutoResetEvent Api_params_returned;
        /// <summary>
        /// Static and recreated in each constructor call, so all instances share whichever event
        /// the latest construction created.
        /// </summary>
        public static AutoResetEvent Sd_card_auto_reset_event;

        /// <summary>
        /// Static mirror of the instance Connection_type, written together with it. Find_robot
        /// switches on this shared value rather than on the instance field.
        /// </summary>
        static GlobalVariables.ConnectionType Robot_connection_type;
        protected GlobalVariables.BIT Current_bit;

        /// <summary>
        /// The random id pair last generated by Robot_prepare_packet_to_send. Incoming
        /// acknowledgements are compared against it, so only a reply to the most recent
        /// auto-numbered request releases Wait_for_acknowledge.
        /// </summary>
        protected byte Packet_id_1;
        protected byte Packet_id_2;

        /// <summary>
        /// Static and created signaled. Wait_for_acknowledge and Robot_set_eeprom_string reset it
        /// before waiting, so that initial signal never counts as a reply. It is set from three
        /// places in the dispatcher and the acknowledge handler.
        /// </summary>
        protected static AutoResetEvent Acknowledge_recived_auto_reset_event;
        protected static AutoResetEvent Fake_button_auto_reset_event;
        /// <summary>
        /// Set by every Ack_ble packet. Wait_for_ble_connection resets it before waiting, since it
        /// starts signaled.
        /// </summary>
        public AutoResetEvent ble_connection_type;
        /// <summary>
        /// Set when an Acknowledge reply carries one fixed id pair, checked in
        /// Analyze_incoming_acknowledge_message. Wait_for_bit_acknowledge resets and waits on it.
        /// </summary>
        public AutoResetEvent Bit_recived_auto_reset_event;
        /// <summary>
        /// Set by every Process_failed or Process_successful packet, whatever its message name.
        /// This lets Wait_for_uart_connection detect any framed reply.
        /// </summary>
        public AutoResetEvent uart_connection_type;
        /// <summary>
        /// Set by both EEPROM get handlers. Analyze_incoming_eeprom_params_get_message sets it even
        /// when the reply's id pair does not match and nothing is stored.
        /// </summary>
        public AutoResetEvent Eeprom_params_received;
        /// <summary>
        /// Created unsignaled. The dispatcher sets it right after the bit handler returns,
        /// including when the base handler decodes nothing.
        /// </summary>
        public AutoResetEvent Bit_results_received;

        /// <summary>
        /// Written only by Wait_for_acknowledge: false before the wait, true if the event arrives
        /// within the timeout.
        /// </summary>
        static public bool Acknowledge_recived;
        /// <summary>
        /// The api_parameters slot where the next single-parameter EEPROM reply is stored.
        /// Robot_get_eeprom_param sets it before sending. Since only one index is kept, overlapping
        /// single-parameter requests all write to the last index set.
        /// </summary>
        static public int Requested_eeprom_param_index;
        /// <summary>
        /// Holds the first 32-bit value at offset 6 of the last EEPROM get reply of either kind,
        /// truncated to int.
        /// </summary>
        static public int Requested_eeprom_param_value;
        protected GlobalVariables.RobotType found_robot;

        /// <summary>
        /// When non-empty, a debug line whose text does not start with this prefix publishes an
        /// empty raw string. It still goes to the debug file. For text packets the test runs after
        /// a newline has been prepended.
        /// </summary>
        public string Debug_Raw_data_filter;
        /// <summary>
        /// One flag per position of a binary debug value list. It grows with true entries to match
        /// the longest list seen. A false entry hides that position only from the raw published
        /// string, not from the file line.
        /// </summary>
        public List<bool> Debug_Raw_data_index_filter;
        /// <summary>
        /// Cycles through 0 to 14. Remote_control_enable shifts it into bit 3 upward of the flags
        /// byte and advances it after every send.
        /// </summary>
        static public byte Remote_control_safety_counter;
        /// <summary>
        /// The api_parameters slot that the EEPROM string handler overwrites.
        /// Robot_get_eeprom_string sets it before sending.
        /// </summary>
        public int Requested_string_id;

        /// <summary>
        /// Represent a list of the avilable responses and their info
        /// </summary>
        public List<GlobalVariables.ResponseInfoType> Response_info;

        /// <summary>
        /// Rebuilt for every debug packet. It is the text published in DebugEvent, and it may be
        /// empty when filters exclude the line.
        /// </summary>
        string debug_raw_data;
        /// <summary>
        /// The timestamped line handed to Manager.Add_debug_row_to_text_file. It is built before
        /// any filter, so filtered lines are still saved.
        /// </summary>
        string debug_saving_file_data;
        /// <summary>
        /// Cleared to null at the start of each debug packet. It is filled only for binary packets
        /// found in Debug_info_Table, and is passed, possibly null, to the spreadsheet writer.
        /// </summary>
        public GlobalVariables.DebugInfoType Debug_info;
        /// <summary>
        /// Replaced with a fresh list for each binary packet that reaches the parsing step. The
        /// same list object travels in the published DebugEvent.
        /// </summary>
        public List<GlobalVariables.DebugGraphParameterType> Debug_graph_parameters;
        /// <summary>
        /// When true, binary raw lines get " - " plus the time, and parsed group headers include
        /// Debug_info.Time_stamp. Text packets ignore it.
        /// </summary>
        public bool Add_timestamp;
        public bool Debug_selection_enable;
        public bool Debug_graph_enable;
        /// <summary>
        /// Placed between the debug text and the HH:mm:ss:ff time in every saved file line, for
        /// both text and binary packets.
        /// </summary>
        public const string DEBUG_FILE_TIMESTAMP_SEPERATOR = " T*";

        /// <summary>
        /// The base returns null for every one of these string arrays, so derived robot classes
        /// must supply them. Convert_area_robot_to_pc indexes the zone arrays directly and fails on
        /// null.
        /// </summary>
        public virtual string[] Language_name { get { return null; } }
        public virtual string[] Lawn_options_table_columns { get { return null; } }
        public virtual string[] Operation_events_log_table_columns { get { return null; } }
        public virtual string[] Battery_run_time_log_table_columns { get { return null; } }

        public virtual string[] Zone_area_name_in_meters { get { return null; } }
        public virtual string[] Zone_area_name_in_feet { get { return null; } }

        /// <summary>
        /// Set from byte 5 of each EEPROM string reply. It stays -1 until the first such reply
        /// after construction, and Init_Robot_settings does not reset it.
        /// </summary>
        public int Received_string_id = -1;

        #region API Section

        /// <summary>
        /// This enumerator represents the factory default option available for the robot
        /// </summary>
        public enum FactoryDefaultType
        {
            /// <summary>
            /// Factory_default_performe sends the numeric value as the single payload byte of the
            /// Factory_default message.
            /// </summary>
            None = 0,
            Factory_default_software = 1,
            Factory_default_hardware = 2,
            Factory_default_erase = 3,
            Factory_default_release = 4,
            Factory_default_out_of_the_box = 5,
            Software_upgrade = 6,
        }

        /// <summary>
        /// Markers list and marker id available.
        /// </summary>
        public enum Markers
        {
            /// <summary>
            /// Explicit values 0 to 12: three zone markers followed by ten miscellaneous ids.
            /// </summary>
            MARKER_ID_DS_ZONE_MAIN = 0,
            MARKER_ID_DS_ZONE_A = 1,
            MARKER_ID_DS_ZONE_B = 2,
            MARKER_ID_MISC_1 = 3,
            MARKER_ID_MISC_2 = 4,
            MARKER_ID_MISC_3 = 5,
            MARKER_ID_MISC_4 = 6,
            MARKER_ID_MISC_5 = 7,
            MARKER_ID_MISC_6 = 8,
            MARKER_ID_MISC_7 = 9,
            MARKER_ID_MISC_8 = 10,
            MARKER_ID_MISC_9 = 11,
            MARKER_ID_MISC_10 = 12,
        }

        /// <summary>
        /// This enumerator used to show which parameter wanted in Robot_configuration API message
        /// </summary>
        public enum RobotConfigurationParameters
        {
            /// <summary>
            /// Implicit values 0 to 10. The first four match the order of the api_parameters slots
            /// 0 to 3 that Update_robot_configuration fills.
            /// </summary>
            family_type,
            robot_configuration_id,
            software_version_release_id,
            mainboard_version,
            Model_id,
            Brand_id,
            Software_test_id,
            Monitor_release_id,
            Monitor_test_id,
            BLE_software_id,
            UI_software_id
        }

        /// <summary>
        /// 0xFF and 0xFE are whole-byte selector values, and the rest are single bits 0 to 7. The
        /// request methods here pass the 0xFE literal as the bitmap byte.
        /// </summary>
        public enum EepromParameterBitmap
        {
            bitmap_type_eeprom_index = 0xFF,
            bitmap_type_fixed_id = 0xFE,
            bitmap_type_bitmap_bit_0 = 0x01,
            bitmap_type_bitmap_bit_1 = 0x02,
            bitmap_type_bitmap_bit_2 = 0x04,
            bitmap_type_bitmap_bit_3 = 0x08,
            bitmap_type_bitmap_bit_4 = 0x10,
            bitmap_type_bitmap_bit_5 = 0x20,
            bitmap_type_bitmap_bit_6 = 0x40,
            bitmap_type_bitmap_bit_7 = 0x80,
        }

        #endregion

        /// <summary>
        /// Constructor of RobotApi class, initialize the connection we choosed and open the thread to communication buffer handler.
        /// </summary>
        public RobotAPI(GlobalVariables.ConnectionType connection_type, GlobalVariables.DeviceType device_type, GlobalVariables.RobotType robot_type, string com_port = null)
            : base(connection_type, device_type, robot_type)
        {
            // Resets per-session state first, so packet ids and debug state are clean before
            // either thread starts.
            Init_Robot_settings();

            // Stays No_connection until Set_Connection_Type runs at the end of the constructor.
            // Because the field is static, this also resets the value other instances see.
            Robot_connection_type = GlobalVariables.ConnectionType.No_connection;
            // Events created signaled must be reset before a wait, or the wait returns at once.
            // The wait helpers in this class reset first.
            Acknowledge_recived_auto_reset_event = new AutoResetEvent(true);
            Fake_button_auto_reset_event = new AutoResetEvent(true);

            uart_connection_type = new AutoResetEvent(true);
            ble_connection_type = new AutoResetEvent(true);
            Bit_recived_auto_reset_event = new AutoResetEvent(true);

            Eeprom_params_received = new AutoResetEvent(true);

            // Unsignaled, so the incoming thread blocks until a transport reports data.
            Incoming_auto_reset_event = new AutoResetEvent(false);
            Find_robot_auto_reset_event = new AutoResetEvent(false);
            Get_rom_crc_reset_event = new AutoResetEvent(false);
            Outgoing_auto_reset_event = new AutoResetEvent(false);
            Api_params_returned = new AutoResetEvent(true);

            Bit_results_received = new AutoResetEvent(false);

            Sd_card_auto_reset_event = new AutoResetEvent(true);

            // Created empty. Handlers index it directly by message id, so it needs an entry for
            // every id before replies arrive. Otherwise indexing throws, and
            // Analyze_incoming_communication_packet catches and logs the error.
            Response_info = new List<GlobalVariables.ResponseInfoType>();

            // Must exist before the outgoing thread starts, because that thread waits on the
            // queue's event straight away.
            outgoing_packets_queue = new GlobalVariables.OutgoingPacketsQueue();

            if (incoming_communication_buffer_handler_thread != null)
                incoming_communication_buffer_handler_thread.Abort();
            // Background thread, so it does not hold the process open at exit.
            incoming_communication_buffer_handler_thread = new Thread(Incoming_communication_handler) { IsBackground = true, Name="Robot Api Incomming thread" };
            incoming_communication_buffer_handler_thread.Start();

            if (outgoing_communication_handler_thread != null)
                outgoing_communication_handler_thread.Abort();
            outgoing_communication_handler_thread = new Thread(Outgoing_communication_handler) { IsBackground = true, Name = "Robot Api Outgoing thread"  };
            outgoing_communication_handler_thread.Start();

            // Runs last, once both threads are already running, so bytes arriving as soon as the
            // port opens have a reader.
            Set_Connection_Type(connection_type, com_port);
        }

        /// <summary>
        /// Clears counters, packet ids, debug filters and the found robot, and also resets two
        /// global flags about EEPROM settings. It is public, so it can be called again to start a
        /// session over without rebuilding the threads.
        /// </summary>
        public void Init_Robot_settings()
        {
            debug_raw_data = string.Empty;
            Requested_string_id = 0;

            // Until Robot_prepare_packet_to_send generates a pair, acknowledgements are matched
            // against 0,0.
            Packet_id_1 = 0;
            Packet_id_2 = 0;

            // Global state, so this resets the flag for the whole program, not just this instance.
            GlobalVariables.Received_all_robot_settings = false;
            GlobalVariables.Number_of_eeproms_in_robot = 0;

            Requested_eeprom_param_index = 0;
            Requested_eeprom_param_value = 0;

            Remote_control_safety_counter = 0;

            Acknowledge_recived = false;

            Debug_info = new GlobalVariables.DebugInfoType();
            Debug_graph_parameters = new List<GlobalVariables.DebugGraphParameterType>();

            Add_timestamp = false;
            Debug_selection_enable = true;
            Debug_graph_enable = true;

            // Robot_get_type without waiting returns this value, so it reports None until a
            // configuration reply arrives.
            found_robot = GlobalVariables.RobotType.None;
            Debug_Raw_data_filter = string.Empty;
            Debug_Raw_data_index_filter = new List<bool>();

            Current_bit = new GlobalVariables.BIT();
        }

        /// <summary>
        /// Setting robot connection type
        /// </summary>
        /// <param name="connection_type">Robot connection type</param>
        public void Set_Connection_Type(GlobalVariables.ConnectionType connection_type, string com_port = null)
        {
            // Closes the old transport before replacing it, so two devices never hold the port at
            // once.
            if (Communication_device != null)
                Communication_device.Close("Set_Connection_Type");

            Manager.Add_line_to_log_file("Set Robot Connection Type", "Connection Type - " + connection_type.ToString());

            // Sets the instance Connection_type and the static Robot_connection_type together.
            // Find_robot reads the static one and the outgoing thread reads the instance one.
            Connection_type = Robot_connection_type = connection_type;

            switch (connection_type)
            {
                // Serial and USB devices are always created new and are opened only when a port
                // name is given. Without one, the caller must configure and open the port later,
                // as Find_robot does.
                case GlobalVariables.ConnectionType.Serial_port:
                    {
                        Communication_device = new ComPort(Incoming_auto_reset_event);
                        if (com_port != null)
                        {
                            Communication_device.Update_port_parameters(com_port, Device_type, Robot_type);
                            Communication_device.Try_open();
                        }
                    }
                    break;
                case GlobalVariables.ConnectionType.Ble:
                    {
                        // Unlike the other cases, an existing BLE device is reused. It is always
                        // reconfigured with the literal port name "COM101" and opened, whatever
                        // com_port is.
                        if (!(Communication_device is BLE))
                            Communication_device = new BLE(Incoming_auto_reset_event);
                        Communication_device.Update_port_parameters("COM101", Device_type, Robot_type);
                        Communication_device.Try_open();
                    }
                    break;
                case GlobalVariables.ConnectionType.Usb:
                    {
                        Communication_device = new Usb(Incoming_auto_reset_event);
                        if (com_port != null)
                        {
                            Communication_device.Update_port_parameters(com_port, Device_type, Robot_type);
                            Communication_device.Try_open();
                        }
                    }
                    break;
                case GlobalVariables.ConnectionType.Http_client:
                    {
                        // Created but not opened or configured here.
                        Communication_device = new HttpClientDevice(Incoming_auto_reset_event);
                    }
                    break;
            }
        }

        /// <summary>
        /// Thread that handle GC incoming communication buffer cyclic data
        /// </summary>
        public override void Incoming_communication_handler()
        {
            // Parser state lives in locals, so it survives across wake-ups and a frame may span
            // several buffer fills. States: 0 waits for 0xAA. 1 reads the length byte, where 0x01
            // selects an extended frame with a 16-bit length in bytes 2 and 3 (states 4 and 5). 2
            // checks the packet type. 3 collects the rest until the count reaches the declared
            // length.
            byte incomming_byte = 0;
            int read_index = 0;
            // The fixed 512-byte size is also the limit in state 3. Longer frames are abandoned.
            byte[] recive_packet = new byte[512];
            byte frame_state = 0;

            int number_of_bytes_to_read = 0;
            int recive_packet_count = 0;
            int api_id = 0;
            int message_id = 0;
            int indication_byte_1 = 0;
            int indication_byte_2 = 0;
            bool ACK_bit_detected = false;

            while (true)
            {
                if (Communication_device != null && Incoming_auto_reset_event != null)
                {
                    // Blocks until a transport signals. Every byte up to the cyclic write index is
                    // then consumed in one pass.
                    Incoming_auto_reset_event.WaitOne();

                    // read_index is local and continues from where it stopped. After a transport
                    // swap it keeps its old position against the new device's buffer.
                    while (Communication_device.Receive_buffer_cyclic_index != read_index)
                    {
                        incomming_byte = Communication_device.Incomming_buffer[read_index];
                        // Wraps at the buffer size. Example: with a buffer of 1024 bytes, index
                        // 1023 becomes 0.
                        read_index = ((read_index + 1) % CommunicationType.COM_INCOMING_BUFFER_BYTES_NUMBER_MAX);

                        switch (frame_state)
                        {
                            case 0: //IDLE
                                {
                                    // Any other byte while idle is discarded. This is how the
                                    // parser resynchronises after noise or a rejected frame.
                                    if (incomming_byte == 0xAA)
                                    {
                                        // A fresh array per frame, so bytes from a longer earlier
                                        // frame cannot linger past the new frame's length.
                                        recive_packet = new byte[512];
                                        recive_packet_count = 0;
                                        number_of_bytes_to_read = 0;
                                        api_id = 0;
                                        message_id = 0;
                                        indication_byte_1 = 0;
                                        indication_byte_2 = 0;
                                        ACK_bit_detected = false;
                                        recive_packet[0] = incomming_byte;
                                        frame_state = 1;
                                        recive_packet_count++;
                                    }
                                }
                                break;
                            case 1:
                                {
                                    recive_packet[1] = incomming_byte;
                                    // The value 1 in the length position marks the extended form,
                                    // where the real length follows in two bytes and the type
                                    // moves to index 4.
                                    if (incomming_byte == 0x01)
                                    {
                                        frame_state = 4;
                                        ACK_bit_detected = true;
                                        recive_packet_count++;
                                    }
                                    else
                                    {
                                        frame_state = 2;
                                        recive_packet_count++;
                                        // For short frames this byte is the total frame length,
                                        // including the 0xAA start and the trailing checksum.
                                        // Example: 08 means bytes 0 to 7, with the checksum at
                                        // index 7.
                                        number_of_bytes_to_read = incomming_byte;
                                    }
                                }
                                break;
                            case 4:
                                {
                                    frame_state = 5;
                                    recive_packet[recive_packet_count] = incomming_byte;
                                    recive_packet_count++;
                                }
                                break;
                            case 5:
                                {
                                    frame_state = 2;
                                    recive_packet[recive_packet_count] = incomming_byte;
                                    // The extended length is read from bytes 2 and 3 with the same
                                    // ushort helper used elsewhere, and, like the short length,
                                    // counts the whole frame.
                                    number_of_bytes_to_read = GlobalFunctions.Convert_byte_array_to_ushort_value(recive_packet, 2);
                                    recive_packet_count++;
                                }
                                break;
                            case 2:
                                {
                                    recive_packet[recive_packet_count] = incomming_byte;
                                    // Only these six packet types are accepted. Any other byte
                                    // returns the parser to idle without re-examining it as a
                                    // possible 0xAA start.
                                    if (incomming_byte == (byte)GlobalVariables.Packet_types.Ack || incomming_byte == (byte)GlobalVariables.Packet_types.Debug_text
                                        || incomming_byte == (byte)GlobalVariables.Packet_types.Debug_binary || incomming_byte == (byte)GlobalVariables.Packet_types.Process_failed
                                        || incomming_byte == (byte)GlobalVariables.Packet_types.Process_successful || incomming_byte == (byte)GlobalVariables.Packet_types.Ack_ble)
                                    {
                                        recive_packet_count++;
                                        frame_state = 3;
                                        api_id = incomming_byte;
                                    }
                                    else frame_state = 0;
                                }
                                break;
                            case 3:
                                {
                                    // Guards the fixed buffer. Reaching 512 bytes without
                                    // completion drops the frame.
                                    if (recive_packet_count < 512)
                                    {
                                        // The first byte after the type becomes the message id:
                                        // index 3 for short frames, index 5 for extended ones.
                                        if (message_id == 0)
                                            message_id = incomming_byte;
                                        recive_packet[recive_packet_count] = incomming_byte;
                                        recive_packet_count++;

                                        // Example: a short frame with length 8 enters this state
                                        // with count 3 and completes when count reaches 8. A
                                        // declared length below the count at this point never
                                        // matches, so such a frame ends only at the 512-byte
                                        // limit.
                                        if (recive_packet_count == number_of_bytes_to_read)
                                        {
                                            if (ACK_bit_detected)
                                            {
                                                // Only extended frames fill these from bytes 6 and
                                                // 7. Short frames pass 0,0, which matches
                                                // Packet_id_1 and Packet_id_2 only before any id
                                                // pair has been generated.
                                                indication_byte_1 = recive_packet[6];
                                                indication_byte_2 = recive_packet[7];
                                            }
                                            frame_state = 0;
                                            recive_packet_count = 0;
                                            // The last byte must equal the checksum computed over
                                            // the declared length. A mismatch silently discards
                                            // the whole frame.
                                            if (recive_packet[number_of_bytes_to_read - 1] == GlobalFunctions.Check_sum(recive_packet, number_of_bytes_to_read))
                                            {
                                                // Dispatch runs on this thread, so a slow handler
                                                // (the ROM test sleeps 50 ms) delays parsing of the
                                                // next bytes.
                                                Analyze_incoming_communication_packet(recive_packet, number_of_bytes_to_read, api_id, message_id, indication_byte_1, indication_byte_2);
                                            }
                                            Communication_device.Incoming_byte_auto_reset_event.Reset();
                                        }
                                    }
                                    else
                                    {
                                        Communication_device.Incoming_byte_auto_reset_event.Reset();
                                        frame_state = 0;
                                    }
                                }
                                break;
                            default:
                                {
                                    frame_state = 0;
                                    recive_packet_count = 0;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Thread that handle GC outgoing communication buffer cyclic data
        /// </summary>
        public override void Outgoing_communication_handler()
        {
            while (true)
            {
                outgoing_packets_queue.m_outgoing_communication_auto_reset_event.WaitOne();
                int count = outgoing_packets_queue.Count;

                while (count > 0)
                {
                    // The queue chooses the next item by priority. An index outside the current
                    // count ends this drain pass.
                    int index = outgoing_packets_queue.Index_get_by_priority();
                    if (index < 0 || index > count - 1) break;
                    // An expired item is removed and the next priority index is fetched before the
                    // real dequeue.
                    if (outgoing_packets_queue.Item_is_timeout(index))
                    {
                        outgoing_packets_queue.Dequeue(index);
                        index = outgoing_packets_queue.Index_get_by_priority();
                    }
                    GlobalVariables.OutgoingPacketsQueue.OutgoingPacketsQueueItem queue_item = outgoing_packets_queue.Dequeue(index);
                    byte[] outgoing_packet = null;
                    CommunicationType communication_device = null;
                    if (queue_item != null)
                    {
                        outgoing_packet = queue_item.Values;
                        communication_device = (CommunicationType)queue_item.Communication;
                    }
                    if (outgoing_packet != null)
                    {
                        // Byte 1 holds the frame length. A frame claiming more bytes than the
                        // array holds is dropped without being written.
                        if (outgoing_packet.Count() > 1)
                        {
                            if (outgoing_packet.Count() >= outgoing_packet[1])
                            {
                                // A packet whose device is closed is dropped, since it has already
                                // left the queue.
                                if (communication_device.Is_open())
                                {
                                    // The branch follows the instance's current connection type,
                                    // not the type of the device stored with the packet.
                                    if (Connection_type != GlobalVariables.ConnectionType.Ble)
                                    {
                                        communication_device.Write(outgoing_packet, 0, outgoing_packet[1]);
                                    }
                                    else
                                    {
                                        // BLE writes go out in slices of at most 10 bytes with a 5
                                        // ms pause between them. Example: a 23-byte frame is
                                        // written as 10, 10 and 3 bytes starting at offsets 0, 10
                                        // and 20.
                                        for (int j = 0; j < outgoing_packet[1]; j += 10)
                                        {
                                            communication_device.Write(outgoing_packet, j, (outgoing_packet[1] - j > 10 ? 10 : outgoing_packet[1] - j));
                                            Thread.Sleep(5);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The count is re-read every time, so packets enqueued during the pass are
                    // sent in the same pass.
                    count = outgoing_packets_queue.Count;
                }

                // Cleared after the queue looks empty, so the next Enqueue's signal starts a new
                // pass.
                outgoing_packets_queue.m_outgoing_communication_auto_reset_event.Reset();
            }
        }

        /// <summary>
        /// This function will call the Robot_packet_send funciton in ROBOT_API and will insert the robot packet to the robot queue
        /// </summary>
        /// <param name="outgoing_packet">The robot packet will wait to transimt</param>
        public void Robot_packet_send(byte[] outgoing_packet)
        {
            // The current device goes in as an object by ref. The queue item keeps it, which binds
            // the packet to the transport that was active when it was queued.
            object o = Communication_device;
            outgoing_packets_queue.Enqueue(outgoing_packet, ref o);
        }

        /// <summary>
        /// Trying to lock a mutex.
        /// </summary>
        /// <param name="mutex"></param>
        /// <returns>true if can lock and false if not.</returns>
        public bool Mutex_lock(Mutex mutex)
        {
            // Waits at most 5 ms and returns false on timeout. A true result means this thread now
            // owns the mutex and must call Mutex_unlock.
            if (mutex.WaitOne(5))
                return true;
            return false;
        }

        /// <summary>
        /// Unlocking a mutex.
        /// </summary>
        /// <param name="mutex"></param>
        public void Mutex_unlock(Mutex mutex)
        {
            // ReleaseMutex throws ApplicationException when the calling thread does not own the
            // mutex, so call this only after a successful Mutex_lock on the same thread.
            mutex.ReleaseMutex();
        }

        /// <summary>
        /// Searching for the robot in the current port.
        /// </summary>
        /// <param name="port">Current port, for example COM1</param>
        /// <returns>if find the robot - return the robot type, if not - return 0.</returns>
        public GlobalVariables.RobotType Find_robot(string port)
        {
            // Clears stale input so leftover bytes cannot form a frame during the probes.
            Communication_device.Discard_in_buffer();

            Stopwatch sw = new Stopwatch();
            // Probes once per RobotType value other than None. The value returned is found_robot
            // from the reply, not the loop variable. If no probe is answered, the result is None.
            foreach (GlobalVariables.RobotType robot_type in Enum.GetValues(typeof(GlobalVariables.RobotType)))
            {
                if (robot_type != GlobalVariables.RobotType.None)
                {
                    try
                    {
                        switch (Robot_connection_type)
                        {
                            case GlobalVariables.ConnectionType.Serial_port:
                                {
                                    bool is_port_open = true;
                                    // Each serial probe reconfigures the port for the candidate
                                    // type before opening. On a miss the port is closed only if
                                    // Open reported success.
                                    Communication_device.Update_port_parameters(port, GlobalVariables.DeviceType.Robot, robot_type);
                                    is_port_open = Communication_device.Open(send_wakeup_byte: false);

                                    sw.Restart();

                                    // Reset right before sending, so only a configuration reply to
                                    // this probe can satisfy the wait.
                                    Find_robot_auto_reset_event.Reset();

                                    Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)));

                                    // Waits up to the transport's configured time.
                                    // Update_robot_configuration sets the event only for a reply
                                    // with a defined, non-zero robot type.
                                    if (Find_robot_auto_reset_event.WaitOne(Communication_device.Robot_get_configuration_wait_time))
                                    {
                                        sw.Stop();
                                        
                                        Manager.Add_line_to_log_file("Found Robot", "Robot type - " + robot_type.ToString() + ", Found in " + sw.ElapsedMilliseconds + " MilSec");
                                       
                                        Communication_device.Close("Find_robot");
                                        return found_robot;
                                    }

                                    if (is_port_open)
                                        Communication_device.Close("Find_robot");
                                }
                                break;
                            case GlobalVariables.ConnectionType.Http_client:
                                {
                                    // HTTP probes neither configure nor open anything, and pause
                                    // 200 ms after each unanswered request.
                                    Find_robot_auto_reset_event.Reset();

                                    Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)));

                                    if (Find_robot_auto_reset_event.WaitOne(Communication_device.Robot_get_configuration_wait_time))
                                    {
                                        return found_robot;
                                    }

                                    Thread.Sleep(200);
                                }
                                break;
                            case GlobalVariables.ConnectionType.Ble:
                                {
                                    // BLE probing runs only when the port text contains "Mo". It
                                    // configures with the instance Robot_type and the literal
                                    // "COM101", so every loop pass repeats the same probe.
                                    if(port.Contains("Mo"))
                                    {
                                        bool is_port_open = true;
                                        Communication_device.Update_port_parameters("COM101", GlobalVariables.DeviceType.Robot, Robot_type);
                                        is_port_open = Communication_device.Open(send_wakeup_byte: false);

                                        sw.Restart();

                                        Find_robot_auto_reset_event.Reset();

                                        Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)));

                                        if (Find_robot_auto_reset_event.WaitOne(Communication_device.Robot_get_configuration_wait_time))
                                        {
                                            sw.Stop();

                                            Manager.Add_line_to_log_file("Found Robot", "Robot type - " + robot_type.ToString() + ", Found in " + sw.ElapsedMilliseconds + " MilSec");

                                            Communication_device.Close("Find_robot");
                                            return found_robot;
                                        }
                                    }
                                }
                                break;
                            case GlobalVariables.ConnectionType.Usb:
                                {
                                    bool is_port_open = true;
                                    // USB always configures for RK_robot whatever the loop value,
                                    // and closes the device after every miss.
                                    Communication_device.Update_port_parameters(port, GlobalVariables.DeviceType.Robot, GlobalVariables.RobotType.RK_robot);     // Only RK
                                    is_port_open = Communication_device.Open(send_wakeup_byte: false);

                                    sw.Restart();

                                    Find_robot_auto_reset_event.Reset();

                                    Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)));

                                    if (Find_robot_auto_reset_event.WaitOne(Communication_device.Robot_get_configuration_wait_time))
                                    {
                                        sw.Stop();
                                        
                                        Manager.Add_line_to_log_file("Found Robot", "Robot type - " + robot_type.ToString() + ", Found in " + sw.ElapsedMilliseconds + " MilSec");
                                     
                                        Communication_device.Close("Find_robot");
                                        return found_robot;
                                    }

                                    Communication_device.Close("Find_robot");
                                }
                                break;
                        }


                    }
                    catch (Exception e)
                    {
                        // IsAssignableFrom is called on the caught exception's type. It is true
                        // when that type is UnauthorizedAccessException or one of its base types,
                        // and then the port is recorded as locked.
                        if (e.GetType().IsAssignableFrom(typeof(UnauthorizedAccessException)))
                        {
                            Communication_device.Add_new_locked_comport(port);
                        }

                        Manager.Catch_exception(e, "Find_robot");
                        Communication_device.Close("Find_robot");

                        // A failing probe is logged, the device is closed, and the next robot type
                        // is tried.
                        continue;
                    }
                }
            }

            return GlobalVariables.RobotType.None;
        }

        /// <summary>
        /// This function check the incoming packet check sum and call the adequate function according to the packet type 
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Analyze_incoming_communication_packet(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            try
            {
                // Packet types other than the ones handled here, including the plain Ack type the
                // parser accepts, do nothing in this base class.
                switch (packet_type)
                {
                    case (int)GlobalVariables.Packet_types.Debug_text:
                    case (int)GlobalVariables.Packet_types.Debug_binary:
                        {
                            // Debug packets are decoded only while the Manager reports robot debug
                            // enabled. Otherwise they are dropped after the checksum check.
                            if (Manager.Get_robot_debug_enable())
                            {
                                Analyze_incoming_communication_packet_debug(incoming_packet);
                            }
                        }
                        break;
                    case (int)GlobalVariables.Packet_types.Ack_ble:
                        {
                            {
                                ble_connection_type.Set();
                            }
                        }
                        break;
                    case (int)GlobalVariables.Packet_types.Process_failed:
                    case (int)GlobalVariables.Packet_types.Process_successful:
                        {
                            uart_connection_type.Set();
                            // Any success or failure reply whose extended-frame indication bytes
                            // echo the last generated id pair releases Wait_for_acknowledge,
                            // whatever its message name.
                            if (indication_byte_1 == Packet_id_1 && indication_byte_2 == Packet_id_2)
                            {
                                Acknowledge_recived_auto_reset_event.Set();
                            }

                            // The numeric message id is mapped to a name through Manager, and that
                            // name chooses the handler. An id with no matching case returns early.
                            switch (Manager.Get_api_message_id(message_id, GlobalVariables.DeviceType.Robot))
                            {
                                case "A2d":
                                    {
                                        Analyze_incoming_a2d_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "Telemetry":
                                    {
                                        Analyze_incoming_telemetry_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "Bit":
                                    {
                                        Analyze_incoming_bit_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                        // Set only after the bit handler returns, so a waiter sees
                                        // whatever that handler (empty in this class) stored.
                                        Bit_results_received.Set();
                                    }
                                    break;
                                case "Acknowledge":
                                    {
                                        Analyze_incoming_acknowledge_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "Eeprom_param_get_default":
                                case "Eeprom_param_get":
                                    {
                                        Analyze_incoming_eeprom_param_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "eeprom_default_params_get":
                                case "eeprom_params_get":
                                case "external_data":
                                case "eeprom_params_get_1":
                                    {
                                        Analyze_incoming_eeprom_params_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "Robot_configuration":
                                    {
                                        // The acknowledge event is set before the configuration is
                                        // decoded, so a waiter may wake before found_robot and
                                        // Robot_info are updated.
                                        Acknowledge_recived_auto_reset_event.Set();
                                        Update_robot_configuration(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "remote_control":
                                    {
                                    }
                                    break;
                                case "Eeprom_string_get":
                                    {
                                        Analyze_incoming_eeprom_string_get_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "Miscellaneous":
                                    {
                                        Acknowledge_recived_auto_reset_event.Set();
                                        Analyze_incoming_miscellaneous_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "special_information":
                                    {
                                        Analyze_incoming_special_information_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "rom_memory_test":
                                    {
                                        Analyze_incoming_rom_memory_test_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "user_message":
                                    {
                                        // User messages are ignored until a robot type is known,
                                        // since lookups are keyed by robot type.
                                        if (Manager.Robot_info.Robot_type != GlobalVariables.RobotType.None)
                                            Analyze_incoming_user_message(incoming_packet, message_size, packet_type, message_id, indication_byte_1, indication_byte_2);
                                    }
                                    break;
                                case "Fake_button_press":
                                    {
                                        Fake_button_auto_reset_event.Set();
                                    }
                                    break;
                                default:
                                    {
                                        // Returning here skips both Api_params_returned and the
                                        // packet id record for message names without a case.
                                        return;
                                    }
                            }
                            Api_params_returned.Set();

                            // Stores the reply's indication bytes against the message id. Short
                            // frames record 0,0 here.
                            Response_info[message_id].packet_id[0] = (byte)indication_byte_1;
                            Response_info[message_id].packet_id[1] = (byte)indication_byte_2;
                        }
                        break;
                    default:
                        {

                        }
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions from any handler, such as a missing Response_info entry, are logged
                // here and the frame is dropped. The incoming thread keeps running.
                Manager.Catch_exception(e, "Analyze_incoming_communication_packet", 922, "Analyze incoming communication packet ");
            }
        }

        /// <summary>
        /// This function get the api api A2d message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Analyze_incoming_a2d_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Byte 6 gives the count, and each value is a ushort starting at byte 7. Example:
            // count 3 reads offsets 7, 9 and 11 into slots 0 to 2 of the A2d entry, which is
            // looked up by name rather than by message_id.
            int api_params_count = incoming_packet[6];
            for (int i = 0; i < api_params_count; i++)
            {
                Response_info[Manager.Get_api_message_id("A2d", GlobalVariables.DeviceType.Robot)].api_parameters[i].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, (7 + i * 2));
            }
        }

        /// <summary>
        /// This function get the api eeprom parameters get messages parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Analyze_incoming_eeprom_params_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Decodes only replies whose bytes 4 and 5 both carry the fixed pair that
            // Robot_get_eeprom_params and Robot_get_eeprom_default_param send as packet ids. Other
            // replies just set the event.
            if (incoming_packet[4] == 0x5a && incoming_packet[5] == 0x5a)
            {
                int api_params_count = 1;
                // Slot 0 holds the value count: frame length minus 7 header and checksum bytes,
                // divided by 4. Example: length 19 gives 3.
                Response_info[message_id].api_parameters[0].parameter = (incoming_packet[1] - 7) / 4;
                Requested_eeprom_param_value = (int)GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, 6);

                // Copies 4-byte values from offset 6 into slots 1 upward. Example: length 19
                // visits offsets 6, 10 and 14 (14 equals 19 minus 5) into slots 1 to 3, leaving
                // byte 18 as the checksum.
                for (int i = 6; i <= incoming_packet[1] - 5; i += 4)
                {
                    long eeprom_parameter_value = GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, i);

                    Response_info[message_id].api_parameters[api_params_count].parameter = eeprom_parameter_value;

                    api_params_count++;
                }
            }
            Eeprom_params_received.Set();
        }

        /// <summary>
        /// This function get the api bit message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Analyze_incoming_bit_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
        }

        /// <summary>
        /// This function get the api telemetry message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Analyze_incoming_telemetry_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {

        }

        /// <summary>
        /// This function get the api ACK message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Analyze_incoming_acknowledge_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Bytes 4 and 5 are the two id bytes echoed back, the same positions
            // Robot_prepare_packet_to_send fills. They are kept in slots 0 and 1 for callers to
            // inspect.
            Response_info[Manager.Get_api_message_id("Acknowledge", GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter = incoming_packet[4];
            Response_info[Manager.Get_api_message_id("Acknowledge", GlobalVariables.DeviceType.Robot)].api_parameters[1].parameter = incoming_packet[5];
            if (incoming_packet[4] == Packet_id_1 && incoming_packet[5] == Packet_id_2)
            {
                Acknowledge_recived_auto_reset_event.Set();
            }

            // A second fixed pair signals the bit acknowledgement instead. Both checks run, so one
            // reply can set both events.
            if (incoming_packet[4] == 0x50 && incoming_packet[5] == 0x50)
            {
                Bit_recived_auto_reset_event.Set();
            }
        }

        /// <summary>
        /// This function get the api eeprom get message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Analyze_incoming_eeprom_param_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // The value at offset 6 goes into the slot named by Requested_eeprom_param_index, so
            // the reply must answer the request that last set that index.
            Response_info[message_id].api_parameters[Requested_eeprom_param_index].parameter = GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, 6);
            Requested_eeprom_param_value = (int)GlobalFunctions.Convert_byte_array_to_slong_value(incoming_packet, 6);
            Eeprom_params_received.Set();
        }


        /// <summary>
        /// This function get the api eeprom string get message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        virtual public void Analyze_incoming_eeprom_string_get_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Byte 5 is the second packet id byte echoed back. Robot_get_eeprom_string sends byte
            // [1] of the converted string id there.
            Received_string_id = incoming_packet[5];

            try
            {
                // Writes to the slot for Requested_string_id, not Received_string_id. The text is
                // cleared first so a shorter reply leaves no old characters.
                Response_info[Manager.Get_api_message_id("Eeprom_string_get", GlobalVariables.DeviceType.Robot)].api_parameters[Requested_string_id].parameter_string = string.Empty;
                // Text length is the frame length minus 6 header bytes and 1 checksum. Example:
                // length 12 reads 5 characters from bytes 6 to 10.
                int string_length = incoming_packet[1] - 7;

                for (int i = 0; i < string_length; i++)
                {
                    // Each byte becomes the char with the same code value, with no encoding
                    // applied.
                    Response_info[Manager.Get_api_message_id("Eeprom_string_get", GlobalVariables.DeviceType.Robot)].api_parameters[Requested_string_id].parameter_string += Convert.ToChar(incoming_packet[6 + i]).ToString();
                }
            }
            catch (Exception e)
            {
                Manager.Catch_exception(e, "Analyze_incoming_eeprom_string_get_message");
            }
        }

        /// <summary>
        /// This function get the api miscellaneous message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        virtual public void Analyze_incoming_miscellaneous_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // RS, RC, RX and RT robots: the parameter and string counts, as RkAPI decodes them (short frame, sub-type at [6])
            int miscellaneous_type = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6);
            // Slot 0 always receives the sub-type. Only the sub-type whose index equals the
            // eeprom_param_id_number value of this runtime type's MiscellaneousType adds two more
            // ushorts, from offsets 8 and 10, in slots 1 and 2.
            Response_info[message_id].api_parameters[0].parameter = miscellaneous_type;
            if (miscellaneous_type == Manager.Get_index_of_enum_value("MiscellaneousType", "eeprom_param_id_number", GetType().FullName))
            {
                Response_info[message_id].api_parameters[1].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 8);
                Response_info[message_id].api_parameters[2].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
            }
        }

        /// <summary>
        /// This function get the api special_information message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        virtual public void Analyze_incoming_special_information_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // The value count is the frame length minus 7 header bytes and 1 checksum, halved.
            // Example: length 14 gives 3 values at offsets 7, 9 and 11.
            int count = (incoming_packet[1] - 8) / 2;

            // Slot 0 holds the information type from byte 6 and slot 1 the count. The signed
            // 16-bit values follow from slot 2.
            Response_info[Manager.Get_api_message_id("special_information", GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter = incoming_packet[6];
            Response_info[Manager.Get_api_message_id("special_information", GlobalVariables.DeviceType.Robot)].api_parameters[1].parameter = count;

            for (int i = 0; i < count; i++)
            {
                Response_info[Manager.Get_api_message_id("special_information", GlobalVariables.DeviceType.Robot)].api_parameters[2 + i].parameter = GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 7 + i * 2));
            }
        }

        /// <summary>
        /// This function get the api rom_memory_test message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Analyze_incoming_rom_memory_test_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // A zero value is ignored, so the CRC event fires only for a non-zero result.
            if (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6) != 0)
            {
                Response_info[Manager.Get_api_message_id("rom_memory_test", GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6);
                // The 50 ms pause runs on the incoming thread before the event is set, delaying
                // both the waiter and further frame parsing.
                Thread.Sleep(50);
                Get_rom_crc_reset_event.Set();
            }
        }

        /// <summary>
        /// This function get the api user_message message parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Analyze_incoming_user_message(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            GlobalVariables.RobotUserMessageType robot_message = null;
            string message_value;
            long message_type_bit = 1;
            // Byte 4 is a bitmask tested from bit 0 upward. Bit 0 is a robot message with its id
            // at offset 5, bit 1 a system failure with its id at 9, and bit 2 a stop reason with
            // its id at 7. Example: 0x05 handles bits 0 and 2.
            int message_type_count = 3; //dock, robot, Stop
            // A zero mask, or no known robot type, ends processing before any lookup.
            if (incoming_packet[4] == 0 || Manager.Robot_info.Robot_type == GlobalVariables.RobotType.None) return;
            for (int i = 0; i < message_type_count; i++)
            {
                if ((i == 0) && ((incoming_packet[4] & (message_type_bit)) != 0))
                {
                    // RS_robot skips bit 0 messages entirely.
                    if (Manager.Robot_info.Robot_type != GlobalVariables.RobotType.RS_robot)
                    {
                        robot_message = GlobalVariables.Robot_user_messages.Find(
                                                                message => (message.Message_type == GlobalVariables.RobotMessageType.Robot
                                                                && message.Robot_type == Manager.Robot_info.Robot_type 
                                                                && message.Message_id == GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 5)));

                        // A table hit sends the stored text. Only RK_robot falls back to the
                        // numeric value at offset 5, sent only when it is non-zero.
                        if (robot_message != null)
                        {
                            message_value = robot_message.Message;
                            Manager.Send_robot_message_Notification(message_value, GlobalVariables.RobotMessageType.User_message);
                        }
                        else if (Manager.Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot)
                        {
                            message_value = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 5).ToString();
                            if (message_value != "0") Manager.Send_robot_message_Notification(message_value, GlobalVariables.RobotMessageType.User_message);
                        }
                    }
                }
                else if ((i == 1) && ((incoming_packet[4] & (message_type_bit)) != 0))
                {
                    robot_message = GlobalVariables.Robot_user_messages.Find(message => (message.Message_type == GlobalVariables.RobotMessageType.System_failure
                                                                && message.Robot_type == Manager.Robot_info.Robot_type 
                                                                && message.Message_id == GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9)));

                    if (robot_message != null)
                    {
                        message_value = robot_message.Message;
                        Manager.Send_robot_message_Notification(message_value, GlobalVariables.RobotMessageType.System_failure);
                        // A recognised system failure also stops the running test, after the
                        // notification is sent.
                        Manager.Stop_test_by_system_failure(message_value);
                    }
                    else if (Manager.Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot)
                    {
                        message_value = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 5).ToString();
                        if (message_value != "0") Manager.Send_robot_message_Notification(message_value, GlobalVariables.RobotMessageType.System_failure);
                    }
                }
                else if ((i == 2) && ((incoming_packet[4] & (message_type_bit)) != 0))
                {
                    // The stop reason is reported only when the value at offset 9 is zero.
                    if (GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 9) == 0)
                    {
                        robot_message = GlobalVariables.Robot_user_messages.Find(message => (message.Message_type == GlobalVariables.RobotMessageType.Stop_reason
                                                                    && message.Robot_type == Manager.Robot_info.Robot_type 
                                                                    && message.Message_id == GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 7)));

                        if (robot_message != null)
                        {
                            message_value = robot_message.Message;
                            Manager.Send_robot_message_Notification(message_value, GlobalVariables.RobotMessageType.Stop_reason);
                        }
                        else if (Manager.Robot_info.Robot_type == GlobalVariables.RobotType.RK_robot)
                        {
                            // Like the other two fallbacks, this shows the value at offset 5, not
                            // the stop-reason id at offset 7 used for the lookup.
                            message_value = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 5).ToString();
                            if (message_value != "0") Manager.Send_robot_message_Notification(message_value, GlobalVariables.RobotMessageType.Stop_reason);
                        }
                    }
                }
                // Moves the test bit in step with i, so iteration i checks bit i of byte 4.
                message_type_bit = message_type_bit << 1;
            }
        }

        /// <summary>
        /// This function handle the debug message received according to pakcet type 
        /// </summary>
        /// <param name="incoming_packet"></param>
        public void Analyze_incoming_communication_packet_debug(byte[] incoming_packet)
        {
            try
            {
                debug_raw_data = string.Empty;
                debug_saving_file_data = string.Empty;
                string debug = string.Empty;
                List<string> dirty_debug_list = new List<string>();
                UTF8Encoding utf8_encoding = new UTF8Encoding();
                // Cleared per packet, so the spreadsheet writer gets null unless a binary packet
                // matches a debug table entry.
                Debug_info = null;
                string debug_text = null;
                string timestamp = DateTime.Now.ToString("HH:mm:ss:ff");

                // Byte 2 is the packet type in short frames. Debug decoding assumes the short
                // layout with the payload starting at byte 3.
                if (incoming_packet[2] == (byte)GlobalVariables.Packet_types.Debug_text)
                {
                    // Decodes bytes 3 to length minus 2, which leaves out the 3 header bytes and
                    // the checksum. Example: length 10 decodes bytes 3 to 8.
                    debug += utf8_encoding.GetString(incoming_packet, 3, incoming_packet[1] - 3 - 1);

                    // A trailing newline is removed before the separator and time are added, so
                    // each saved line ends with exactly one newline.
                    if (debug.EndsWith(Environment.NewLine))
                    {
                        //Append time stamp
                        debug_saving_file_data = debug.Replace(Environment.NewLine, "") + DEBUG_FILE_TIMESTAMP_SEPERATOR + timestamp + Environment.NewLine;
                    }
                    else
                    {
                        //Append time stamp
                        debug_saving_file_data = debug + DEBUG_FILE_TIMESTAMP_SEPERATOR + timestamp + Environment.NewLine;
                    }

                    // The leading newline is added after the file line is built, so only the
                    // published text and the filter test see it.
                    debug = Environment.NewLine + debug;

                    if (Debug_Raw_data_filter != string.Empty && !debug.StartsWith(Debug_Raw_data_filter))
                        debug_raw_data = string.Empty;
                    else
                    {
                        debug_raw_data = debug;
                        if (!debug_raw_data.EndsWith(Environment.NewLine))
                        {
                            debug_raw_data += Environment.NewLine;
                        }
                    }

                    // Text packets publish with the text flag set and no parsed text or graph
                    // data.
                    Manager.Publish(new Server.Events.DebugEvent(debug_raw_data, null, DateTime.Now, true, null));
                }
                else if (incoming_packet[2] == (byte)GlobalVariables.Packet_types.Debug_binary)
                {
                    // Byte 3 selects the value width, and values run from byte 4 up to the byte
                    // before the checksum. An unknown width yields an empty list.
                    switch (incoming_packet[3])                                                 // uint param id
                    {
                        case (int)GlobalVariables.Bin_param_type.i8:                            // 8bit signed integer
                            {
                                // Example: length 10 gives i from 1 to 5, reading bytes 4 to 8 as
                                // signed bytes.
                                for (int i = 1; i <= incoming_packet[1] - 3 - 2; i++)
                                {
                                    dirty_debug_list.Add(GlobalFunctions.Convert_ubyte_to_sbyte(incoming_packet[3 + i]).ToString());
                                }
                            }
                            break;
                        case (int)GlobalVariables.Bin_param_type.i16:                           // 16bit signed integer
                            {
                                // Example: length 9 gives i equal to 1 and 3, reading the pairs at
                                // 4 to 5 and 6 to 7 as signed 16-bit values.
                                for (int i = 1; i <= incoming_packet[1] - 3 - 2; i += 2)
                                {
                                    byte[] temp_param = new byte[] { incoming_packet[3 + i], incoming_packet[3 + i + 1] };
                                    dirty_debug_list.Add(GlobalFunctions.Convert_ushort_to_short(GlobalFunctions.Convert_byte_array_to_ushort_value(temp_param, 0)).ToString());
                                }
                            }
                            break;
                        case (int)GlobalVariables.Bin_param_type.i32:                           // 32bit signed integer
                            {
                                // Example: length 13 gives i equal to 1 and 5, reading bytes 4 to
                                // 7 and 8 to 11 as signed 32-bit values.
                                for (int i = 1; i <= incoming_packet[1] - 3 - 2; i += 4)
                                {
                                    byte[] temp_param = new byte[] {   incoming_packet[3 + i], incoming_packet[3 + i + 1],
                                                                        incoming_packet[3 + i + 2], incoming_packet[3 + i + 3]};
                                    dirty_debug_list.Add(GlobalFunctions.Convert_ulong_to_slong(GlobalFunctions.Convert_byte_array_to_ulong_value(temp_param, 0)).ToString());
                                }
                            }
                            break;
                        default: break;
                    }

                    //create dirty debug string with only prefix and param
                    if (Debug_Raw_data_index_filter.Count() < dirty_debug_list.Count)
                    {
                        // New positions start visible. Existing flags are kept, so a position
                        // hidden once stays hidden for later packets.
                        for (int i = Debug_Raw_data_index_filter.Count; i < dirty_debug_list.Count; i++)
                        {
                            Debug_Raw_data_index_filter.Add(true);
                        }
                    }

                    for (int i = 0; i < dirty_debug_list.Count; i++)
                    {
                        // The full space-separated list, with a trailing space, goes to the file
                        // and the prefix filter whatever the index filter says.
                        debug += dirty_debug_list[i] + " ";
                        if (Debug_Raw_data_index_filter[i])
                        {
                            debug_raw_data += dirty_debug_list[i];
                            // No separator follows the last value, but a hidden last value leaves
                            // a trailing space after the previous one.
                            if (i != dirty_debug_list.Count - 1)
                                debug_raw_data += " ";
                        }
                    }

                    debug_saving_file_data = debug + DEBUG_FILE_TIMESTAMP_SEPERATOR + timestamp + Environment.NewLine;

                    // The filter runs on the full list. An empty raw string, from the filter or
                    // with every position hidden, gets no timestamp or newline.
                    if (Debug_Raw_data_filter != string.Empty && !debug.StartsWith(Debug_Raw_data_filter))
                        debug_raw_data = string.Empty;
                    else if (debug_raw_data != string.Empty)
                    {
                        if (Add_timestamp)
                            debug_raw_data = debug_raw_data + " - " + timestamp;
                        debug_raw_data += Environment.NewLine;
                    }

                    // The first value is the prefix, the second a type number and the third a row
                    // number. With exactly two values, reading the third throws, the empty catch
                    // swallows it, and the freshly created empty Debug_info is passed on.
                    if ((Debug_selection_enable || Debug_graph_enable) && dirty_debug_list.Count() > 1)  // first index of binary list assume - bin param ID, second index define debug_type, third index - debug row number
                    {
                        try
                        {
                            int debug_type_number;
                            int debug_row;
                            Debug_info = new GlobalVariables.DebugInfoType();
                            Debug_graph_parameters = new List<GlobalVariables.DebugGraphParameterType>();

                            // TryParse leaves 0 when the text is not an integer, so a bad value
                            // simply fails to match any table row.
                            int.TryParse(dirty_debug_list[1], out debug_type_number);
                            int.TryParse(dirty_debug_list[2], out debug_row);

                            string debug_prefix = dirty_debug_list[0];

                            int shift;
                            // Prefix "100" means three leading fields and a lookup by robot type,
                            // type number, prefix and row. Any other prefix skips two fields and
                            // matches on robot type and prefix alone. Example: "100 7 2 11 12"
                            // with shift 3 puts 11 into Debug_data[0].
                            if (debug_prefix == "100")
                            {
                                shift = 3;
                                Debug_info = GlobalVariables.Debug_info_Table.Find(recived_debug => recived_debug.Robot_type == Manager.Robot_info.Robot_type && 
                                debug_type_number == recived_debug.Debug_id && recived_debug.Row_prefix == debug_prefix && debug_row == recived_debug.Debug_row_number);
                            }
                            else
                            {
                                shift = 2;
                                Debug_info = GlobalVariables.Debug_info_Table.Find(recived_debug => recived_debug.Robot_type == Manager.Robot_info.Robot_type && recived_debug.Row_prefix == debug_prefix);
                            }

                            if (Debug_info != null)
                            {
                                Debug_info.Time_stamp = timestamp;
                                // Fills Debug_data entries 0 to Count minus 2 from list position i
                                // plus shift. Too few values throws, and the empty catch stops
                                // parsing there.
                                for (int i = 0; i < Debug_info.Debug_data.Count - 1; i++)
                                {
                                    Debug_info.Debug_data[i].Value = dirty_debug_list[i + shift];
                                    if (Debug_info.Debug_data[i].Show_param)
                                    {
                                        debug_text += Debug_info.Debug_data[i].Name + ": " + Debug_info.Debug_data[i].Value + Environment.NewLine;
                                        // double.Parse uses the current culture. The integer
                                        // strings produced above parse under common cultures, and
                                        // a failure is swallowed with the rest of this packet's
                                        // parsing.
                                        if (Debug_graph_enable) Debug_graph_parameters.Add(new GlobalVariables.DebugGraphParameterType(Debug_info.Debug_data[i].Name, new GlobalVariables.DebugGraphParameterType.GraphValueType(DateTime.Now, double.Parse(Debug_info.Debug_data[i].Value))));
                                    }
                                }
                                // A header with the group name, and the time when enabled, is
                                // added only if at least one visible value was formatted.
                                if (debug_text != null)
                                {
                                    if (Add_timestamp)
                                        debug_text = Debug_info.Debug_gruop_name + " - " + Debug_info.Time_stamp + Environment.NewLine + debug_text + Environment.NewLine;
                                    else
                                        debug_text = Debug_info.Debug_gruop_name + Environment.NewLine + debug_text + Environment.NewLine;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Binary packets publish raw and parsed text together with the graph list,
                    // with the text flag false.
                    Manager.Publish(new Server.Events.DebugEvent(debug_raw_data, debug_text, DateTime.Now, false, Debug_graph_parameters));
                }

                // Runs for both packet kinds. For an unrecognised type byte both strings are
                // empty.
                Manager.Add_debug_row_to_text_file(debug_saving_file_data , debug);
                Manager.Add_new_debug_line_to_excel_file(Debug_info);
            }
            catch (Exception e)
            {
                Manager.Catch_exception(e, "Analyze_incoming_communication_packet_debug");
            }
        }

        /// <summary>
        /// This function create from int representation of Area robot type a string representation
        /// </summary>
        /// <param name="area">area</param>
        /// <returns>string representation of area</returns>
        public string Convert_area_robot_to_pc(long area)
        {
            string[] zone_area_name;
            // The user setting chooses between the feet and meter name tables.
            if (Properties.Settings.Default.distance_format_feet)
            {
                zone_area_name = Zone_area_name_in_feet;
            }
            else
            {
                zone_area_name = Zone_area_name_in_meters;
            }

            // An index outside the table falls back to entry 0. Example: with four names, area 5
            // or -1 returns the first name.
            if (area >= 0 && area < zone_area_name.Length)
                return zone_area_name[area];
            else return zone_area_name[0];
        }

        /// <summary>
        /// This function get the current lawn options table of the robot
        /// </summary>
        /// <returns>The current lawn options DataTable</returns>
        public virtual DataTable Get_lawn_options_table() { return null; }

        /// <summary>
        /// This function get the current lawn options history table of the robot
        /// </summary>
        /// <returns>The current lawn options DataTable</returns>
        public virtual DataTable Get_operation_events_log_table() { return null; }

        /// <summary>
        /// This function get the current battery rum time history of the robot
        /// </summary>
        /// <returns>The current battery rum time DataTable</returns>
        public virtual DataTable Get_battery_run_time_log_table() { return null; }

        /// <summary>
        /// The current lawn options parameters
        /// </summary>
        /// <returns>GlobalVariables.LawnOptionsInfo</returns>
        public virtual GlobalVariables.LawnOptionsInfo Get_lawn_options_info() { return null; }

        /// <summary>
        /// The current lawn options alternative parameters
        /// </summary>
        /// <returns>GlobalVariables.LawnOptionsInfoAlternative</returns>
        public virtual GlobalVariables.LawnOptionsAlternativeInfo Get_lawn_options_alternative_info() { return null; }

        /// <summary>
        /// This function call the robot_send_miscellaneous function in Robot_API, with the required information to the lawn options command
        /// </summary>
        /// <param name="lawn_options_info">The current lawn options</param>
        /// <returns>True in success and false if not</returns>
        public virtual bool Send_lawn_options_info(GlobalVariables.LawnOptionsInfo lawn_options_info) { return false; }

        /// <summary>
        /// This function call the robot_send_miscellaneous function in Robot_API, with the required information to the lawn options command
        /// </summary>
        /// <param name="lawn_options_info">The current lawn options</param>
        /// <returns>True in success and false if not</returns>
        public virtual bool Send_lawn_options_info(GlobalVariables.LawnOptionsAlternativeInfo lawn_options_alt_info) { return false; }

        /// <summary>
        /// This function get robot configuration information and parameters
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="indication_byte_1">Byte 1</param>
        /// <param name="indication_byte_2">Byte 2</param>
        public virtual void Update_robot_configuration(byte[] incoming_packet, int message_size, int packet_type, int message_id, int indication_byte_1, int indication_byte_2)
        {
            // Two layouts are accepted. An extended frame (byte 1 equal to 0x01) carries the type
            // at 8, configuration at 9, release at 10 to 11 and mainboard at 12. A short frame
            // carries them at 4, 5, 6 to 7 and 8 and also needs a non-zero release. The type must
            // be non-zero and defined in RobotType.
            if (incoming_packet[1] == 0x01 && incoming_packet[8] != 0 && Enum.IsDefined(typeof(GlobalVariables.RobotType), (int)incoming_packet[8]))
            {
                found_robot = (GlobalVariables.RobotType)(incoming_packet[8]);

                Manager.Robot_info.Software_configuration_id = incoming_packet[9];
                Manager.Robot_info.Software_release_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 10);
                Manager.Robot_info.Mainboard_version = incoming_packet[12];

                // Slot 0 gets Manager.Robot_info.Robot_type, which this method does not change,
                // rather than the newly found type.
                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter = (int)Manager.Robot_info.Robot_type;
                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)].api_parameters[1].parameter = Manager.Robot_info.Software_configuration_id;
                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)].api_parameters[2].parameter = Manager.Robot_info.Software_release_id;
                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)].api_parameters[3].parameter = Manager.Robot_info.Mainboard_version;

                // Signalled only after all fields are written, so Find_robot and Robot_get_type
                // read a complete result.
                Find_robot_auto_reset_event.Set();
            }
            else if (incoming_packet[4] != 0 && Enum.IsDefined(typeof(GlobalVariables.RobotType), (int)incoming_packet[4]) && 
                GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6) != 0)        //This format used in case bit test is running
            {
                Manager.Robot_info.Software_configuration_id = incoming_packet[5];
                Manager.Robot_info.Software_release_id = GlobalFunctions.Convert_byte_array_to_ushort_value(incoming_packet, 6);
                Manager.Robot_info.Mainboard_version = incoming_packet[8];

                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter = (int)Manager.Robot_info.Robot_type;
                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)].api_parameters[1].parameter = Manager.Robot_info.Software_configuration_id;
                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)].api_parameters[2].parameter = Manager.Robot_info.Software_release_id;
                Response_info[Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)].api_parameters[3].parameter = Manager.Robot_info.Mainboard_version;

                found_robot = (GlobalVariables.RobotType)(incoming_packet[4]);

                Find_robot_auto_reset_event.Set();
            }
        }

        /// <summary>
        /// this function gets an api message number and creates a packet to be sent to the robot accrodingly
        /// </summary>
        /// <param name="message_id"></param> 
        /// <param name="parameters"></param> 
        /// <param name="parameter_id"></param> 
        /// <param name="bitmap"></param> 
        /// <returns>The packet bytes</returns>
        public virtual byte[] Robot_prepare_packet_to_send(int message_id, byte packet_id1 = 0, byte packet_id2 = 0, List<byte> parameters = null, int parameter_id = 0, byte bitmap = 0, byte uart_type_id = 0x1E)
        {
            List<byte> temp_packet;
            // A 0,0 pair means generate one, except for three fixed message ids. The result is
            // stored in Packet_id_1 and Packet_id_2, so every auto-numbered request replaces the
            // pair that acknowledgements are matched against.
            if (packet_id1 == 0 && packet_id2 == 0 && message_id != 22 &&
                message_id != 15 && message_id != 3)
            {
                Random rnd = new Random();
                byte[] random_id = new byte[2];
                rnd.NextBytes(random_id);
                Packet_id_1 = random_id[0];
                Packet_id_2 = random_id[1];
                packet_id1 = Packet_id_1;
                packet_id2 = Packet_id_2;
            }

            temp_packet = new List<byte>();
            // Header layout: 0xAA start, size placeholder, transport type, message id, then the
            // two packet id bytes at indexes 4 and 5.
            temp_packet.Add(0xAA);
            temp_packet.Add(0); //message size - will change later
            temp_packet.Add(uart_type_id); //Uart packet type

            temp_packet.Add((byte)message_id);
            temp_packet.Add(packet_id1);
            temp_packet.Add(packet_id2);


            // The payload depends on the message name from Manager. Names without a case, such as
            // Dummy, send the header alone.
            switch (Manager.Get_api_message_id(message_id, GlobalVariables.DeviceType.Robot))
            {
                case "Telemetry":
                case "Robot_configuration":
                case "Reset":
                case "Final_test_enable":
                case "rom_memory_test":
                case "Charge_prepare":
                case "user_message":
                    break;
                case "A2d":
                    {
                        temp_packet.Add(0xFF); //A2d Zone  bitmap  1
                    }
                    break;
                case "special_information":
                    {
                        temp_packet.Add((byte)parameter_id); //special information type
                    }
                    break;
                case "Bit":
                case "Factory_default":
                    // AddRange throws on null, so Bit and Factory_default requests must pass a
                    // parameter list.
                    temp_packet.AddRange(parameters);
                    break;
                case "Eeprom_string_get":
                case "Eeprom_param_get":
                case "Eeprom_param_get_default":
                    {
                        // Parameter id as two bytes followed by the bitmap byte, then nothing else
                        // for these get messages.
                        byte[] parameter_array = GlobalFunctions.Convert_short_value_to_byte_array((short)parameter_id);
                        temp_packet.Add(parameter_array[0]);
                        temp_packet.Add(parameter_array[1]);
                        temp_packet.Add(bitmap);
                    }
                    break;
                case "eeprom_default_params_get":
                case "eeprom_params_get":
                case "Fake_button_press":
                case "drive_motor":
                case "Mow_motor":
                case "remote_control":
                case "Automatic_operation":
                case "eeprom_params_get_1":
                case "Sleep":
                case "Charge_exit":
                case "Drive_navigation":
                case "robot_operation_information_get":
                    {
                        // A null list adds no payload for these names.
                        if (parameters != null)
                        {
                            foreach (byte byteParameter in parameters)
                            {
                                temp_packet.Add(byteParameter);
                            }
                        }
                    }
                    break;
                case "Eeprom_param_set":
                case "eeprom_string_set":
                    {
                        byte[] parameter_array = GlobalFunctions.Convert_short_value_to_byte_array((short)parameter_id);
                        temp_packet.Add(parameter_array[0]);
                        temp_packet.Add(parameter_array[1]);
                        temp_packet.Add(bitmap);
                        if (parameters != null)
                        {
                            foreach (byte byteParameter in parameters)
                            {
                                temp_packet.Add(byteParameter);
                            }
                        }
                    }
                    break;
                case "Miscellaneous":
                case "external_data":
                case "eeprom_params_set":
                    {
                        // Two id bytes with no bitmap, then the payload bytes.
                        byte[] parameter_array = GlobalFunctions.Convert_short_value_to_byte_array((short)parameter_id);
                        temp_packet.Add(parameter_array[0]);
                        temp_packet.Add(parameter_array[1]);
                        if (parameters != null)
                        {
                            foreach (byte byteParameter in parameters)
                            {
                                temp_packet.Add(byteParameter);
                            }
                        }
                    }
                    break;
                case "Menu_place_set":
                    {
                        // The bitmap comes before the id here, the reverse of the EEPROM cases.
                        temp_packet.Add(bitmap);

                        byte[] parameter_array = GlobalFunctions.Convert_short_value_to_byte_array((short)parameter_id);
                        temp_packet.Add(parameter_array[0]);
                        temp_packet.Add(parameter_array[1]);
                    }
                    break;
                default:
                    break;
            }

            // The size counts the checksum still to be added. Example: a 6-byte header only gives
            // 7, with the checksum at index 6. Frames over 255 bytes wrap in the byte cast, so
            // payloads must stay small.
            temp_packet[1] = (byte)(temp_packet.Count() + 1); //message size
            // Check_sum receives the header and payload bytes plus the final size, and its result
            // is appended as the last byte.
            temp_packet.Add(GlobalFunctions.Check_sum(temp_packet.ToArray(), temp_packet[1]));

            return temp_packet.ToArray();
        }

        /// <summary>
        /// Get robot type, and wait for response.
        /// </summary>
        /// <param name="wait_for_ack">Flag to get the result after asking the robot or wait for acknowledge.</param>
        /// <param name="max_waiting_time">Wait for ack time.</param>
        /// <returns>Robot type</returns>
        public virtual GlobalVariables.RobotType Robot_get_type(bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // Reset before sending so only this request's reply counts.
            Find_robot_auto_reset_event.Reset();

            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Robot_configuration", GlobalVariables.DeviceType.Robot)));

            // Without waiting, the method returns at once with the found_robot of an earlier
            // reply, or None if none arrived.
            if (wait_for_ack)
            {
                if (Find_robot_auto_reset_event.WaitOne(max_waiting_time))
                {
                    return found_robot;
                }
                else
                    return GlobalVariables.RobotType.None;
            }
            else
                return found_robot;
        }

        /// <summary>
        /// Perform factory default according to the type choosed.
        /// </summary>
        /// <param name="factory_default_type">Represent what type of factory default to perform</param>
        /// <param name="wait_for_ack">flag</param>
        /// <param name="max_waiting_time">If you choosed to wait until finish, the time will waiting for ack</param>
        /// <returns>True if succeed, false if no ack</returns>
        public virtual bool Factory_default_performe(FactoryDefaultType factory_default_type, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // The chosen type travels as the single payload byte. Without waiting, the result is
            // always true.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Factory_default", GlobalVariables.DeviceType.Robot), parameters: new List<byte>() { (byte)factory_default_type }));

            if (wait_for_ack)
            {
                return Wait_for_acknowledge(max_waiting_time);
            }

            return true;
        }

        /// <summary>
        /// All connectors share the same state machine.
        /// This command must be sent periodically by User Interface to avoid Sleep mode during tests.
        /// This command does not need in robot to send ACK.
        /// </summary>
        /// <param name="parameter_id">Unique parameter ID (Range: 0-254)</param>
        public virtual void Robot_connector_keep_alive(int parameter_id = 0)
        {
            // Sends a Miscellaneous frame with the given id and one fixed byte, and does not wait
            // for an acknowledgement.
            List<byte> parameters = new List<byte>() { 0x3C };
            Robot_send_miscellaneous(parameter_id, parameters, false);
        }

        /// <summary>
        /// This function reset sleep counter without messing with sleep flow
        /// </summary>
        public virtual void Robot_reset_sleep_counter(int parameter_id = 0)
        {
            // An empty list sends only the two id bytes of the Miscellaneous header, and returns
            // without waiting.
            List<byte> parameters = new List<byte>() {};
            Robot_send_miscellaneous(parameter_id, parameters);
        }

        public virtual void Robot_get_user_messages()
        {
            // No payload. Replies go through Analyze_incoming_user_message once a robot type is
            // known.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("user_message", GlobalVariables.DeviceType.Robot)));
        }

        /// <summary>
        /// This function gets a test name and get the test id in the robot  
        /// </summary>
        /// <param name="test_name">Test name</param>
        /// <returns>Test id</returns>
        public virtual int Get_bit_test_id(string test_name)
        {
            // The base knows no tests and always returns 0.
            return 0;
        }

        /// <summary>
        /// This function request Telemetry from "Manual" device_type API
        /// </summary>
        public virtual void Robot_get_telemetry()
        {
            // Header only. The base telemetry handler decodes nothing.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Telemetry", GlobalVariables.DeviceType.Robot)));
        }

        /// <summary>
        /// Reset the robot. if wait_for_ack is true - wait for ack
        /// </summary>
        /// <param name="wait_for_ack">Flag for acknowledge</param>
        /// <param name="max_waiting_time">Wait time for acknowledge</param>
        /// <returns>True if acknowledge, false if not.</returns>
        public virtual bool Reset(bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // Header only. True is returned unless waiting was requested and timed out.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Reset", GlobalVariables.DeviceType.Robot)));

            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);

            return true;
        }

        /// <summary>
        /// Dummy message to keep the robot awake and debug active for some time
        /// </summary>
        /// <param name="max_waiting_time">Wait until receive </param>
        public virtual bool Dummy(int max_waiting_time = 500)
        {
            // Dummy has no case in the packet builder, so the frame is header only. Unlike the
            // other requests it always waits.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Dummy", GlobalVariables.DeviceType.Robot)));
            return Wait_for_acknowledge(max_waiting_time);
        }

        /// <summary>
        /// Get special informations
        /// </summary>
        /// <param name="type">Information type to request</param>
        public virtual void Robot_get_special_information(int type)
        {
        }

        /// <summary>
        /// Get eeprom string
        /// </summary>
        /// <param name="string_id">string type to receive</param>
        public virtual bool Robot_get_eeprom_string(int string_id, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            byte[] string_id_array = GlobalFunctions.Convert_short_value_to_byte_array((short)string_id);
            // Stored before sending so the reply handler writes the text into this id's slot.
            Requested_string_id = string_id;
            // Explicit packet ids are passed, so no random pair is generated and Packet_id_1 and
            // Packet_id_2 keep their previous values. The reply echoes the second id byte, which
            // becomes Received_string_id.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Eeprom_string_get", GlobalVariables.DeviceType.Robot), 0x46, string_id_array[1], parameter_id: string_id, bitmap: 0xFE));

            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);

            return true;
        }

        /// <summary>
        /// Robot API GC. Get analog data.
        /// </summary>
        public virtual void Robot_get_analog_data()
        {
            // The A2d case adds one fixed 0xFF byte after the header.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("A2d", GlobalVariables.DeviceType.Robot)));
        }

        /// <summary>
        /// Robot API GC. User can use it after single "Set" or general "Get" message.
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="param_id">Parameter id to set on EEProm</param>
        /// <param name="param_value">Parameter value to set on EEProm</param>        
        public virtual void Robot_get_eeprom_param(int param_id)
        {
            // Must be set before sending. The reply handler uses it as the storage slot.
            Requested_eeprom_param_index = param_id;
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Eeprom_param_get", GlobalVariables.DeviceType.Robot), parameter_id: param_id, bitmap: 0xFE));
        }

        /// <summary>
        /// Robot API RK. Get eeprom parameters from robot.
        /// </summary>
        /// <param name="api_msg_id">EEprom param get or set</param>
        /// <param name="param_id_first">param first in range</param>        
        /// <param name="param_id_last">param last in range</param>        
        /// <param name="get_defaults">true if wants to get defaults</param>        
        /// <param name="wait_for_ack">true if wants to wait for ack for after sending the message</param>        
        /// <param name="max_waiting_time">max waiting time for otional wait for ack</param>        
        /// <returns>bit_e</returns>        
        public virtual bool Robot_get_eeprom_params(int api_msg_id, Int16 param_id_first, Int16 param_id_last, bool get_defaults = false, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // The payload is the first id then the last id, two bytes each. The fixed 0x5a packet
            // id pair is what the multi-value reply handler requires at bytes 4 and 5.
            List<byte> param = GlobalFunctions.Convert_short_value_to_byte_array(param_id_first).ToList();
            param.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(param_id_last).ToList());

            Robot_packet_send(Robot_prepare_packet_to_send(api_msg_id, 0x5a, 0x5a, param));

            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);

            return true;
        }

        /// <summary>
        /// Robot API RK. Get eeprom parameters from robot.
        /// </summary>
        public virtual void Robot_get_eeprom_default_param(Int16 param_id)
        {
            // Sends the same id as first and last, asking for a range of one. The bitmap has no
            // effect because this message name's case copies only the parameter bytes.
            List<byte> param = GlobalFunctions.Convert_short_value_to_byte_array(param_id).ToList();
            param.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(param_id).ToList());
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("eeprom_default_params_get", GlobalVariables.DeviceType.Robot), 0x5a, 0x5a, param, bitmap: 0xFE));
        }

        public virtual void Robot_get_eeprom_params_default(Int16 param_id_first, Int16 param_id_last)
        {
            // No packet ids are passed, so a random pair is generated for this request.
            List<byte> param = GlobalFunctions.Convert_short_value_to_byte_array(param_id_first).ToList();
            param.AddRange(GlobalFunctions.Convert_short_value_to_byte_array(param_id_last).ToList());
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("eeprom_default_params_get", GlobalVariables.DeviceType.Robot), parameters: param, bitmap: 0xFE));
        }

        /// <summary>
        /// Robot API GC. User can use it after single "Set" or general "Get" message.
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="param_id">Miscellaneous Type</param>
        /// <param name="Parameters">Parameteres list, add to packet</param>
        public virtual bool Robot_send_miscellaneous(int parameter_id, List<byte> parameters, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // The payload is the parameter id as two bytes followed by the parameter bytes.
            // Acknowledgement waiting goes through Wait_for_acknowledge.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Miscellaneous", GlobalVariables.DeviceType.Robot), parameters: parameters, parameter_id: parameter_id));

            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);

            return true;
        }

        /// <summary>
        /// API Ba. This command has to support multiple parameter on single robot packet due to use for these message ids.
        /// </summary>
        /// <param name="message_id">Message ID</param>
        /// <param name="parameters">Parameters</param>
        /// <param name="parameter_id">Parameter ID</param>
        /// <param name="bitmap">Bitmap</param>
        public virtual byte[] Robot_send_api_message(int message_id, List<byte> parameters = null, int parameter_id = 0, byte bitmap = 0, bool wait_for_ack = false, int max_waiting_time = 500)
        {
            // Returns the frame as sent, or a 1-byte array when a requested acknowledgement times
            // out, so callers can tell the two apart by length.
            byte[] outgoing_api_packet = Robot_prepare_packet_to_send(message_id: message_id, parameters: parameters, parameter_id: parameter_id, bitmap: bitmap);
            Robot_packet_send(outgoing_api_packet);

            if (wait_for_ack && !Wait_for_acknowledge(max_waiting_time))
            { return new byte[1]; }

            return outgoing_api_packet;
        }

        /// <summary>
        /// Start the bit by the the type of bit and the name of the test
        /// </summary>
        /// <param name="bit_type">The type of bit. REQUEST_SYSTEM, REQUEST_BASIC, REQUEST_FULL</param>
        /// <param name="test_name">The name of the test</param>
        /// <param name="max_retry">default = 3</param>
        public virtual void Robot_start_bit(byte bit_type, string test_name, Dictionary<int, string> param_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 3) { }

        /// <summary>
        /// Start the bit by get the type of bit and the id of the test
        /// </summary>
        /// <param name="bit_type">The type of bit. REQUEST_SYSTEM, REQUEST_BASIC, REQUEST_FULL</param>
        /// <param name="test_name">The name of the test</param>
        /// <param name="max_retry">default = 3</param>
        public virtual void Robot_start_bit(byte bit_test_type, int test_id, Dictionary<int, string> param_to_change = null, bool wait_for_ack = false, int max_waiting_time = 1000, int max_retry = 3) { }

        /// <summary>
        /// Robot API GC. User can use it after single "Set" or general "Get" message.
        /// </summary>
        /// <param name="recive_packet">Packet recived</param>
        /// <param name="message_size">Packet size</param>
        /// <param name="packet_type">Packet type</param>
        /// <param name="message_id">Packet id</param>
        /// <param name="param_id">Parameter id to set on EEProm</param>
        /// <param name="param_value">Parameter value to set on EEProm</param>
        public virtual bool Robot_set_eeprom_param(int param_id, uint param_value, bool wait_for_ack = false, int max_waiting_time = 1000)
        {
            // The 32-bit value is packed with Convert_long_value_to_byte_array and follows the id
            // and the 0xFE bitmap in the frame.
            List<byte> parameter = GlobalFunctions.Convert_long_value_to_byte_array(param_value).ToList();

            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Eeprom_param_set", GlobalVariables.DeviceType.Robot), parameters: parameter, parameter_id: param_id, bitmap: 0xFE));

            if (wait_for_ack)
                return Wait_for_acknowledge(max_waiting_time);

            return true;
        }

        /// <summary>
        /// Send an eeprom_string_set string to the robot
        /// </summary>
        /// <param name="param_id">Parameter ID</param>
        /// <param name="param_value">Parameter Value</param>
        public virtual bool Robot_set_eeprom_string(int param_id, string param_value)
        {
            List<byte> data = new List<byte>();
            // Encoding.ASCII turns characters outside ASCII into '?'. The count byte comes first
            // and wraps for strings over 255 bytes.
            List<byte> string_in_bytes = Encoding.ASCII.GetBytes(param_value.ToCharArray()).ToList();
            data.Add((byte)string_in_bytes.Count);
            foreach (byte b in string_in_bytes)
                data.Add(b);

            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("eeprom_string_set", GlobalVariables.DeviceType.Robot), parameters: data, parameter_id: param_id, bitmap: 0xFE));

            // Always waits 500 ms on the event directly, so Acknowledge_recived is not updated by
            // this call.
            Acknowledge_recived_auto_reset_event.Reset();
            if (!Acknowledge_recived_auto_reset_event.WaitOne(500))
                return false;
            return true;

        }

        /// <summary>
        /// This function send message to the robot, that we need the debug bitmap
        /// </summary>
        /// <param name="Paramater_id">Parameter ID</param>        
        public virtual void Robot_get_debug_misc_bitmap(int parameter_id = 0)
        {
            // Does not set Requested_eeprom_param_index, so the reply is stored in whichever slot
            // the last Robot_get_eeprom_param set.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Eeprom_param_get", GlobalVariables.DeviceType.Robot), parameter_id: parameter_id, bitmap: 0xFE));
        }

        /// <summary>
        /// Robot API GC. This function send message to the robot, to set a debug bitmap
        /// </summary>
        /// <param name="param_value">New debug bitmap</param>
        /// <param name="Paramater_id">Parameter ID</param>
        public virtual void Robot_set_debug_misc_bitmap(uint param_value, int parameter_id = 0)
        {
            // wait_for_ack keeps its false default, so the 1000 ms timeout has no effect and no
            // acknowledgement is awaited.
            Robot_set_eeprom_param(param_id: parameter_id, param_value: param_value, max_waiting_time: 1000);
        }

        /// <summary>
        /// Robot returns a calibration message after sending it.
        /// </summary>
        public virtual bool Robot_fake_button_press(byte button_index, int max_waiting_time = 500)
        {
            // The payload is the button index followed by a fixed 0xFE byte.
            List<byte> param = new List<byte>() { button_index, 0xFE };
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Fake_button_press", GlobalVariables.DeviceType.Robot), parameters: param));
            Fake_button_auto_reset_event.Reset();
            // The dispatcher sets this event when a Fake_button_press reply arrives. The method
            // returns false if none arrives within the timeout.
            if (!Fake_button_auto_reset_event.WaitOne(max_waiting_time))
                return false;

            return true;
        }

        /// <summary>
        /// Robot API. This function send message to the robot, prepare robot to final test.
        /// </summary>
        public virtual void Final_test_enable()
        {
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Final_test_enable", GlobalVariables.DeviceType.Robot)));
        }

        /// <summary>
        /// Init the acknoledge response api message paramters
        /// </summary>
        public virtual void Robot_response_init()
        {
            // Zeroes the echoed id slots so later checks do not see ids from an earlier
            // acknowledgement.
            Response_info[Manager.Get_api_message_id("Acknowledge", GlobalVariables.DeviceType.Robot)].api_parameters[0].parameter = 0;
            Response_info[Manager.Get_api_message_id("Acknowledge", GlobalVariables.DeviceType.Robot)].api_parameters[1].parameter = 0;
        }

        /// <summary>
        /// Enable the mow motors
        /// </summary>
        /// <param name="time">How much time to be enabled (do not off by itself) -  default 1000, max 1800</param>
        /// <param name="left_pwm">Left pwm value</param>
        /// <param name="right_pwm">Right pwm value</param>
        /// <param name="left_direction">Left direction</param>
        /// <param name="right_direction">Right direction</param>
        public virtual void Mow_motors_enable(Int16 time, byte left_pwm, byte right_pwm, byte left_direction, byte right_direction)
        {

        }

        /// <summary>
        /// Enable the drive motors
        /// </summary>
        /// <param name="left_direction">Left direction</param>
        /// <param name="right_direction">Right direction</param>
        /// <param name="left_pwm">Left pwm value</param>
        /// <param name="right_pwm">Right pwm value</param>
        public virtual void Drive_motors_enable(byte left_direction, byte right_direction, byte left_pwm, byte right_pwm)
        {
        }

        public virtual void Remote_control_enable(bool mow_enable, bool down_enable, bool up_enable, bool right_enable, bool left_enable)
        {
            // The timeout value 1 lands in bit 2 of the flags byte. That keeps the flags non-zero,
            // so the flags and direction pair never triggers random id generation.
            const int remote_control_timeout = 1;
            byte remote_control_flags = 0;
            byte drive_direction = 255;
            byte remote_control_speed = 100;

            byte mow_byte = mow_enable == false ? (byte)0 : (byte)1;

            // Combined keys are tested before single ones. Up with right gives 22, up with left
            // 157, down with right 67 and down with left 112. Single keys give up 0, right 45,
            // left 135 and down 90. No direction keeps 255.
            if ((up_enable & right_enable)) drive_direction = 22;
            else if (up_enable & left_enable) drive_direction = 157;
            else if (down_enable & right_enable) drive_direction = 67;
            else if (down_enable & left_enable) drive_direction = 112;
            else if (up_enable) drive_direction = 0;
            else if (right_enable) drive_direction = 45;
            else if (left_enable) drive_direction = 135;
            else if (down_enable) drive_direction = 90;

            // With no direction pressed, speed is sent as 0.
            if (drive_direction == 255)
                remote_control_speed = 0;

            // Bit 1 holds mow, bit 2 the timeout, and bits 3 and up the safety counter. Example:
            // counter 5 with mow on gives 0x02, 0x04 and 0x28, so 0x2E.
            remote_control_flags |= (byte)(mow_byte << 1);
            remote_control_flags |= (byte)(remote_control_timeout << 2);
            remote_control_flags |= (byte)(Remote_control_safety_counter << 3);

            List<byte> data = new List<byte>() { remote_control_speed, 0x00, 0x00 };

            // Flags and direction travel in the two packet id positions, followed by speed and two
            // zero bytes.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("remote_control", GlobalVariables.DeviceType.Robot), remote_control_flags, drive_direction, data));

            // Advances after each send and wraps to 0 at 15, so the value shifted into the flags
            // stays between 0 and 14 and fits the byte.
            Remote_control_safety_counter++;
            if (Remote_control_safety_counter >= 15)
                Remote_control_safety_counter = 0;
        }

        /// <summary>
        /// Robot API Ba. This function send message to the robot, to set the automatic operation mode
        /// </summary>
        /// <param name="parameters">Parameters for the automatic operation.</param>        
        public virtual void Robot_automatic_operation(List<byte> parameters)
        {
            // Parameters are copied as given. A null list sends the header only.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("Automatic_operation", GlobalVariables.DeviceType.Robot), parameters: parameters));
        }

        /// <summary>
        /// Function to set robot date and time
        /// </summary>
        /// <param name="date_time">Current date and time</param>
        public virtual void Set_robot_date_time(DateTime? date_time = null)
        {
            // Eight bytes: day, month, year as two bytes, day of week (DayOfWeek, Sunday is 0),
            // hour, minute and a format flags byte.
            byte[] date_time_format_select = new byte[8];

            if (date_time != null)
            {
                date_time_format_select[0] = (byte)date_time.Value.Day;
                date_time_format_select[1] = (byte)date_time.Value.Month;
                date_time_format_select[2] = GlobalFunctions.Convert_short_value_to_byte_array((short)date_time.Value.Year)[0];
                date_time_format_select[3] = GlobalFunctions.Convert_short_value_to_byte_array((short)date_time.Value.Year)[1];
                date_time_format_select[4] = (byte)date_time.Value.DayOfWeek;
                date_time_format_select[5] = (byte)date_time.Value.Hour;
                date_time_format_select[6] = (byte)date_time.Value.Minute;
            }
            else
            {
                // With no argument, DateTime.Now is read separately for each field.
                date_time_format_select[0] = (byte)DateTime.Now.Day;
                date_time_format_select[1] = (byte)DateTime.Now.Month;
                date_time_format_select[2] = GlobalFunctions.Convert_short_value_to_byte_array((short)DateTime.Now.Year)[0];
                date_time_format_select[3] = GlobalFunctions.Convert_short_value_to_byte_array((short)DateTime.Now.Year)[1];
                date_time_format_select[4] = (byte)DateTime.Now.DayOfWeek;
                date_time_format_select[5] = (byte)DateTime.Now.Hour;
                date_time_format_select[6] = (byte)DateTime.Now.Minute;
            }

            //Time Format
            if (CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.ToString() == "HH:mm")
                date_time_format_select[7] = 0x00;
            else
                date_time_format_select[7] = 0x01;

            //Date Format
            if (CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern.ToString() == "dd/MM/yyyy")
                date_time_format_select[7] = (byte)(date_time_format_select[7] | 0x00);
            else
                date_time_format_select[7] = (byte)(date_time_format_select[7] | 0x02);

            // Goes as external_data with a generated id pair and the index of
            // current_date_and_time as the parameter id.
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("external_data", GlobalVariables.DeviceType.Robot), 0, 0, date_time_format_select.ToList(), Manager.Get_index_of_enum_value("ExternalDataType", "current_date_and_time", ""), 0));
        }

        /// <summary>
        /// Gets the eeprom param names in the specific robot
        /// </summary>
        /// <returns>Dictionary of the eeprom params (id and name)</returns>
        public virtual Dictionary<int, string> Get_eeprom_param_names()
        {
            // The base name lookups all return empty dictionaries, and derived classes supply the
            // real tables.
            return (new Dictionary<int, string>());
        }

        /// <summary>
        /// Gets the eeprom strings in the specific robot
        /// </summary>
        /// <returns>Dictionary of the eeprom string (id and name)</returns>
        public virtual Dictionary<int, string> Get_eeprom_string_names()
        {
            return (new Dictionary<int, string>());
        }

        /// <summary>
        /// Gets the Miscellaneous names in the specific robot
        /// </summary>
        /// <returns>Dictionary of the Miscellaneous  (id and name)</returns>
        public virtual Dictionary<int, string> Get_miscellaneous_names()
        {
            return (new Dictionary<int, string>());
        }

        /// <summary>
        /// Gets the api message names in the specific robot
        /// </summary>
        /// <returns>Dictionary of the api messages (id and name)</returns>
        public virtual Dictionary<int, string> Get_api_messages_names()
        {
            return (new Dictionary<int, string>());
        }

        /// <summary>
        /// This api function updates the eeprom param value with the robot eeprom
        /// </summary>
        /// <param name="parameter_id">The eeprom parameter ID</param>
        /// <param name="new_value">New value of the eeprom</param>
        /// <returns>True if the uupdate sucseeded and false if it did not</returns>
        public bool Update_eeprom(int parameter_id, long new_value)
        {
            // The cast to uint wraps values outside its range. Example: -1 is sent as 4294967295,
            // which then fails the equality check below.
            bool set_param_value_success = Robot_set_eeprom_param(param_id: parameter_id, param_value: (uint)new_value);
            // The stored value is read right after enqueueing, without waiting for any reply, and
            // the method returns true only when it already equals new_value.
            long parameter_value = Manager.Get_robot_eeprom_parameter_value_by_index((Int16)parameter_id);
            return (set_param_value_success && (parameter_value == new_value));
        }

        /// <summary>
        /// This api function erases the operation log of the robot eeprom
        /// </summary>
        public virtual void Erase_operation_log()
        {
        }

        /// <summary>
        /// This api function erases the battery run time loh of the robot eeprom
        /// </summary>
        public virtual void Erase_battery_run_time_log()
        {
        }

        /// <summary>
        /// This function return chosen robot connection type
        /// </summary>
        public GlobalVariables.ConnectionType Get_robot_connection_type()
        {
            return Robot_connection_type;
        }

        /// <summary>
        /// This function sends a message to the uart_connection_type and can wait for a response
        /// </summary>
        /// <param name="max_waiting_time">The waiting time until we get a response</param>
        /// <returns>True if we got an response and false if not</returns>
        public bool Wait_for_uart_connection(int max_waiting_time)
        {
            // Reset first because the event starts signaled. It succeeds on any success or failure
            // reply within the time limit.
            uart_connection_type.Reset();
            if (!uart_connection_type.WaitOne(max_waiting_time))
                return false;

            return true;
        }

        /// <summary>
        /// This function sends a message to the ble_connection_type and can wait for a response
        /// </summary>
        /// <param name="max_waiting_time">The waiting time until we get a response</param>
        /// <returns>True if we got an response and false if not</returns>
        public bool Wait_for_ble_connection(int max_waiting_time)
        {
            // Reset first, then waits for the next Ack_ble packet.
            ble_connection_type.Reset();
            if (!ble_connection_type.WaitOne(max_waiting_time))
                return false;

            return true;
        }

        /// <summary>
        /// This function sends a message to the Bit_recived_auto_reset_event and can wait for a response
        /// </summary>
        /// <param name="max_waiting_time">The waiting time until we get a response</param>
        /// <returns>True if we got an response and false if not</returns>
        public bool Wait_for_bit_acknowledge(int max_waiting_time)
        {
            // Reset first, then waits for an acknowledgement carrying the bit id pair.
            Bit_recived_auto_reset_event.Reset();
            if (!Bit_recived_auto_reset_event.WaitOne(max_waiting_time))
                return false;

            return true;
        }

        public virtual void Robot_set_mow_pwm(double pwm, int direction) { }

        public virtual void Robot_set_drive_pwm(byte pwm_left, byte pwm_right, byte direction_left, byte direction_right) { }

        /// <summary>
        /// Resets the static event, then waits for a reply echoing the current Packet_id pair. On a
        /// timeout it returns false and Acknowledge_recived stays false.
        /// </summary>
        public virtual bool Wait_for_acknowledge(int max_waiting_time = 500)
        {
            Acknowledge_recived = false;
            Acknowledge_recived_auto_reset_event.Reset();
            if (!Acknowledge_recived_auto_reset_event.WaitOne(max_waiting_time))
                return false;
            Acknowledge_recived = true;
            return true;
        }
    }
}
