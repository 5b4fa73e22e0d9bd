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
        public virtual bool Robot_get_rom_crc(bool wait_for_ack = false, int max_waiting_time = 500)
        {
            throw new NotImplementedException();
        }
        public virtual void debug_enable_disable(bool enable)
        {
            throw new NotImplementedException();
        }
        public virtual Dictionary<int, bool> Get_calibrations_state()
        {
            throw new NotImplementedException();
        }
        public virtual void Get_sd_card_files_name()
        {
            throw new NotImplementedException();
        }
        public virtual void Get_sd_card_files_content(List<string> files_name)
        {
            throw new NotImplementedException();
        }
        public virtual void Delete_sd_card_file(List<string> files_name)
        {
            throw new NotImplementedException();
        }
    }
}
