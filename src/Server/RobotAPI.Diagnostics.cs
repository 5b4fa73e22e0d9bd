using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server
{
    public abstract partial class RobotAPI
    {
        public static List<GlobalVariables.ApiMessageCommandType> ApiMessages;

        /// <summary>
        /// Ask the robot for its ROM CRC (rom_memory_test); the decoder stores it in Response_info and sets Get_rom_crc_reset_event
        /// </summary>
        public virtual bool Robot_get_rom_crc(bool wait_for_ack = false, int max_waiting_time = 500)
        {
            Get_rom_crc_reset_event.Reset();
            Robot_packet_send(Robot_prepare_packet_to_send(Manager.Get_api_message_id("rom_memory_test", GlobalVariables.DeviceType.Robot)));

            if (wait_for_ack)
                return Get_rom_crc_reset_event.WaitOne(max_waiting_time);

            return true;
        }

        /// <summary>
        /// Switch the robot debug output on or off (Miscellaneous DebugKeyOff_On)
        /// </summary>
        public virtual void debug_enable_disable(bool enable)
        {
            List<byte> data = new List<byte>() { Convert.ToByte(enable) };
            Robot_send_miscellaneous((int)GlobalVariables.MiscellaneousType.DebugKeyOff_On, data, false);
        }

        /// <summary>
        /// Calibration state per calibration id; only robots with calibration bits fill it
        /// </summary>
        public virtual Dictionary<int, bool> Get_calibrations_state()
        {
            return new Dictionary<int, bool>();
        }

        /// <summary>
        /// SD card access; only robots with an SD card implement it
        /// </summary>
        public virtual void Get_sd_card_files_name()
        {
        }

        public virtual void Get_sd_card_files_content(List<string> files_name)
        {
        }

        public virtual void Delete_sd_card_file(List<string> files_name)
        {
        }
    }
}
