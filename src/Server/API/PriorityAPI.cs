using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server.API
{
    public static class PriorityAPI
    {
        public static string Update_priority_parameters(string robot_serial_number, int robot_type, int mainboard_version, string mainboard_serial_number, PriorityUpadateParamsProcedure procedure)
        {
            throw new NotImplementedException();
        }
        public static string Update_priority_mainboard_version(string robot_serial_number, int robot_type, string mainboard_serial_number, int mainboard_version)
        {
            throw new NotImplementedException();
        }
        public static string[] Check_stolen_robot_flag(string robot_serial_number)
        {
            throw new NotImplementedException();
        }
        public static string[] Get_all_robot_data_from_priority(string robot_serial_number, int timeout = 10000)
        {
            throw new NotImplementedException();
        }

        public enum PriorityUpadateParamsProcedure
        {
            Mainboard_replacement
        }
    }
}
