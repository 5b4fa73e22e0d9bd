/*
 * Drives firmware updates of a connected device by sending length-framed protobuf DfuMessage
 * packets over a communication device and waiting for one reply per request. A single instance
 * owns a background thread that drains the device's cyclic receive buffer and reassembles frames.
 * It checks each frame's CRC byte, parses the payload into the shared response_data dictionary and
 * then signals incoming_packet_auto_reset_event. Sender methods rebuild the shared Dfu_message,
 * call Write_packet (which clears that event first) and wait on it with a timeout, mostly retrying
 * three times. Download_to_flash_buffer selects the target, compares firmware info, announces the
 * pending image and streams it in chunks into the device's flash buffer. It then hands over to
 * Upload_to_target, which loads the buffer into the target and polls until it is done, while
 * Prepare_user_result_info turns per-target results into text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Google.Protobuf;
using Server.Events;
using static Server.GlobalVariables;

namespace Server
{
    public class RkSoftwareProgrammer
    {
        /// <summary>
        /// The single shared instance; volatile so that the unlocked null check in Instance reads
        /// the latest published reference from other threads.
        /// </summary>
        private static volatile RkSoftwareProgrammer instance;
        private static object lockObj = new Object();
        /// <summary>
        /// Outcome of one target update, returned by Download_to_flash_buffer and Upload_to_target
        /// and turned into text by Prepare_user_result_info.
        /// </summary>
        public enum RkSoftwareProgrammerResultType
        {
            Success,
            Version_is_current,
            No_response,
            Crc_validation_error,
            Download_to_target_failed
        }
        public const int COM_PACKET_INDEX_START_BYTE = 0;


        public const int COM_PACKET_INDEX_MESSAGE_TYPE = 2;
        public const int COM_PACKET_INDEX_MESSAGE_ID = 3;
        public const int COM_PACKET_INDEX_INDICATION_1 = 4;
        public const int COM_PACKET_INDEX_INDICATION_2 = 5;

        public static int Receive_buffer_cyclic_index = 0x00;
        public static byte[] Incomming_buffer = new byte[Robot_share_parameters.COM_INCOMING_BUFFER_BYTES_NUMBER_MAX];
        const int MAX_CONNECTION_RETRY = 5;
        public const int COM_INCOMING_BUFFER_BYTES_NUMBER_MAX = 1024;
        const int COM_INCOMMING_BUFFER_BYTES_NUMBER_MAX = 28;
        /// <summary>
        /// Outgoing message shared by all sender methods; each step either replaces it or sets a
        /// new field on it before serialising, so sends from different threads would interfere.
        /// </summary>
        private static DfuMessage Dfu_message;
        /// <summary>
        /// Replaced by the handler thread with a fresh one-entry dictionary for each parsed packet,
        /// keyed by the payload's message case; senders read ElementAt(0) after their wait
        /// succeeds.
        /// </summary>
        private static Dictionary<DfuMessage.MessageTypeOneofCase, DfuMessage> response_data;
        /// <summary>
        /// Last transfer status read by the flash-buffer polling loop; Upload_to_target reads its
        /// Offset for stall counting.
        /// </summary>
        private static FwTransferStatus fwXstatus;
        public CommunicationType Communication_device;
        private static Thread incoming_communication_buffer_handler_thread;
        /// <summary>
        /// Set by the handler after each parsed packet and waited on by every sender; because it is
        /// static, a second construction replaces it for all users.
        /// </summary>
        public static AutoResetEvent incoming_packet_auto_reset_event = null;
        /// <summary>
        /// Byte-arrival event handed to the communication device; the handler thread sleeps on it.
        /// </summary>
        public AutoResetEvent Incoming_auto_reset_event;
        /// <summary>
        /// Set by the handler whenever a reply is a Response of type Error; only
        /// Download_to_flash_buffer clears it, at its start, so it stays set across later requests
        /// until then.
        /// </summary>
        public bool Error = false;



        /// <summary>
        /// CRC working state passed by reference to Crc_compute during per-block checks; cleared at
        /// the start of each download and whenever the transfer is rewound.
        /// </summary>
        private static List<int> crc_calc = new List<int>();
        static int crc_place = 0;
        static uint crc_offset = 0;
            
        /// <summary>
        /// Double-checked locking: the first call builds the object, which starts the handler
        /// thread, and later calls skip the lock and only rebind the device, so this path never
        /// starts a second reader thread.
        /// </summary>
        public static RkSoftwareProgrammer Instance(ref CommunicationType communication_device)
        {
            // thread safety using 'double check lock':
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new RkSoftwareProgrammer(ref communication_device);
                    }
                }
            }
            else
            {
                instance.Set_Communication_Type(ref communication_device);
            }
            return instance;
        }

        /// <summary>
        /// The new device gets the event the handler thread already waits on, so that thread keeps
        /// being woken by the new link; the handler reads Communication_device on every pass, so
        /// the swap takes effect at its next wake-up.
        /// </summary>
        public void Set_Communication_Type(ref CommunicationType communication_device)
        {
            communication_device.Incoming_byte_software_programmer_auto_reset_event = Incoming_auto_reset_event;
            Communication_device = communication_device;
        }

        /// <summary>
        /// The byte event is created and stored on both the device and this object before the
        /// thread starts, because the handler checks both on every pass. Calling this constructor
        /// directly instead of through Instance replaces the static instance and reply event and
        /// starts another handler thread.
        /// </summary>
        public RkSoftwareProgrammer(ref CommunicationType communication_device)
        {
            // create auto reset event object
            incoming_packet_auto_reset_event = new AutoResetEvent(false);
            communication_device.Incoming_byte_software_programmer_auto_reset_event = new AutoResetEvent(false);
            Incoming_auto_reset_event = communication_device.Incoming_byte_software_programmer_auto_reset_event;
            Communication_device = communication_device;
            instance = this;
            //start comunication incoming thread
            incoming_communication_buffer_handler_thread = new Thread(Incoming_communication_handler);
            incoming_communication_buffer_handler_thread.Start();
        }

        /// <summary>
        /// Runs forever on the background thread. In a frame, byte 0 is 0xAA, bytes 1–2 are the
        /// payload length, bytes 3–5 are an id whose last byte must be 0x32, and then come the
        /// payload and one CRC byte, so a frame is payload_length + 7 bytes. The stage variable
        /// keeps the parser's place, so frames split across several wake-ups still reassemble.
        /// </summary>
        public void Incoming_communication_handler()
        {
            byte incoming_data = 0;
            // The local read index starts at the device's current write index, so bytes buffered
            // before the thread started are ignored.
            int incomming_buffer_next_index = Communication_device.Receive_buffer_cyclic_index;

            // 505 bytes caps a frame: payloads over 498 bytes never complete and drop the parser
            // back to stage 0.
            byte[] packet_buffer = new byte[505];
            byte incoming_packet_stage = 0;
            int packet_cycle_index = 0;
        
            int message_id=0;
        

            int payload_length = 0;
            int buff_next_idx = 0;
            while (true)
            {

                if (Communication_device != null && Incoming_auto_reset_event != null)
                {
                    // Blocks until the device signals new bytes, then drains every byte between
                    // the read index and the device's write index.
                    Incoming_auto_reset_event.WaitOne();

                    while (Communication_device.Receive_buffer_cyclic_index != incomming_buffer_next_index)
                    {

                        incoming_data = Communication_device.Incomming_buffer[incomming_buffer_next_index];
                        // The read index wraps at 1024, so index 1023 is followed by 0.
                        incomming_buffer_next_index = (incomming_buffer_next_index + 1) % COM_INCOMING_BUFFER_BYTES_NUMBER_MAX;
                        switch (incoming_packet_stage)
                        {
                            case 0:    // wait for Start character
                                // Only stage 0 looks for 0xAA, so the same value inside a frame
                                // body does not restart parsing; each start byte begins a new
                                // zeroed buffer and resets the counters.
                                if (incoming_data == 0xAA)
                                {
                                    packet_buffer = new byte[505];
                                    packet_cycle_index = 0;
                                    payload_length = 0;
                                    message_id = 0;//0x00;
                                    buff_next_idx = 0;
                                    packet_buffer[packet_cycle_index] = incoming_data;
                                    incoming_packet_stage = 1;
                                    packet_cycle_index++;
                                }
                                break;
                            case 1:
                                packet_buffer[1] = incoming_data;
                                incoming_packet_stage = 2;
                                packet_cycle_index++;
                                // Provisional length from the first length byte; stage 2 replaces
                                // it with the two-byte value.
                                payload_length = incoming_data;
                                break;
                            case 2:
                                incoming_packet_stage = 3;
                                packet_buffer[packet_cycle_index] = incoming_data;
                                // The length is decoded from bytes 1–2 by GlobalFunctions once
                                // both bytes are stored.
                                payload_length = GlobalFunctions.Convert_byte_array_to_ushort_value(packet_buffer, 1);
                                packet_cycle_index++;
                                break;
                            // Id bytes 3 and 4 are stored without any check.
                            case 3:
                                incoming_packet_stage = 4;
                                packet_buffer[packet_cycle_index] = incoming_data;
                                packet_cycle_index++;
                                break;
                            case 4:
                                incoming_packet_stage = 5;
                                packet_buffer[packet_cycle_index] = incoming_data;
                                packet_cycle_index++;
                                break;
                            case 5:
                                packet_buffer[packet_cycle_index] = incoming_data;
                                // Only frames whose last id byte is 0x32 (50, the value Get_id(3)
                                // puts there) are accepted; any other value discards what was read
                                // and restarts the search for a start byte.
                                if (incoming_data == 0x32)
                                {
                                    packet_cycle_index++;
                                    incoming_packet_stage = 6;
                                    buff_next_idx = incoming_data;

                                }
                                else
                                    incoming_packet_stage = 0;
                                break;
                            case 6:
                                if(packet_cycle_index < 505)
                                {
                                    // The receive CRC is seeded with the same id 50 that
                                    // build_message_packet uses when sending.
                                    message_id = 0x32;
                                    packet_buffer[packet_cycle_index] = incoming_data;
                                    packet_cycle_index++;
                                    // Example: payload_length 10 completes at 17 bytes, with the
                                    // payload at indexes 6–15 and the CRC at index 16.
                                    if (packet_cycle_index == payload_length + 7)
                                    {
                                        incoming_packet_stage = 0;
                                        packet_cycle_index = 0;
                                        List<byte> parameters = new List<byte>();
                                        parameters = packet_buffer.Skip(6).Take(payload_length).ToList();
                                        // A frame with a wrong CRC byte is dropped silently, so
                                        // the waiting sender only sees its wait time out.
                                        if (packet_buffer[payload_length + 6] == RkSoftwareProgrammerCrc.Encode(message_id, parameters))
                                        {
                                            Analyze_incoming_communication_packet(packet_buffer, parameters);
                                        }
                                        // Clears a byte signal raised while parsing; bytes still
                                        // pending are drained anyway because the inner loop runs
                                        // until the indexes meet.
                                        Incoming_auto_reset_event.Reset();
                                    }
                                }
                                else
                                {
                                    // Reaching 505 bytes abandons the frame.
                                    incoming_packet_stage = 0;
                                    Incoming_auto_reset_event.Reset();
                                }
                                break;
                            default:
                                incoming_packet_stage = 0;
                                packet_cycle_index = 0;
                                break;

                        }
                    }

                }

            }
        }

        /// <summary>
        /// Parses the payload as a DfuMessage and publishes it for the waiting sender. A payload
        /// that fails to parse is swallowed without signalling, so the sender just times out.
        /// </summary>
        public void Analyze_incoming_communication_packet(byte[] data, List<byte> parameters)
        {
            // A new dictionary per packet holds exactly one entry, which the senders' ElementAt(0)
            // lookups depend on.
            response_data = new Dictionary<DfuMessage.MessageTypeOneofCase, DfuMessage>();

            try
            {
                DfuMessage incoming_dfu_message = DfuMessage.Parser.ParseFrom(parameters.ToArray());
                response_data.Add(incoming_dfu_message.MessageTypeCase, incoming_dfu_message);
                // An Error response sets the flag here; nothing in this method clears it.
                if (response_data.ElementAt(0).Value.Response != null)
                {
                    if (response_data.ElementAt(0).Value.Response.Val == ResponseType.Error)
                        Error = true;
                }
                // Signalled for every parsed message, Error responses included; senders check
                // Error themselves after waking.
                incoming_packet_auto_reset_event.Set();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Announces a DFU session with Nop=true, trying up to ten times with a 3 s wait and a 0.5
        /// s pause, so at most about 35 s. It returns true on any parsed reply, Error replies
        /// included.
        /// </summary>
        public bool Start_dfu()
        {
            bool result = false;
            Dfu_message = new DfuMessage();
            Dfu_message.StartDfu = new StartDfu();
            Dfu_message.StartDfu.Nop = true;
         
            for (int retry_counter = 0; retry_counter < 10; retry_counter++)
            {

                Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                if (incoming_packet_auto_reset_event.WaitOne(3000))
                {
                    result = true;
                    break;
                }
                Thread.Sleep(500);
            }
            return result;


        }

        /// <summary>
        /// Sends StartDfu with Nop=false and waits up to 2 s, but reports nothing either way, so
        /// callers cannot tell whether the device answered.
        /// </summary>
        public void Finish_dfu()
        {


            Dfu_message = new DfuMessage();
            Dfu_message.StartDfu = new StartDfu();
            Dfu_message.StartDfu.Nop = false;
            Write_packet(build_message_packet(Dfu_message.ToByteArray()));
            if (incoming_packet_auto_reset_event.WaitOne(2000))
            {
            }

            else
            {


            }


        }
        
        /// <summary>
        /// Full update of one firmware target, with each step waiting for a reply in fixed order:
        /// select target, start session, read current info, announce pending info, set flash-buffer
        /// and target transfer windows, stream data, then Upload_to_target. It returns
        /// Version_is_current when the device already has the same CRC and size and No_response
        /// when a step gets no reply. It returns Download_to_target_failed on Error replies or
        /// stalls; check_crc_per_block turns on a local CRC check of what the device holds.
        /// </summary>
        public RkSoftwareProgrammerResultType Download_to_flash_buffer (Packer.Fw_file file, byte[] file_data,bool force = false, bool check_crc_per_block=false)
        {
            // These static CRC variables and Error are shared across calls, so they are cleared
            // before each download.
            crc_calc = new List<int>();
            crc_place = 0;
            bool need_to_make_full_burn = false;
            Error = false;
            bool packet_handled = false;
            // Offset 0 and CRC 0xFFFFFFFF are the starting transfer values sent when the two
            // windows are set.
            uint crc_at_offset = 0xFFFFFFFF;
            uint incomming_offset = 0x00;
            Dfu_message = new DfuMessage();
            Dfu_message.SetDfuTarget = new SetDfuTarget();
            Dfu_message.SetDfuTarget.WhichFw = (FwType)file.target;
            for (int retry_counter = 0; retry_counter < 3; retry_counter++)
            {
                Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                if (incoming_packet_auto_reset_event.WaitOne(4000))
                {
                    if (Error)
                        return RkSoftwareProgrammerResultType.Download_to_target_failed;
                    packet_handled = true;
                    break;
                }
                Thread.Sleep(300);
            }
            if (!packet_handled)
            {
                return RkSoftwareProgrammerResultType.No_response;
            }
            // Fixed 2 s pause after selecting UiApp, before the session starts.
            if ((FwType)file.target == FwType.UiApp)
            {
                Thread.Sleep(2000);
            }
            // Start_dfu's result is ignored, so the next step's own retries decide whether the
            // device answers; Start_dfu also replaces Dfu_message, and GetFwInfo is then set on
            // that new message.
            Start_dfu();
            Dfu_message.GetFwInfo = new GetFwInfo();
            Dfu_message.GetFwInfo.WhichFw = (FwType)file.target;
            Dfu_message.GetFwInfo.Type = InfoType.Current;
            packet_handled = false;

            for (int retry_counter = 0; retry_counter < 3; retry_counter++)
            {
                Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                if (incoming_packet_auto_reset_event.WaitOne(4000))
                {
                    if (Error)
                        return RkSoftwareProgrammerResultType.Download_to_target_failed;
                    packet_handled = true;
                    break;
                }
                Thread.Sleep(300);
            }
            if (packet_handled)
            {
                // A reply of any other kind leaves need_to_make_full_burn false, so the download
                // goes ahead.
                if (response_data.ElementAt(0).Key == DfuMessage.MessageTypeOneofCase.FwInfo)
                {
                    // need_to_make_full_burn becomes true when the device already reports an image
                    // of the same CRC and size; force is cleared, so this case always ends in
                    // Version_is_current.
                    if (file.crc == response_data.ElementAt(0).Value.FwInfo.Crc && file.size == response_data.ElementAt(0).Value.FwInfo.Size)
                    {
                        need_to_make_full_burn = true;
                        force = false;
                    }
                    else if (file.minor == response_data.ElementAt(0).Value.FwInfo.Minor && file.major == response_data.ElementAt(0).Value.FwInfo.Major)
                    {
                       
                    }
                }
            }
            else
            {
                return RkSoftwareProgrammerResultType.No_response;
            }
            // The non-short-circuit | gives the same result as || here because both sides are
            // plain bools.
            if (!need_to_make_full_burn | force)
            {
                Dfu_message = new DfuMessage();
                // Declares the pending image's target, size, CRC and version before any data is
                // sent.
                Dfu_message.SetFwInfo = new SetFwInfo();
                Dfu_message.SetFwInfo.Info = new FwInfo();
                Dfu_message.SetFwInfo.Type = InfoType.Pending;
                Dfu_message.SetFwInfo.Info.Target = (FwType)file.target;
                Dfu_message.SetFwInfo.Info.Size = (uint)file.size;
                Dfu_message.SetFwInfo.Info.Crc = file.crc;
                Dfu_message.SetFwInfo.Info.Major = (uint)file.major;
                Dfu_message.SetFwInfo.Info.Minor = (uint)file.minor;
                Dfu_message.SetFwInfo.Info.Patch = (uint)file.patch;
                packet_handled = false;
                for (int retry_counter = 0; retry_counter < 3; retry_counter++)
                {
                    Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                    if (incoming_packet_auto_reset_event.WaitOne(2000))
                    {
                        if (Error)
                            return RkSoftwareProgrammerResultType.Download_to_target_failed;
                        packet_handled = true;
                        break;
                    }
                    Thread.Sleep(300);
                }
                if (!packet_handled)
                {
                    return RkSoftwareProgrammerResultType.No_response;
                }
            }
            else
             return RkSoftwareProgrammerResultType.Version_is_current;
            Thread.Sleep(100);
            Dfu_message.SetFwXstatus = new SetFwTransferStatus();
            Dfu_message.SetFwXstatus.Status = new FwTransferStatus();
            // Sets the flash-buffer window: 4096-byte blocks starting at file.fbuff_offset, with
            // the starting offset and CRC.
            Dfu_message.SetFwXstatus.Status.BlockSize = 0x00;
            Dfu_message.SetFwXstatus.WhichFw = (FwType)file.target;
            Dfu_message.SetFwXstatus.Type = TransferType.Fbuff;
            Dfu_message.SetFwXstatus.Status.BlockSize = 4096;
            Dfu_message.SetFwXstatus.Status.StartAddr = (uint)file.fbuff_offset;
            Dfu_message.SetFwXstatus.Status.Offset = incomming_offset;
            Dfu_message.SetFwXstatus.Status.CrcAtOffset = crc_at_offset;
            packet_handled = false;
            for (int retry_counter = 0; retry_counter < 3; retry_counter++)
            {
                Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                if (incoming_packet_auto_reset_event.WaitOne(2000))
                {
                    if (Error)
                        return RkSoftwareProgrammerResultType.Download_to_target_failed;
                    packet_handled = true;
                    break;
                }
                Thread.Sleep(300);
            }
            if (!packet_handled)
            {
                return RkSoftwareProgrammerResultType.No_response;
            }
            Thread.Sleep(100);
            Dfu_message.SetFwXstatus = new SetFwTransferStatus();
            Dfu_message.SetFwXstatus.Status = new FwTransferStatus();
            Dfu_message.SetFwXstatus.WhichFw = (FwType)file.target;
            // The same window for the target side at file.target_offset; each try here waits only
            // 200 ms.
            Dfu_message.SetFwXstatus.Type = TransferType.Target;
            Dfu_message.SetFwXstatus.Status.BlockSize = 4096;
            Dfu_message.SetFwXstatus.Status.StartAddr = (uint)file.target_offset;
            Dfu_message.SetFwXstatus.Status.Offset = incomming_offset;
            Dfu_message.SetFwXstatus.Status.CrcAtOffset = crc_at_offset;
            packet_handled = false;
            for (int retry_counter = 0; retry_counter < 3; retry_counter++)
            {
                Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                if (incoming_packet_auto_reset_event.WaitOne(200))
                {
                    if (Error)
                        return RkSoftwareProgrammerResultType.Download_to_target_failed;
                    packet_handled = true;
                    break;
                }
                Thread.Sleep(300);
            }
            if (!packet_handled)
            {
                return RkSoftwareProgrammerResultType.No_response;
            }

            #region transfer
            bool OutOfRanges = false;
            // Counts polls whose offset equals the previous poll's. It is never reset on progress,
            // so the fourth such poll over the whole transfer fails the download, and a first
            // report of 0 already counts.
            int no_progress_counter = 0;
            uint last_offset = 0;
            while (!OutOfRanges)
            {
                Dfu_message.GetFwXstatus = new GetFwTransferStatus();
                Dfu_message.GetFwXstatus.WhichFw = (FwType)file.target;
                Dfu_message.GetFwXstatus.Type = TransferType.Fbuff;
                packet_handled = false;
                for (int retry_counter = 0; retry_counter < 3; retry_counter++)
                {
                    Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                    // A reply of a different kind counts as a failed try even though it used up
                    // the signal.
                    if (incoming_packet_auto_reset_event.WaitOne(4000) && response_data.ElementAt(0).Key == DfuMessage.MessageTypeOneofCase.FwXstatus)
                    {
                        packet_handled = true;
                        break;
                    }
                    Thread.Sleep(300);
                }
                if (packet_handled)
                {
                    fwXstatus = response_data.ElementAt(0).Value.FwXstatus;
                    if (last_offset != fwXstatus.Offset)
                    {
                        last_offset = fwXstatus.Offset;
                    }
                    else
                        no_progress_counter++;

                    if (no_progress_counter > 3)
                        return RkSoftwareProgrammerResultType.Download_to_target_failed;

                    // Continues while data is missing or the device CRC differs from the file CRC;
                    // when both the size and the CRC match, the else branch hands over to
                    // Upload_to_target.
                    if ((fwXstatus.Offset < file.size) || (fwXstatus.CrcAtOffset != file.crc))          //if transfere is not ended or exception to send burn
                    {
                        // Example: offset 2048 of an 8192-byte file publishes 25.
                        double value = ((fwXstatus.Offset * 100) / (double)file.size);
                        Manager.Publish(new UpdateProgressBarEvent(ProcesState.burn, value, "Download burning file to "+(FwType)file.target));

                        if (check_crc_per_block)
                        {
                            // The CRC is computed only for STM32 images; otherwise crc_at_offset
                            // keeps its earlier value for the comparison below.
                            RkSoftwareProgrammerCrc my_custom_crc = new RkSoftwareProgrammerCrc(79764919, 4294967295);
                            byte[] array_to_crc = new byte[fwXstatus.Offset];
                            // Hashes the file bytes from file.start_addr up to the device's
                            // current offset, which is what the device should hold so far.
                            Array.Copy(file_data, file.start_addr, array_to_crc, 0, fwXstatus.Offset);
                            if (file.STM32 == 1)    //is an stm32 bootloader
                            {
                                crc_at_offset = my_custom_crc.Crc_compute(array_to_crc, ref crc_place, ref crc_calc, "stm32fast", "big");
                            }
                        } 

                        // On a mismatch the CRC state is cleared and the transfer is rewound to an
                        // earlier block boundary by re-sending the flash-buffer window.
                        if (crc_at_offset != fwXstatus.CrcAtOffset && check_crc_per_block)
                        {
                            crc_place = 0;
                            crc_calc = new List<int>();
                            Dfu_message.SetFwXstatus = new SetFwTransferStatus();
                            Dfu_message.SetFwXstatus.Status = new FwTransferStatus();
                            Dfu_message.SetFwXstatus.Status.Offset = 0x00;
                            // Example with BlockSize 4096: offset 3000 rewinds to 0, offset 10000
                            // gives 4096*2-4096 = 4096, and offset 8192 also gives 4096.
                            if (fwXstatus.BlockSize > fwXstatus.Offset)
                                Dfu_message.SetFwXstatus.Status.Offset = 0x00;
                            else
                                Dfu_message.SetFwXstatus.Status.Offset = (fwXstatus.BlockSize * (fwXstatus.Offset / fwXstatus.BlockSize)) - fwXstatus.BlockSize;

                            packet_handled = false;

                            for (int retry_counter = 0; retry_counter < 3; retry_counter++)
                            {
                                // The first send carries only the new offset; after its reply the
                                // target, type, start address, reset CRC and the device's block
                                // size are filled in and the message goes out again.
                                Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                                if (incoming_packet_auto_reset_event.WaitOne(4000))
                                {
                                    packet_handled = true;
                                    if (Error)
                                        return RkSoftwareProgrammerResultType.Download_to_target_failed;
                                    break;
                                }
                                Thread.Sleep(300);
                            }
                            if (!packet_handled)
                            {
                                return RkSoftwareProgrammerResultType.No_response;
                            }
                            Dfu_message.SetFwXstatus.WhichFw = (FwType)file.target;
                            Dfu_message.SetFwXstatus.Type = TransferType.Fbuff;
                            Dfu_message.SetFwXstatus.Status.StartAddr = (uint)file.fbuff_offset;
                            Dfu_message.SetFwXstatus.Status.CrcAtOffset = 0xFFFFFFFF;
                            Dfu_message.SetFwXstatus.Status.BlockSize = fwXstatus.BlockSize;
                            packet_handled = false;

                            for (int retry_counter = 0; retry_counter < 3; retry_counter++)
                            {
                                Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                                if (incoming_packet_auto_reset_event.WaitOne(4000))
                                {
                                    if (Error)
                                        return RkSoftwareProgrammerResultType.Download_to_target_failed;
                                    packet_handled = true;
                                    break;
                                }
                                Thread.Sleep(300);
                            }
                            if (!packet_handled)
                            {
                                return RkSoftwareProgrammerResultType.No_response;
                            }
                        }
                        else
                        {
                            // Otherwise the next block is streamed as Data messages of at most 256
                            // bytes each, starting at the offset the device reported.
                            int max_block_size = 256;
                            int offset = (int)fwXstatus.Offset;
                            int block_size = (int)fwXstatus.BlockSize;
                            int file_size = file.size;
                            int diff = file_size - offset;
                            int current_block_size;
                            // Example: block 4096, file 5000 and offset 4096 leave diff 904, sent
                            // as 256, 256, 256 and 136 bytes.
                            if (diff > block_size)
                                current_block_size = block_size;
                            else
                                current_block_size = diff;
                            int burn_packet_length = 0;
                            for (int i = 0; i < current_block_size; i = i + burn_packet_length)
                            {
                                if (current_block_size - i > max_block_size)
                                    burn_packet_length = max_block_size;
                                else
                                    burn_packet_length = current_block_size - i;
                                
                                List<byte> data_to_write = new List<byte>();
                                // Offsets count from the image start, so file.start_addr is added
                                // to index into file_data.
                                for (int j = offset+file.start_addr; j < burn_packet_length + offset + file.start_addr; j++)
                                {
                                    data_to_write.Add(file_data[j]);
                                }
                                Dfu_message.Data = new Data();
                                Dfu_message.Data.Data_ = ByteString.CopyFrom(data_to_write.ToArray());
                                packet_handled = false;
                                // Data sends retry without pausing and don't look at Error.
                                for (int retry_counter = 0; retry_counter < 3; retry_counter++)
                                {
                                    Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                                    if (incoming_packet_auto_reset_event.WaitOne(4000))
                                    {
                                        packet_handled = true;
                                        break;
                                    }
                                }
                                if (!packet_handled)
                                    return RkSoftwareProgrammerResultType.No_response;
                                // Advances only within this block; the next status poll reads the
                                // device's actual offset.
                                offset += burn_packet_length;
                            }
                        }


                    }
                    else
                    {

                        // Getting here already means offset ≥ size with a matching CRC; whatever
                        // Upload_to_target returns is passed back.
                        if (fwXstatus.CrcAtOffset == file.crc)
                        {
                            var res = Upload_to_target(file);
                            if (res == RkSoftwareProgrammerResultType.Success)
                            {
                                OutOfRanges = true;
                                return res;
                            }
                            else
                                return res;
                     
                        }
                        else
                            return RkSoftwareProgrammerResultType.Download_to_target_failed;
                    }

                }
                else
                {
                    // After three failed polls, a last reply that was an Error Response counts as
                    // a failure rather than as no response.
                    if (response_data.ElementAt(0).Value.Response?.Val == ResponseType.Error)
                        return RkSoftwareProgrammerResultType.Download_to_target_failed;
                    return RkSoftwareProgrammerResultType.No_response;
                }
            }

            return RkSoftwareProgrammerResultType.Download_to_target_failed;
            #endregion
        }

        /// <summary>
        /// Moves the completed flash-buffer image into the target. It queries the pending info
        /// twice and sends LoadToTarget, each with one try and a 3 s wait. It then polls the target
        /// transfer status every 700 ms until the reported offset reaches file.size and finally
        /// compares the reported CRC with file.crc. It depends on Dfu_message and fwXstatus left by
        /// Download_to_flash_buffer.
        /// </summary>
        public RkSoftwareProgrammerResultType Upload_to_target(Packer.Fw_file file)
        {
            Dfu_message.GetFwInfo = new GetFwInfo();
            Dfu_message.GetFwInfo.WhichFw = (FwType)file.target;
            Dfu_message.GetFwInfo.Type = InfoType.Pending;
            Write_packet(build_message_packet(Dfu_message.ToByteArray()));
            if (incoming_packet_auto_reset_event.WaitOne(3000))
            {
                if (Error)
                    return RkSoftwareProgrammerResultType.Download_to_target_failed;
            }
            else
                return RkSoftwareProgrammerResultType.No_response;
           

           
            Dfu_message.GetFwInfo = new GetFwInfo();
            Dfu_message.GetFwInfo.WhichFw = (FwType)file.target;
            Dfu_message.GetFwInfo.Type = InfoType.Pending;
            Write_packet(build_message_packet(Dfu_message.ToByteArray()));
            if (incoming_packet_auto_reset_event.WaitOne(3000))
            {
                if (Error)
                    return RkSoftwareProgrammerResultType.Download_to_target_failed;
            }
            else
                return RkSoftwareProgrammerResultType.No_response;
            // A new message, so the request sent holds only LoadToTarget.
            Dfu_message = new DfuMessage();
            Dfu_message.LoadToTarget = new LoadToTarget();
            Dfu_message.LoadToTarget.WhichFw = (FwType)file.target;
            Write_packet(build_message_packet(Dfu_message.ToByteArray()));
            if (incoming_packet_auto_reset_event.WaitOne(3000))
            {
                if (Error)
                    return RkSoftwareProgrammerResultType.Download_to_target_failed;
            }
            else
                return RkSoftwareProgrammerResultType.No_response;
            int burning_writing_progress_counter = 0;
            uint last_off = 0;
            int current_byte_write = 0;
            while (current_byte_write < file.size)
            {
                // fwXstatus is not updated inside this loop, so after the first pass the compared
                // offset stays fixed and the counter grows once per poll. Past 2000 polls, about
                // 23 minutes at 700 ms each plus reply time, the upload fails.
                if (last_off != fwXstatus.Offset)
                {
                    last_off = fwXstatus.Offset;

                }
                else
                    burning_writing_progress_counter++;
                if (burning_writing_progress_counter > 2000)
                    return RkSoftwareProgrammerResultType.Download_to_target_failed;
                // Example: 6000 of 8000 bytes written publishes 75.
                double value = ((current_byte_write * 100) / (double)file.size);
                Manager.Publish(new UpdateProgressBarEvent(ProcesState.burn, value, "Upload burning file to " + (FwType)file.target));
                Dfu_message.GetFwXstatus = new GetFwTransferStatus();
                Dfu_message.GetFwXstatus.WhichFw = (FwType)file.target;
                Dfu_message.GetFwXstatus.Type = TransferType.Target;
                Write_packet(build_message_packet(Dfu_message.ToByteArray()));
                if (incoming_packet_auto_reset_event.WaitOne(3000) && response_data.ElementAt(0).Key == DfuMessage.MessageTypeOneofCase.FwXstatus)
                {
                    // The device-reported target offset drives both the loop exit and the progress
                    // value.
                    current_byte_write = (int)(response_data.ElementAt(0).Value.FwXstatus.Offset);
                }
                else
                    return RkSoftwareProgrammerResultType.No_response;

                if (current_byte_write < file.size)
                    Thread.Sleep(700);
                
            }
            if (current_byte_write >= file.size)
            {
                // response_data still holds the last status reply, so its CRC is the device's
                // final CRC for the target.
                if (response_data.ElementAt(0).Value.FwXstatus.CrcAtOffset == file.crc)
                       return RkSoftwareProgrammerResultType.Success;
                else
                    return RkSoftwareProgrammerResultType.Crc_validation_error;
            }
            else
                return RkSoftwareProgrammerResultType.Crc_validation_error;

        }

        /// <summary>
        /// build an outgoing packet: start byte, length, id, payload and crc
        /// </summary>
        /// <param name="packet_data"></param>
        /// <returns></returns>
        public static byte[] build_message_packet(byte[] packet_data)
        {
            // The CRC is seeded with 50, as on the receive side; only its low byte is appended to
            // the packet.
            int crc = RkSoftwareProgrammerCrc.Encode(50, packet_data.ToList<byte>());


            // The length field is the payload count as a 16-bit value; with 7 framing bytes, 20
            // payload bytes make a 27-byte packet.
            byte[] length_array = GlobalFunctions.Convert_short_value_to_byte_array((short)packet_data.Count<byte>());
            byte[] id_array = Get_id(3);




            List<byte> p = new List<byte>();
            p.Add(0xAA);           //stx
            p.Add(length_array[0]);
            p.Add(length_array[1]);                      //length
            p.Add(id_array[0]);
            p.Add(id_array[1]);
            p.Add(id_array[2]);
            foreach (byte item in packet_data.ToList<byte>())
            {
                p.Add(item);
            }

            p.Add((byte)crc);       //crc
            return p.ToArray();
        }

        /// <summary>
        /// Build the 3 byte id field of a packet
        /// </summary>
        /// <param name="boot_loader_id"></param>
        /// <returns>3 bytes array</returns>
        public static byte[] Get_id(int boot_loader_id)
        {
            byte[] temp_array = new byte[3];
            int temp_data = 0x00;

            // For boot_loader_id 3 the shifts are 16, 8 and 0, giving [0, 0, 50]; 1 gives [50, 0,
            // 0], and values above 3 index past the array and throw IndexOutOfRangeException.
            for (int i = 0; i < boot_loader_id; i++)
            {
                temp_data = 8 * (boot_loader_id-i -1);
                temp_array[i] = (byte)((50 >> temp_data) & 0xff);
            }

            return temp_array;
        }



        public void Write_packet(byte[] arr)
        {
            // Clearing the reply event before writing keeps a signal from an earlier exchange from
            // satisfying the caller's next wait.
            incoming_packet_auto_reset_event.Reset();
            Communication_device.Write(arr, 0, arr.Length);
        }

        /// <summary>
        /// Adds one line per entry, each preceded by a newline, so non-empty output starts with a
        /// line break and an empty dictionary gives an empty string; a target missing from the
        /// first switch gets only its result text.
        /// </summary>
        public string Prepare_user_result_info(Dictionary<PackerFile.PackerTargetType, RkSoftwareProgrammerResultType> result_from_rk_software_programmer)
        {
            string result = string.Empty;

            foreach (KeyValuePair<PackerFile.PackerTargetType, RkSoftwareProgrammerResultType> entry in result_from_rk_software_programmer)
            {
                result += Environment.NewLine;
                switch (entry.Key)
                {
                    case PackerFile.PackerTargetType.Controller:
                        result += "Controller : ";
                        break;
                    case PackerFile.PackerTargetType.Monitor:
                        result += "Monitor : ";
                        break;
                    case PackerFile.PackerTargetType.UI_loader:
                        result += "Ui loader : ";
                        break;
                    case PackerFile.PackerTargetType.UI_app:
                        result += "Ui app : ";
                        break;
                }

                switch (entry.Value)
                {
                    case RkSoftwareProgrammerResultType.Success:
                        result += "upgarde success";
                        break;

                    case RkSoftwareProgrammerResultType.No_response:
                        result += "no response from robot";
                        break;

                    case RkSoftwareProgrammerResultType.Download_to_target_failed:
                        result += "download to target failed";
                        break;

                    case RkSoftwareProgrammerResultType.Version_is_current:
                        result += "version is current";
                        break;
                    case RkSoftwareProgrammerResultType.Crc_validation_error:
                        result += "Crc validation error";
                        break;
                }
            }

            return result;
        }

    }
}
