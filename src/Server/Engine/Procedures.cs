using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Server.Engine
{
    public static class Procedures
    {
        public static bool Production_tests_force_repeat_process;
        public static bool Final_result;
        public static string Final_remark;
        public static GlobalVariables.BackupToServerStatus Result_backup_status;
        public static bool Update_server_is_alive()
        {
            throw new NotImplementedException();
        }
        public static Task<bool> Start_production_self_test()
        {
            throw new NotImplementedException();
        }
        public static Task<bool?> Insert_localdb_backup_production_and_is_alive_tests_results(int robot_id, string robot_serial_number)
        {
            throw new NotImplementedException();
        }
    }
}
